// Stand-in for Microsoft.Office.Interop.Excel (Excel is a host program): the members the parts call, on .xlsx files through the Open XML SDK.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
            DisplayAlerts = true;
        }

        /// <summary>
        /// DisplayAlerts and Visible are only stored in this stub; Excel uses them to show its
        /// window and to raise prompts.
        /// </summary>
        public bool DisplayAlerts { get; set; }
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; private set; }

        /// <summary>Ends the application; open workbooks are closed without saving.</summary>
        public void Quit()
        {
            // This stub closes each open workbook without saving and never prompts. Excel with
            // DisplayAlerts on asks about unsaved changes.
            foreach (Workbook book in Workbooks.Books.ToArray())
                book.Close(false);
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Books = new List<Workbook>();
        int nAdded;

        public Workbook Open(string Filename)
        {
            return Keep(new Workbook(this, Filename, Path.GetFileName(Filename), Filename));
        }

        /// <summary>A new, unsaved workbook made from a template file.</summary>
        public Workbook Add(object Template)
        {
            string file = Convert.ToString(Template);
            return Keep(new Workbook(this, file, Path.GetFileNameWithoutExtension(file) + (++nAdded), null));
        }

        Workbook Keep(Workbook book)
        {
            Books.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        readonly Workbooks owner;
        readonly string path;
        internal readonly SpreadsheetDocument Doc;
        List<string> sharedStrings;

        internal Workbook(Workbooks owner, string file, string name, string savePath)
        {
            this.owner = owner;
            path = savePath;
            Name = name;
            Doc = SpreadsheetDocument.Open(PrintFolder.Load(file), true);
            if (Doc.DocumentType != SpreadsheetDocumentType.Workbook && Doc.DocumentType != SpreadsheetDocumentType.MacroEnabledWorkbook)
                Doc.ChangeDocumentType(SpreadsheetDocumentType.Workbook);
            Worksheets = new Sheets(this);
        }

        public string Name { get; private set; }
        public Sheets Worksheets { get; private set; }

        /// <summary>The workbook's shared strings (cell values are written inline, so the table does not change).</summary>
        internal List<string> SharedStrings
        {
            get
            {
                if (sharedStrings == null)
                {
                    SharedStringTablePart part = Doc.WorkbookPart.SharedStringTablePart;
                    sharedStrings = part == null ? new List<string>() : part.SharedStringTable.Elements<X.SharedStringItem>().Select(i => Worksheet.PlainText(i)).ToList();
                }
                return sharedStrings;
            }
        }

        public void Close(object SaveChanges = null)
        {
            // A workbook made by Add has no save path, so SaveChanges true saves nothing in this
            // stub. Excel would ask for a file name instead.
            if (SaveChanges is bool && (bool)SaveChanges && path != null)
                Doc.Clone(path).Dispose();
            Doc.Dispose();
            owner.Books.Remove(this);
        }

        /// <summary>Prints the workbook: it is written into the print folder (see PrintFolder).</summary>
        public void PrintOut(object Copies = null, object ActivePrinter = null)
        {
            // This stub writes the workbook to a file instead of sending it to a printer as Excel
            // does.
            PrintFolder.Write(Doc, Name, ".xlsx", Copies, ActivePrinter);
        }
    }

    public class Sheets
    {
        readonly List<Worksheet> list = new List<Worksheet>();

        internal Sheets(Workbook book)
        {
            WorkbookPart wbPart = book.Doc.WorkbookPart;
            foreach (X.Sheet s in wbPart.Workbook.Sheets.Elements<X.Sheet>())
            {
                WorksheetPart part = wbPart.GetPartById(s.Id) as WorksheetPart;
                if (part != null)
                    list.Add(new Worksheet(book, part, s.Name));
            }
        }

        public int Count { get { return list.Count; } }

        /// <summary>A sheet by its 1-based number.</summary>
        public object this[object Index]
        {
            // This stub accepts only a sheet number; a sheet name fails in Convert.ToInt32,
            // whereas Excel also looks sheets up by name.
            get { return list[Convert.ToInt32(Index) - 1]; }
        }
    }

    /// <summary>Stand-in for a COM indexed property (Range[...], Resize[...]), which C# can call but not declare.</summary>
    public sealed class IndexedRange
    {
        readonly Func<object, object, Range> get;

        internal IndexedRange(Func<object, object, Range> get)
        {
            this.get = get;
        }

        public Range this[object Cell1, object Cell2 = null] { get { return get(Cell1, Cell2); } }
    }

    public interface _Worksheet
    {
        IndexedRange Range { get; }
    }

    public class Worksheet : _Worksheet
    {
        internal const int MaxRows = 1048576, MaxColumns = 16384;

        internal readonly Workbook Book;
        internal readonly WorksheetPart Part;
        internal readonly X.SheetData Data;

        internal Worksheet(Workbook book, WorksheetPart part, string name)
        {
            Book = book;
            Part = part;
            Name = name;
            Data = part.Worksheet.GetFirstChild<X.SheetData>();
            uint r = 0;
            foreach (X.Row row in Data.Elements<X.Row>())
            {
                r = row.RowIndex != null ? row.RowIndex.Value : r + 1;
                row.RowIndex = r;
                int c = 0;
                foreach (X.Cell cell in row.Elements<X.Cell>())
                {
                    c = cell.CellReference != null ? ColumnOf(cell.CellReference.Value) : c + 1;
                    cell.CellReference = ColumnName(c) + r;
                }
            }
        }

        public string Name { get; private set; }

        public Range Cells { get { return new Range(this, 1, 1, MaxRows, MaxColumns); } }

        /// <summary>The block from the first to the last cell the sheet holds.</summary>
        public Range UsedRange
        {
            get
            {
                int r1 = int.MaxValue, c1 = int.MaxValue, r2 = 0, c2 = 0;
                foreach (X.Cell cell in Data.Descendants<X.Cell>())
                {
                    int r = RowOf(cell.CellReference.Value), c = ColumnOf(cell.CellReference.Value);
                    r1 = Math.Min(r1, r); c1 = Math.Min(c1, c); r2 = Math.Max(r2, r); c2 = Math.Max(c2, c);
                }
                return r2 == 0 ? new Range(this, 1, 1, 1, 1) : new Range(this, r1, c1, r2 - r1 + 1, c2 - c1 + 1);
            }
        }

        /// <summary>Range["A1"], Range["A1:C3"], Range["1:40"] (whole rows), or the block spanning two cells.</summary>
        public IndexedRange Range
        {
            get { return new IndexedRange((a, b) => Span(Parse(a), IsMissing(b) ? null : Parse(b))); }
        }

        Range Parse(object cell)
        {
            Range rng = cell as Range;
            if (rng != null)
                return rng;
            string[] parts = Convert.ToString(cell).Replace("$", "").Split(':');
            Range first = ParseOne(parts[0], true);
            return parts.Length > 1 ? Span(first, ParseOne(parts[1], false)) : first;
        }

        Range ParseOne(string a, bool bStart)
        {
            Match m = Regex.Match(a.Trim().ToUpperInvariant(), "^([A-Z]*)([0-9]*)$");
            // This stub accepts only A1-style references. Excel also resolves defined names here.
            if (!m.Success || a.Trim().Length == 0)
                throw new ArgumentException("Invalid cell reference: " + a);
            int c = m.Groups[1].Length > 0 ? ColumnOf(m.Groups[1].Value) : (bStart ? 1 : MaxColumns);
            int r = m.Groups[2].Length > 0 ? int.Parse(m.Groups[2].Value) : (bStart ? 1 : MaxRows);
            return new Range(this, r, c, 1, 1);
        }

        Range Span(Range a, Range b)
        {
            if (b == null)
                return a;
            int r1 = Math.Min(a.Row, b.Row), c1 = Math.Min(a.Column, b.Column);
            int r2 = Math.Max(a.Row + a.RowCount, b.Row + b.RowCount), c2 = Math.Max(a.Column + a.ColumnCount, b.Column + b.ColumnCount);
            return new Range(this, r1, c1, r2 - r1, c2 - c1);
        }

        internal static bool IsMissing(object o)
        {
            return o == null || o is System.Reflection.Missing;
        }

        internal static int ColumnOf(string reference)
        {
            int c = 0;
            foreach (char ch in reference.ToUpperInvariant())
            {
                if (ch < 'A' || ch > 'Z')
                    break;
                c = c * 26 + (ch - 'A' + 1);
            }
            return c;
        }

        internal static int RowOf(string reference)
        {
            return int.Parse(reference.TrimStart('$').TrimStart("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz$".ToCharArray()), CultureInfo.InvariantCulture);
        }

        internal static string ColumnName(int c)
        {
            string s = string.Empty;
            for (; c > 0; c = (c - 1) / 26)
                s = (char)('A' + (c - 1) % 26) + s;
            return s;
        }

        internal X.Row GetRow(int r, bool create)
        {
            X.Row after = null;
            foreach (X.Row row in Data.Elements<X.Row>())
            {
                if (row.RowIndex.Value == r)
                    return row;
                if (row.RowIndex.Value > r)
                    break;
                after = row;
            }
            if (!create)
                return null;
            X.Row added = new X.Row() { RowIndex = (uint)r };
            if (after == null)
                Data.PrependChild(added);
            else
                Data.InsertAfter(added, after);
            return added;
        }

        internal X.Cell GetCell(int r, int c, bool create)
        {
            X.Row row = GetRow(r, create);
            if (row == null)
                return null;
            X.Cell after = null;
            foreach (X.Cell cell in row.Elements<X.Cell>())
            {
                int cc = ColumnOf(cell.CellReference.Value);
                if (cc == c)
                    return cell;
                if (cc > c)
                    break;
                after = cell;
            }
            if (!create)
                return null;
            X.Cell added = new X.Cell() { CellReference = ColumnName(c) + r };
            if (after == null)
                row.PrependChild(added);
            else
                row.InsertAfter(added, after);
            return added;
        }

        /// <summary>The cells the sheet holds inside a block.</summary>
        internal IEnumerable<X.Cell> CellsIn(Range rng)
        {
            foreach (X.Row row in Data.Elements<X.Row>().ToList())
            {
                if (row.RowIndex.Value < rng.Row || row.RowIndex.Value >= rng.Row + rng.RowCount)
                    continue;
                foreach (X.Cell cell in row.Elements<X.Cell>().ToList())
                {
                    int c = ColumnOf(cell.CellReference.Value);
                    if (c >= rng.Column && c < rng.Column + rng.ColumnCount)
                        yield return cell;
                }
            }
        }

        internal object GetValue(X.Cell cell, bool bDates)
        {
            if (cell == null)
                return null;
            if (cell.DataType != null && cell.DataType.Value == X.CellValues.InlineString)
                return cell.InlineString == null ? string.Empty : PlainText(cell.InlineString);
            if (cell.CellValue == null)
                return null;
            string text = cell.CellValue.Text;
            if (cell.DataType == null || cell.DataType.Value == X.CellValues.Number)
            {
                double d = double.Parse(text, CultureInfo.InvariantCulture);
                return bDates && IsDateStyle(cell) ? (object)DateTime.FromOADate(d) : d;
            }
            if (cell.DataType.Value == X.CellValues.SharedString)
                return Book.SharedStrings[int.Parse(text, CultureInfo.InvariantCulture)];
            if (cell.DataType.Value == X.CellValues.Boolean)
                return text == "1";
            return text;
        }

        /// <summary>A string item's text, or its runs' text, without the phonetic (furigana) runs.</summary>
        internal static string PlainText(OpenXmlElement item)
        {
            X.Text t = item.GetFirstChild<X.Text>();
            if (t != null)
                return t.Text;
            return string.Concat(item.Elements<X.Run>().Select(r => r.Text == null ? string.Empty : r.Text.Text));
        }

        bool IsDateStyle(X.Cell cell)
        {
            WorkbookStylesPart styles = Book.Doc.WorkbookPart.WorkbookStylesPart;
            if (cell.StyleIndex == null || styles == null || styles.Stylesheet.CellFormats == null)
                return false;
            X.CellFormat xf = styles.Stylesheet.CellFormats.Elements<X.CellFormat>().ElementAtOrDefault((int)cell.StyleIndex.Value);
            if (xf == null || xf.NumberFormatId == null)
                return false;
            uint id = xf.NumberFormatId.Value;
            if ((id >= 14 && id <= 22) || (id >= 45 && id <= 47))
                return true;
            X.NumberingFormat nf = styles.Stylesheet.NumberingFormats == null ? null :
                styles.Stylesheet.NumberingFormats.Elements<X.NumberingFormat>().FirstOrDefault(f => f.NumberFormatId.Value == id);
            return nf != null && Regex.IsMatch(Regex.Replace(nf.FormatCode.Value, "\"[^\"]*\"|\\[[^\\]]*\\]", ""), "[ymdhs]", RegexOptions.IgnoreCase);
        }

        internal void SetValue(int r, int c, object value)
        {
            X.Cell cell = GetCell(r, c, value != null);
            if (cell == null)
                return;
            cell.CellFormula = null;
            cell.CellValue = null;
            cell.InlineString = null;
            cell.DataType = null;
            if (value == null || value is DBNull)
                return;
            if (value is bool)
            {
                cell.DataType = X.CellValues.Boolean;
                cell.CellValue = new X.CellValue((bool)value ? "1" : "0");
            }
            else if (value is DateTime)
                cell.CellValue = new X.CellValue(((DateTime)value).ToOADate().ToString("R", CultureInfo.InvariantCulture));
            else if (value is IConvertible && !(value is string) && !(value is char))
                cell.CellValue = new X.CellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            else
            {
                // Any text is stored as literal text in this stub, so text starting with "=" does
                // not become a formula as it would in Excel.
                cell.DataType = X.CellValues.InlineString;
                cell.InlineString = new X.InlineString(new X.Text(value.ToString()) { Space = SpaceProcessingModeValues.Preserve });
            }
        }
    }

    public class Range
    {
        enum Counting { Cells, Rows, Columns }

        internal readonly Worksheet Sheet;
        internal readonly int Row, Column, RowCount, ColumnCount;
        readonly Counting counting;

        internal Range(Worksheet sheet, int row, int column, int rowCount, int columnCount)
            : this(sheet, row, column, rowCount, columnCount, Counting.Cells)
        {
        }

        Range(Worksheet sheet, int row, int column, int rowCount, int columnCount, Counting counting)
        {
            Sheet = sheet;
            Row = row;
            Column = column;
            // This stub clamps sizes to at least one cell and to the sheet's edge. Excel throws
            // for a zero size or a block past the last row or column.
            RowCount = Math.Max(1, Math.Min(rowCount, Worksheet.MaxRows - row + 1));
            ColumnCount = Math.Max(1, Math.Min(columnCount, Worksheet.MaxColumns - column + 1));
            this.counting = counting;
        }

        /// <summary>The cell at a 1-based row and column, counted from this range's top left cell.</summary>
        public Range this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int c = Worksheet.IsMissing(ColumnIndex) ? 1 : Convert.ToInt32(ColumnIndex);
                return new Range(Sheet, Row + Convert.ToInt32(RowIndex) - 1, Column + c - 1, 1, 1);
            }
        }

        public IndexedRange Resize
        {
            get
            {
                return new IndexedRange((rows, cols) => new Range(Sheet, Row, Column,
                    Worksheet.IsMissing(rows) ? RowCount : Convert.ToInt32(rows),
                    Worksheet.IsMissing(cols) ? ColumnCount : Convert.ToInt32(cols)));
            }
        }

        public Range Rows { get { return new Range(Sheet, Row, Column, RowCount, ColumnCount, Counting.Rows); } }
        public Range Columns { get { return new Range(Sheet, Row, Column, RowCount, ColumnCount, Counting.Columns); } }

        public int Count
        {
            get { return counting == Counting.Rows ? RowCount : counting == Counting.Columns ? ColumnCount : RowCount * ColumnCount; }
        }

        /// <summary>The values as a 1-based array, with dates as DateTime.</summary>
        public object[,] Value
        {
            // This stub always returns an array, even for one cell, where Excel returns the single
            // value itself.
            get { return Read(true); }
        }

        /// <summary>One cell's value, or a 1-based array for a block; setting takes one value or a 2-D array.</summary>
        public object Value2
        {
            get
            {
                if (RowCount == 1 && ColumnCount == 1)
                    return Sheet.GetValue(Sheet.GetCell(Row, Column, false), false);
                return Read(false);
            }
            set
            {
                Array a = value as Array;
                for (int i = 0; i < RowCount; i++)
                {
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        object v = value;
                        if (a != null && a.Rank == 2)
                        {
                            int ai = a.GetLowerBound(0) + i, aj = a.GetLowerBound(1) + j;
                            // Cells outside a smaller array get the text "#N/A" in this stub.
                            // Excel writes the #N/A error value there instead.
                            v = ai <= a.GetUpperBound(0) && aj <= a.GetUpperBound(1) ? a.GetValue(ai, aj) : "#N/A";
                        }
                        Sheet.SetValue(Row + i, Column + j, v);
                    }
                }
            }
        }

        object[,] Read(bool bDates)
        {
            object[,] values = (object[,])Array.CreateInstance(typeof(object), new int[] { RowCount, ColumnCount }, new int[] { 1, 1 });
            foreach (X.Cell cell in Sheet.CellsIn(this))
            {
                values[Worksheet.RowOf(cell.CellReference.Value) - Row + 1, Worksheet.ColumnOf(cell.CellReference.Value) - Column + 1] = Sheet.GetValue(cell, bDates);
            }
            return values;
        }

        /// <summary>Replaces text inside the cells' text (not case sensitive, as Excel's default).</summary>
        public bool Replace(object What, object Replacement)
        {
            string what = Convert.ToString(What);
            if (what.Length == 0)
                return false;
            string with = Convert.ToString(Replacement).Replace("$", "$$");
            foreach (X.Cell cell in Sheet.CellsIn(this))
            {
                // This stub searches only cells whose value is text. Excel also matches inside
                // numbers and formulas.
                string text = Sheet.GetValue(cell, false) as string;
                if (text != null && text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    Sheet.SetValue(Worksheet.RowOf(cell.CellReference.Value), Worksheet.ColumnOf(cell.CellReference.Value),
                        Regex.Replace(text, Regex.Escape(what), with, RegexOptions.IgnoreCase));
                }
            }
            return true;
        }

        /// <summary>Copies the block (values, formats, row heights, merged cells) to the destination's top left cell.</summary>
        public object Copy(object Destination)
        {
            Range dest = (Range)Destination;
            int dr = dest.Row - Row, dc = dest.Column - Column;
            Worksheet target = dest.Sheet;
            foreach (X.Cell src in Sheet.CellsIn(this).ToList())
            {
                int r = Worksheet.RowOf(src.CellReference.Value), c = Worksheet.ColumnOf(src.CellReference.Value);
                X.Cell cell = target.GetCell(r + dr, c + dc, true);
                X.Cell copy = (X.Cell)src.CloneNode(true);
                copy.CellReference = cell.CellReference.Value;
                // This stub drops formulas and keeps only their last stored values. Excel copies
                // formulas with their references adjusted.
                copy.CellFormula = null;
                cell.Parent.ReplaceChild(copy, cell);
                X.Row srcRow = Sheet.GetRow(r, false);
                X.Row row = target.GetRow(r + dr, false);
                if (srcRow.Height != null)
                {
                    row.Height = srcRow.Height.Value;
                    row.CustomHeight = true;
                }
            }
            X.MergeCells merges = Sheet.Part.Worksheet.GetFirstChild<X.MergeCells>();
            X.MergeCells targetMerges = target.Part.Worksheet.GetFirstChild<X.MergeCells>();
            // This stub copies merged areas only when the destination sheet already has a merge
            // list. Excel copies merges in any case.
            if (merges != null && targetMerges != null)
            {
                foreach (X.MergeCell m in merges.Elements<X.MergeCell>().ToList())
                {
                    string[] ends = m.Reference.Value.Split(':');
                    int r1 = Worksheet.RowOf(ends[0]), c1 = Worksheet.ColumnOf(ends[0]);
                    if (r1 < Row || r1 >= Row + RowCount || c1 < Column || c1 >= Column + ColumnCount || ends.Length < 2)
                        continue;
                    targetMerges.AppendChild(new X.MergeCell()
                    {
                        Reference = Worksheet.ColumnName(c1 + dc) + (r1 + dr) + ":" + Worksheet.ColumnName(Worksheet.ColumnOf(ends[1]) + dc) + (Worksheet.RowOf(ends[1]) + dr)
                    });
                }
                targetMerges.Count = (uint)targetMerges.Elements<X.MergeCell>().Count();
            }
            return true;
        }
    }
}
