using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using OfficeWorker;
using SecondaryUse;
using SysKobo.DBService;
using SysKobo.Stdlib;
using UseDBAccess;
using UseDBAccess.USuccession;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// Word and Excel templates filled and printed through OfficeWorker, the way SuccessionMenu's WordOut/ExcelOut use it.
    /// The shipped templates hold the placeholders @PTNO@ and @NAME@; printing writes into the PrintFolder setting's folder.
    /// </summary>
    [Collection("UI")]
    public class OfficeTests : IDisposable
    {
        static readonly string[] Para = { "@PTNO@", "@NAME@" };
        readonly string folder = Path.Combine(Path.GetTempPath(), "OfficeTests_" + Guid.NewGuid().ToString("N"));
        readonly IniFileHandler ini;

        public OfficeTests()
        {
            ProgramFixture.Init();
            ini = new IniFileHandler();
            ini.WriteIniString("AppSettings", "PrintFolder", folder);
        }

        public void Dispose()
        {
            ini.WriteIniString("AppSettings", "PrintFolder", null);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        static string Template(string name)
        {
            return Path.Combine(Tool.GetAppPath(), "Templates", name);
        }

        /// <summary>A MenuToOffice set up from a DBB_PMENU row with the given "COLUMN=value" settings.</summary>
        static MenuToOffice Menu(string printer, params string[] settings)
        {
            DataTable t = new DataTable("DBB_PMENU");
            t.Columns.Add("sid");
            foreach (string s in settings)
                t.Columns.Add(s.Split('=')[0]);
            t.Rows.Add(new object[] { "1" }.Concat(settings.Select(s => s.Split('=')[1])).ToArray());
            MenuToOffice office = new MenuToOffice(null);
            office._printInfo.strPName = printer;
            office.SetGlobalParam(t.Rows[0]);
            return office;
        }

        string[] Printed(string sub = "")
        {
            string dir = Path.Combine(folder, sub);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).ToArray() : new string[0];
        }

        static string WordText(string file)
        {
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
                return cell.InlineString != null ? cell.InlineString.InnerText : cell.CellValue == null ? null : cell.CellValue.Text;
            }
        }

        static void SetPrintOut(int n)
        {
            using (websqlcmd ws = dbsvex.SetDataServer(null, "orcl_okitlhr", ""))
                ws.ExecuteNonQuery(new[] { "update DBB_PMENU set PRINTOUT = " + n + " where SID in (101, 102)" });
        }

        [Fact]
        public void SuccessionMenuPrintsTheSelectedRowsToWordAndAllRowsToAnExcelList()
        {
            SetPrintOut(1);
            MainForm main = new MainForm();
            try
            {
                main.Show();
                Succession03 v = new Succession03();
                v.form_Init(main.iniFile.iniFileName, true);
                v.SetOwner(main, main.tabControl1);
                v.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog"));
                using (websqlcmd ws = dbsvex.SetDataServer(null, "orcl_okitlhr", ""))
                    v.DTable = ws.fill(new[] { "select 患者番号, 氏名, 生年月日 from T_SAMPLE order by 患者番号" }).Tables[0];
                v.TopLevel = false;
                TabPage tp = new TabPage { Controls = { v } };
                main.tabControl1.TabPages.Add(tp);
                main.tabControl1.SelectedTab = tp;
                v.Show();

                DataGridView dgv = v.dataGridView1;
                dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                dgv.CurrentCell = dgv[0, 0];
                dgv.ClearSelection();
                dgv.Rows[0].Selected = true;
                dgv.Rows[2].Selected = true;
                ContextMenuStrip cms = dgv.ContextMenuStrip;
                cms.Show(new System.Drawing.Point(0, 0));
                cms.Close();
                ToolStripMenuItem group = (ToolStripMenuItem)cms.Items["帳票"];

                group.DropDownItems["患者票(Word)"].PerformClick();
                string[] docs = Printed();
                Assert.Equal(2, docs.Length);
                Assert.Contains("患者番号: 0001", WordText(docs[0]));
                Assert.Contains("氏名: 鈴木 一郎", WordText(docs[1]));
                Assert.Contains("@PTNO@", WordText(Template("Report.docx")));

                group.DropDownItems["患者一覧(Excel)"].PerformClick();
                string book = Printed().Single(f => f.EndsWith(".xlsx"));
                Assert.Equal("0001", CellText(book, "B2"));
                Assert.Equal(new[] { "No", "患者番号", "1", "0001", "3", "0003", "鈴木 一郎", "1988/07/07" },
                    new[] { "A5", "B5", "A6", "B6", "A8", "B8", "C8", "D8" }.Select(c => CellText(book, c)));
                Assert.Null(CellText(book, "A9"));
            }
            finally
            {
                SetPrintOut(0);
                main.Close();
                main.Dispose();
            }
        }

        [Fact]
        public void WordSlotFillingReportsWhenNoSlotIsLeft()
        {
            MenuToOffice office = Menu("", "PRINTOUT=1", "MATOME=1");

            var doc = office._wordControl.Open(Template("Report.docx"));
            Assert.True(office._wordControl.Fill(doc, Para, new[] { "1001", "A" }, false));
            Assert.False(office._wordControl.Fill(doc, Para, new[] { "1002", "B" }, false));
            office._wordControl.Output(doc);
            office._wordControl.Quit();

            string text = WordText(Printed().Single());
            Assert.Contains("患者番号: 1001", text);
            Assert.DoesNotContain("1002", text);
        }

        [Fact]
        public void BlankPrintingLeavesThePlaceholdersEmpty()
        {
            MenuToOffice office = Menu("", "PRINTOUT=1");
            office._printInfo.bBlankPrinting = true;

            var doc = office._wordControl.Open(Template("Report.docx"));
            office._wordControl.Fill(doc, Para, new[] { "1001", "A" });
            office._wordControl.Output(doc);
            office._wordControl.Quit();

            string text = WordText(Printed().Single());
            Assert.Contains("患者番号: \n", text);
            Assert.DoesNotContain("1001", text);
            Assert.DoesNotContain("@", text);
        }

        [Fact]
        public void ExcelPagesStackDownTheSheetOnlyWhenTheTemplateNamesThePageHeight()
        {
            MenuToOffice office = Menu("", "SLIST=2", "PRINTOUT=1", "LISTROW=20,25,5");
            Assert.Equal(new[] { "20", "25", "5" }, office._printInfo.ListRowSplit());

            var book = office._excelControl.Open(Template("Report.xlsx"));
            var sheet = office._excelControl.GetSheet(book);
            Assert.True(office._excelControl.CopyPage(sheet, 1));
            office._excelControl.Fill(sheet, Para, new[] { "1001", "山田" });
            office._excelControl.Output(book);
            office._excelControl.Quit();

            string file = Printed().Single();
            Assert.Equal("1001", CellText(file, "B2"));
            Assert.Equal("1001", CellText(file, "B27"));
            Assert.Equal("山田", CellText(file, "B28"));

            MenuToOffice single = Menu("", "SLIST=2", "LISTROW=20");
            Assert.False(single._excelControl.CopyPage(single._excelControl.GetSheet(single._excelControl.Open(Template("Report.xlsx"))), 1));
            single._excelControl.Quit();
        }
    }
}
