/*
 * Tests that drive the main window's grid context menu and check the Word and Excel files it
 * writes. Each test's constructor initializes the shared fixture, points the PrintFolder setting
 * at a new temporary folder and shows the main form. Dispose undoes this: it closes the form,
 * deletes the menu rows the tests add, clears the INI keys they write and removes the folder. A
 * test builds a grid with Patients, may add menu rows with MenuRow, clicks an entry with Menu,
 * then reads the output through Printed, WordText and CellText.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using OfficeWorker;
using SecondaryUse;
using SysKobo.DBService;
using SysKobo.Stdlib;
using UseDBAccess.USuccession;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// Word and Excel output of a grid's 帳票 menu (SuccessionMenu, through OfficeWorker), from the DBB_PMENU rows:
    /// the shipped ones, and rows a test adds (SID 900 on). Printing writes into the PrintFolder setting's folder.
    /// </summary>
    [Collection("UI")]
    public class OfficeTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, named with a 32-digit hex GUID, so Printed sees
        /// only files from that test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "OfficeTests_" + Guid.NewGuid().ToString("N"));
        readonly string db = Path.Combine(ProgramFixture.AppPath, "SecondaryUse.db");
        readonly IniFileHandler ini;
        readonly MainForm main = new MainForm();

        public OfficeTests()
        {
            ProgramFixture.Init();
            ini = new IniFileHandler();
            ini.WriteIniString("AppSettings", "PrintFolder", folder);
            main.Show();
        }

        public void Dispose()
        {
            main.Close();
            main.Dispose();
            // Only rows from SID 900 up are deleted, so the shipped menu rows stay for the next
            // test.
            ProgramFixture.Sql(db, "delete from DBB_PMENU where SID >= 900");
            ini.WriteIniString("DefaultPrinter", "900", null);
            ini.WriteIniString(MenuToOffice.strUNAME, MenuToOffice.strPrinterRep2, null);
            ini.WriteIniString("AppSettings", "PrintFolder", null);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>A menu entry of the grid: template or program, placeholders, Office output settings.</summary>
        void MenuRow(int sid, string title, string app, int slist, int glist, int matome, string options = "", string listrow = "")
        {
            // "insert or replace" lets tests reuse SID 900 and 901; COLUMNS and PARA pair each
            // grid column with its placeholder, and PRINTOUT starts at 1 for every added row.
            ProgramFixture.Sql(db, "insert or replace into DBB_PMENU (SID, GTITLE, TITLE, COLUMNS, PARA, APP, SLIST, GLIST, MATOME, PRINTOUT, OPTIONS, LISTROW) " +
                "values (@p0, '', @p1, '患者番号,氏名', '@PTNO@,@NAME@', @p2, @p3, @p4, @p5, 1, @p6, @p7)", sid, title, app, slist, glist, matome, options, listrow);
        }

        /// <summary>The sample patients in a grid view of the main window, with the rows given selected, or else one cell.</summary>
        DataGridView Patients(params int[] selected)
        {
            Succession03 v = new Succession03();
            v.form_Init(main.iniFile.iniFileName, true);
            v.SetOwner(main, main.tabControl1);
            v.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog"));
            v.DTable = ProgramFixture.Sql(db, "select 患者番号, 氏名, 生年月日 from T_SAMPLE order by 患者番号");
            // A Form must stop being top-level before it can be added to a TabPage's Controls;
            // WinForms rejects adding a top-level control.
            v.TopLevel = false;
            TabPage tp = new TabPage { Controls = { v } };
            main.tabControl1.TabPages.Add(tp);
            main.tabControl1.SelectedTab = tp;
            v.Show();

            DataGridView dgv = v.dataGridView1;
            // With no rows given, this current cell stays the only selection, which is the "one
            // cell" case.
            dgv.CurrentCell = dgv[0, 0];
            if (selected.Length > 0)
            {
                dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                // Clears the current cell's selection, so for Patients(0, 2) exactly the first and
                // third rows end up selected.
                dgv.ClearSelection();
            }
            foreach (int r in selected)
                dgv.Rows[r].Selected = true;
            return dgv;
        }

        /// <summary>Clicks the grid menu's entry, in the 帳票 group or at the top.</summary>
        static void Menu(DataGridView dgv, string title)
        {
            // The menu is shown and closed first so that its Opening handler decides which items
            // are visible before the click.
            ProgramFixture.Opening(dgv.ContextMenuStrip);
            ProgramFixture.Item(dgv.ContextMenuStrip, title).PerformClick();
        }

        string[] Printed(string sub = "")
        {
            string dir = Path.Combine(folder, sub);
            // Sorting by path makes docs[0] the first file written when names sort in print order,
            // and a missing folder yields an empty array instead of throwing.
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).ToArray() : new string[0];
        }

        static string WordText(string file)
        {
            // Each paragraph's text is joined with "\n", so a two-paragraph document compares as
            // "line1\nline2".
            using (WordprocessingDocument doc = WordprocessingDocument.Open(file, false))
                return string.Join("\n", doc.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().Select(p => p.InnerText));
        }

        static string CellText(string file, string reference)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(file, false))
            {
                WorksheetPart part = doc.WorkbookPart.WorksheetParts.First();
                X.Cell cell = part.Worksheet.Descendants<X.Cell>().FirstOrDefault(c => c.CellReference == reference);
                if (cell == null)
                    return null;
                // Inline strings give their text, and other cells give the raw CellValue text; a
                // cell that is absent gives null.
                return cell.InlineString != null ? cell.InlineString.InnerText : cell.CellValue == null ? null : cell.CellValue.Text;
            }
        }

        [Fact]
        public void SuccessionMenuPrintsTheSelectedRowsToWordAndAllRowsToAnExcelList()
        {
            // Two of the three sample rows are selected, so the Word entry should print two
            // documents.
            DataGridView dgv = Patients(0, 2);

            Menu(dgv, "患者票(Word)");
            string[] docs = Printed();
            Assert.Equal(2, docs.Length);
            Assert.Contains("患者番号: 0001", WordText(docs[0]));
            Assert.Contains("氏名: 鈴木 一郎", WordText(docs[1]));
            // The template still holds its placeholder, which shows the fill worked on a copy.
            Assert.Contains("@PTNO@", WordText(Path.Combine(Tool.GetAppPath(), "Templates", "Report.docx")));

            Menu(dgv, "患者一覧(Excel)");
            // The Excel list takes every grid row, not only the selected ones: the header is in
            // row 5 and rows 6 to 8 hold the three patients, and A9 being empty confirms there are
            // no more.
            string book = Printed().Single(f => f.EndsWith(".xlsx"));
            Assert.Equal("0001", CellText(book, "B2"));
            Assert.Equal(new[] { "No", "患者番号", "1", "0001", "3", "0003", "鈴木 一郎", "1988/07/07" },
                new[] { "A5", "B5", "A6", "B6", "A8", "B8", "C8", "D8" }.Select(c => CellText(book, c)));
            Assert.Null(CellText(book, "A9"));
        }

        /// <summary>MATOME 1: the rows go into the next free slot of a document; a full one is printed, the last one's free slot stays blank.</summary>
        [Fact]
        public void WordSlotsTakeOneRowEach_AndANewDocumentWhenNoSlotIsLeft()
        {
            string template = Path.Combine(folder, "slots.docx");
            Directory.CreateDirectory(folder);
            // A two-slot template: each paragraph takes one row's number and name.
            using (var w = WordprocessingDocument.Create(template, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                w.AddMainDocumentPart().Document = new W.Document(new W.Body(
                    new W.Paragraph(new W.Run(new W.Text("@PTNO@ @NAME@"))), new W.Paragraph(new W.Run(new W.Text("@PTNO@ @NAME@")))));
            MenuRow(900, "まとめ", template, 0, 0, 1);

            Menu(Patients(), "まとめ");
            string[] docs = Printed().Where(f => f != template).ToArray();
            Assert.Equal(2, docs.Length);
            Assert.Equal("0001 山田 太郎\n0002 佐藤 花子", WordText(docs[0]));
            // Three rows into two-slot documents give two files; the second one's unused slot
            // stays blank.
            Assert.Equal("0003 鈴木 一郎\n ", WordText(docs[1]));
        }

        /// <summary>An Excel list of more rows than a page holds: pages stack down the sheet when LISTROW names the rows from page to page, else each is a workbook.</summary>
        [Fact]
        public void ExcelPagesStackDownTheSheetOnlyWhenTheTemplateNamesThePageHeight()
        {
            string template = Path.Combine(Tool.GetAppPath(), "Templates", "Report.xlsx");
            // Both entries use the same template and the same first and last values of LISTROW.
            // Here the middle value 25 makes page 2 start 25 rows lower: header 5 becomes 30, and
            // data row 6 becomes 31.
            MenuRow(900, "一覧(段)", template, 2, 0, 0, "@@NO@@,患者番号", "2,25,5");
            // A middle value of 0 makes each page a separate workbook: the first holds rows 1 and
            // 2, and the second starts again at row 6 with row 3.
            MenuRow(901, "一覧(別)", template, 2, 0, 0, "@@NO@@,患者番号", "2,0,5");
            DataGridView dgv = Patients();

            Menu(dgv, "一覧(段)");
            string book = Printed().Single();
            Assert.Equal(new[] { "0001", "1", "2", "0001", "No", "3", "0003" },
                new[] { "B2", "A6", "A7", "B27", "A30", "A31", "B31" }.Select(c => CellText(book, c)));
            // Removing the first book lets the second run's Printed count only its own files.
            File.Delete(book);

            Menu(dgv, "一覧(別)");
            string[] books = Printed();
            Assert.Equal(2, books.Length);
            Assert.Equal(new[] { "2", "3" }, new[] { CellText(books[0], "A7"), CellText(books[1], "A6") });
        }

        /// <summary>The report's printer from [DefaultPrinter], here the PrinterLabel alias for the PDF queue (CUPS): printed into its folder; a shown report is not printed.</summary>
        [Fact]
        public void ReportsPrintOnThePrinterChosenForThem_AndShownOnesAreNotPrinted()
        {
            // The menu SID maps to a printer label, and the label maps to the queue "PDF" under
            // the user section; the printed file lands in the PDF subfolder.
            ini.WriteIniString("DefaultPrinter", "900", MenuToOffice.strPrinterRep2);
            ini.WriteIniString(MenuToOffice.strUNAME, MenuToOffice.strPrinterRep2, "PDF");
            string template = Path.Combine(Tool.GetAppPath(), "Templates", "Report.docx");
            MenuRow(900, "印刷", template, 0, 1, 0);
            MenuRow(901, "表示", template, 0, 1, 0);
            // PRINTOUT 0 marks entry 901 as shown only.
            ProgramFixture.Sql(db, "update DBB_PMENU set PRINTOUT = 0 where SID = 901");
            DataGridView dgv = Patients(1);
            // No steps are queued, so any modal dialog the clicks open is closed once 20 seconds
            // have passed.
            using (new Dialogs())
            {
                Menu(dgv, "印刷");
                Menu(dgv, "表示");
            }
            Assert.Contains("佐藤 花子", WordText(Printed("PDF").Single()));
            // GetFiles does not list subfolders, so the PDF folder does not count here; an empty
            // top folder means the shown report produced no file.
            Assert.Empty(Printed());
        }
    }
}
