/*
 * Exercises UseDBAccess views hosted as tabs of a real MainForm: Succession03 grids with their
 * context and jump menus, fReport printing to Word files, formView6 and formView7. Data comes from
 * SecondaryUse.db through ProgramFixture.Sql. The tests check grid contents, menu availability,
 * database rows, printed .docx text, and lines found in the fixture's StubsLog or in
 * errinfo.LogFile. The constructor clears StubsLog, points PrintFolder at a per-test temp folder
 * and sets Sta.MenuLevel to 0; Dispose closes the window and writes null back to that setting.
 * Open03, Show and Report each build a view on main, so they depend on the constructor having run.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using SecondaryUse;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;
using UseDBAccess;
using UseDBAccess.USuccession;
using Xunit;
using static EnterpriseApplications.Tests.ProgramFixture;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// UseDBAccess's grid views, their menus, reports and lists (issue 4), created the way
    /// MainTabApp creates them, with the main window as owner.
    /// </summary>
    [Collection("UI")]
    public class UseDBAccessViewTests : IDisposable
    {
        /// <summary>
        /// Owner window for every view a test opens; its iniFile name and tabControl1 are handed to
        /// each view.
        /// </summary>
        readonly MainForm main;
        readonly string tmp = Path.Combine(Path.GetTempPath(), "UseDBAccessViewTests_" + Guid.NewGuid().ToString("N"));

        public UseDBAccessViewTests()
        {
            ProgramFixture.Init();
            // Cleared so that AssertLogged only sees lines written during this test.
            File.Delete(ProgramFixture.StubsLog);
            Directory.CreateDirectory(tmp);
            new IniFileHandler().WriteIniString("AppSettings", "PrintFolder", Path.Combine(tmp, "print"));
            main = new MainForm();
            main.Show();
            // Level 0 is the baseline at which "管理者メニュー" stays hidden until a test raises the
            // menu's level.
            Sta.MenuLevel = 0;
        }

        public void Dispose()
        {
            main.Close();
            main.Dispose();
            new IniFileHandler().WriteIniString("AppSettings", "PrintFolder", null);
            Directory.Delete(tmp, true);
        }

        static DataTable Query(string sql)
        {
            // All reads and writes go to SecondaryUse.db under ProgramFixture.AppPath.
            return ProgramFixture.Sql(Path.Combine(ProgramFixture.AppPath, "SecondaryUse.db"), sql);
        }

        /// <summary>A Succession03 as MainTabApp.Office2Txt makes it; message boxes answer yes.</summary>
        class View03 : Succession03
        {
            public string Info;
            /// <summary>
            /// These overrides keep dialogs from blocking the test: every yes/no question answers
            /// Yes, and the last info text is kept in Info for asserts, such as the import count.
            /// </summary>
            public override DialogResult MessageYesNo(string msg) { return DialogResult.Yes; }
            public override DialogResult MessageInfo(string msg) { Info = msg; return DialogResult.OK; }
        }

        static DataTable Patients()
        {
            return Query("select 患者番号, 氏名, 生年月日 from T_SAMPLE order by 患者番号");
        }

        View03 Open03(DataTable t, string importName)
        {
            // Setup runs in this order: form_Init with the main ini file, the owner and menu
            // level, the two DB parameters and the replace parameters, then the table and import
            // name. The view then gets the status label and TopLevel false, and its status bar is
            // hidden before the page is added, selected and shown.
            var p = new View03();
            p.form_Init(main.iniFile.iniFileName, true);
            p.SetOwner(main, main.tabControl1);
            p.MenuLevel = Sta.MenuLevel;
            p.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog"));
            p.SetReplaceParams(Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
            p.DTable = t;
            p.strInportTableName = importName;
            p.BaseTSSL = main.toolStripStatusLabel1;
            p.TopLevel = false;
            p.HideStatusBar(true, false, p.CloseButtonText);
            var tp = new TabPage { Controls = { p } };
            main.tabControl1.TabPages.Add(tp);
            main.tabControl1.SelectedTab = tp;
            p.Show();
            return p;
        }

        [Fact]
        public void Succession03_ShowsTheTableWithSwapPmenuAndImportItems()
        {
            // Sta.nInport is set to 1 before the view opens; with it, "インポート" is available.
            Sta.nInport = 1;
            var v = Open03(Patients(), "T_IMPORT@patients.csv");
            Assert.Equal(3, v.dataGridView1.Rows.Count);
            Assert.Equal("3 件", v.toolStripStatusLabel1.Text);
            ContextMenuStrip cms = v.dataGridView1.ContextMenuStrip;
            // Availability is worked out again on each Opening, as the menu-level test shows by
            // opening a second time after raising the level.
            Opening(cms);
            Assert.NotNull(Item(cms, "行と列の入れ替え"));
            Assert.True(Item(cms, "インポート").Available);
            Assert.True(Item(cms, "帳票").Available);
            Assert.True(Item(cms, "患者票(Word)").Available);
            Assert.True(Item(cms, "外部プログラム").Available);
        }
    
        /// <summary>
        /// Raises Opening before the click so that the item's state follows the current cell and
        /// level at that moment.
        /// </summary>
        void Click(ContextMenuStrip cms, string text)
        {
            Opening(cms);
            Item(cms, text).PerformClick();
        }

        [Fact]
        public void Succession03_ImportDeletesThenInsertsTheRowsIntoTheNamedTable()
        {
            Sta.nInport = 1;
            // A stale 9999 row goes in first. Afterwards only 0001 to 0003 remain, which shows the
            // table is emptied before the grid's rows are inserted.
            Query("insert into T_IMPORT values ('9999', 'old', '')");
            var v = Open03(Patients(), "T_IMPORT@patients.csv");
            Click(v.dataGridView1.ContextMenuStrip, "インポート");
            DataTable t = Query("select * from T_IMPORT order by 患者番号");
            Assert.Equal(new[] { "0001", "0002", "0003" }, t.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal("1975/11/23", t.Rows[1]["生年月日"]);
            // The completion message captured by View03 reports all 3 rows.
            Assert.Contains("インポート件数 : 3", v.Info);
        }

        [Fact]
        public void SuccessionMenu_ProgramEntryStartsItWithTheRowValuesAndSetsTheClipboard()
        {
            var v = Open03(Patients(), string.Empty);
            // Column 1 of row 2 is current, and the logged command carries patient=0003, so the
            // entry takes its value from that row; the clipboard then holds the copy message.
            v.dataGridView1.CurrentCell = v.dataGridView1[1, 2];
            Click(v.dataGridView1.ContextMenuStrip, "外部プログラム");
            ProgramFixture.AssertLogged("explorer.exe patient=0003");
            Assert.Equal("患者番号をコピーしました", Clipboard.GetText());
        }

        [Fact]
        public void SuccessionMenu_ByteArrayCellIsWrittenToTheFileAndOpened()
        {
            var v = Open03(Query("select 患者番号, 画像 from T_SAMPLE order by 患者番号"), string.Empty);
            // The bytes written to BlobTmp/image.png must equal the 画像 value of row 1, and the
            // logged explorer line must name that file.
            v.dataGridView1.CurrentCell = v.dataGridView1[0, 1];
            Click(v.dataGridView1.ContextMenuStrip, "画像を開く");
            string file = Path.Combine(ProgramFixture.AppPath, "BlobTmp", "image.png");
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, File.ReadAllBytes(file));
            ProgramFixture.AssertLogged("explorer.exe " + file);
            // With several rows selected, each row's file keeps the extension after its row number.
            v.dataGridView1[1, 2].Selected = true;
            // The click with several rows shows a message, which is handled inside the Dialogs
            // scope so the test does not block.
            using (new Dialogs().Message())
                Click(v.dataGridView1.ContextMenuStrip, "画像を開く");
            // The folder then holds just these two names, so the earlier image.png no longer
            // exists.
            Assert.Equal(new[] { "image.1.png", "image.2.png" }, Directory.GetFiles(Path.GetDirectoryName(file)).Select(Path.GetFileName).OrderBy(f => f));
        }

        [Fact]
        public void SuccessionMenu_EntriesShowByMenuLevelAndColumns()
        {
            var v = Open03(Patients(), string.Empty);
            ContextMenuStrip cms = v.dataGridView1.ContextMenuStrip;
            Opening(cms);
            // At level 0 with no Tag, "管理者メニュー" and "一覧の全項目" are hidden, and "画像を開く" is
            // unavailable for this table, which has no 画像 column.
            Assert.False(Item(cms, "管理者メニュー").Available);
            Assert.False(Item(cms, "画像を開く").Available);
            Assert.False(Item(cms, "一覧の全項目").Available);
            v.dataGridView1.Tag = "患者一覧";
            // Tagging the grid "患者一覧" and setting mp.MenuLevel of the menu field to 9 make both
            // entries available on the next Opening.
            ProgramFixture.Field<SuccessionMenu>(v, "menu").mp.MenuLevel = 9;
            Opening(cms);
            Assert.True(Item(cms, "管理者メニュー").Available);
            Assert.True(Item(cms, "一覧の全項目").Available);
            // A one-column table leaves "帳票" unavailable, while the three-column table shows it.
            var narrow = Open03(Query("select 患者番号 from T_SAMPLE"), string.Empty);
            Opening(narrow.dataGridView1.ContextMenuStrip);
            Assert.False(Item(narrow.dataGridView1.ContextMenuStrip, "帳票").Available);
        }

        [Fact]
        public void SuccessionMenu_StarParametersTakeEveryColumnOfTheRow()
        {
            var v = Open03(Patients(), string.Empty);
            v.dataGridView1.Tag = "患者一覧";
            v.dataGridView1.CurrentCell = v.dataGridView1[0, 0];
            // With row 0 current, the star parameters expand to that row's columns, and the logged
            // command carries its name.
            Click(v.dataGridView1.ContextMenuStrip, "一覧の全項目");
            ProgramFixture.AssertLogged("explorer.exe 山田 太郎");
        }

        static string Log()
        {
            // Returns empty text when the log file does not exist yet, so DoesNotContain still
            // holds on a first run.
            return File.Exists(errinfo.LogFile) ? File.ReadAllText(errinfo.LogFile) : string.Empty;
        }

        /// <summary>
        /// Hosts any formBase as a selected tab of main in the same order Open03 uses, but without
        /// the DB or table setup.
        /// </summary>
        T Show<T>(T f) where T : formBase
        {
            f.form_Init(main.iniFile.iniFileName, true);
            f.SetOwner(main, main.tabControl1);
            f.TopLevel = false;
            var tp = new TabPage { Controls = { f } };
            main.tabControl1.TabPages.Add(tp);
            main.tabControl1.SelectedTab = tp;
            f.Show();
            return f;
        }

        [Fact]
        public void GridJumpMenu_SuccessionChecksThePing()
        {
            var v = Open03(Query("select 患者番号, ホスト from T_SAMPLE"), string.Empty);
            v.dataGridView1.CurrentCell = v.dataGridView1[1, 0];
            // The jump button's drop-down item is clicked directly, without Opening. The log must
            // contain "OverrideGridMenu localhost, 1" and no PingNg line for localhost.
            Item(((ToolStripDropDownButton)v.toolStrip1.Items["jumpButton"]).DropDown, "ホストへ接続").PerformClick();
            Assert.Contains("OverrideGridMenu localhost, 1", Log());
            Assert.DoesNotContain("PingNg localhost", Log());
        }

        /// <summary>fReport as MainTabApp.Report_Load makes it (reports without group), shown without a modal loop.</summary>
        UseDBAccess.UForm.fReport Report(string ptno = "", string group = "", bool blank = false)
        {
            // Creates the INI folder under Tool.GetPersonalPath() first; the patient test writes a
            // menu file below it.
            Directory.CreateDirectory(Path.Combine(Tool.GetPersonalPath(), "INI"));
            var r = new UseDBAccess.UForm.fReport();
            r.form_Init(main.iniFile.iniFileName, true);
            // Empty ptno and group give the reports without a group, while "0002" with "PATIENT"
            // gives that group's list.
            r.SetParam(ptno, "", "", group);
            r.SetBlankPrinting(blank);
            r.SetOwner(main, main.tabControl1);
            r.Show();
            return r;
        }

        static void Select(UseDBAccess.UForm.fReport r, params string[] titles)
        {
            var list = ProgramFixture.Field<ListBox>(r, "listBox1");
            // Sets each item's selection to whether its display text is in titles, so any item not
            // named is deselected.
            for (int i = 0; i < list.Items.Count; i++)
                list.SetSelected(i, titles.Contains(list.GetItemText(list.Items[i])));
        }

        string[] Printed(string pattern)
        {
            // Searches tmp/print, the PrintFolder written in the constructor.
            return Directory.GetFiles(Path.Combine(tmp, "print"), pattern);
        }

        /// <summary>Blank printing: the template's placeholders print empty, whatever the rows hold.</summary>
        [Fact]
        public void Report_BlankPrintingLeavesThePlaceholdersEmpty()
        {
            var r = Report(blank: true);
            Select(r, "患者票(全員)");
            // Clicking toolStripButton2 prints the selected report into the print folder, as the
            // .docx checks below show.
            ProgramFixture.Field<ToolStripButton>(r, "toolStripButton2").PerformClick();
            // Three documents come out, one per sample row; the first one's text is the template
            // with nothing after either label.
            Assert.Equal(3, Printed("*.docx").Length);
            using (WordprocessingDocument doc = WordprocessingDocument.Open(Printed("*.docx")[0], false))
                Assert.Equal("診療情報 / Report患者番号: 氏名: ", doc.MainDocumentPart.Document.Body.InnerText);
            r.Close();
        }

        [Fact]
        public void Report_ParametersFillThePMarksOfTheSql()
        {
            var r = Report();
            // AutoParam fills the SQL's parameter mark, so the grid holds one row and exactly one
            // document is printed.
            r.AutoParam = new[] { "花子" };
            Select(r, "患者検索(Word)");
            ProgramFixture.Field<ToolStripButton>(r, "toolStripButton2").PerformClick();
            Assert.Equal(1, ProgramFixture.Field<DataGridView>(r, "dataGridView1").Rows.Count);
            using (WordprocessingDocument doc = WordprocessingDocument.Open(Printed("*.docx").Single(), false))
                Assert.Contains("佐藤 花子", doc.MainDocumentPart.Document.Body.InnerText);
            r.Close();
        }

        [Fact]
        public void FormView6_MarksOnlyTheDefaultPrintersRow()
        {
            // Single quotes in the host name are doubled because the name is pasted into SQL
            // string literals.
            string host = System.Net.Dns.GetHostName().Replace("'", "''");
            // insert or replace overwrites a row whose key already exists instead of failing, so
            // reruns work. Label is stored with ○ and PDF with an empty value.
            Query("insert or replace into T_PRINTERINFO (TERMNAME, PNAME, DEFPRINT) values ('" + host + "', 'PDF', ''), ('" + host + "', 'Label', '○')");
            // The view is created by type name through reflection, with a non-public constructor
            // allowed, and then used as a Succession03.
            var v = (Succession03)Activator.CreateInstance(typeof(Succession03).Assembly.GetType("UseDBAccess.UForm.formView6"), true);
            v.form_Init(main.iniFile.iniFileName, true);
            v.Text = v.strAppName = "通常使うプリンタの設定";
            v.SetOwner(main, main.tabControl1);
            v.DTable = Query("select PNAME プリンタ名称, DEFPRINT 通常使うプリンタ from T_PRINTERINFO where TERMNAME = '" + host + "' order by PNAME");
            v.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "orcl_okitlhr"));
            v.Show();
            // Rows follow the order by PNAME. Label was stored with ○ yet shows empty, so the
            // column shown does not come from the stored DEFPRINT values.
            Assert.Equal(new[] { "Label", "PDF" }, v.dataGridView1.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["プリンタ名称"].Value));
            // The PDF queue of CUPS is the default printer.
            Assert.Equal(new[] { "", "○" }, v.dataGridView1.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["通常使うプリンタ"].Value));
            v.Close();
        }

        [Fact]
        public void FormView7_ListsThePublicMethodsOfTheChosenFolderAndFile()
        {
            // The folder holds a copy of OfficeWorker.dll, and FileName points at SysKobo.dll in
            // the application folder; both go into the formView7 section before the view opens.
            string dir = Path.Combine(tmp, "asm");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(ProgramFixture.AppPath, "OfficeWorker.dll"), Path.Combine(dir, "OfficeWorker.dll"));
            main.iniFile.WriteIniString("formView7", "SelectedPath", dir);
            main.iniFile.WriteIniString("formView7", "FileName", Path.Combine(ProgramFixture.AppPath, "SysKobo.dll"));
            // The Dialogs scope answers the forms that come up while the view loads and reloads,
            // clicking OK or Open.
            using (new Dialogs().On<Form>(f => ProgramFixture.Click(f, "OK")).On<Form>(f => ProgramFixture.Click(f, "Open")))
            {
                var v = Show(new UseDBAccess.UForm.formView7());
                // The first load lists the folder's assemblies, with a row for
                // OfficeWorker.MenuToOffice.SetGlobalParam, and the grid shows every row of
                // DTable.
                Assert.Contains(v.DTable.Rows.Cast<DataRow>(), r => r["ファイル名"].Equals("OfficeWorker.dll") && r["完全限定名"].Equals("OfficeWorker.MenuToOffice") && r["Method"].Equals("SetGlobalParam"));
                Assert.Equal(v.DTable.Rows.Count, v.dataGridView1.Rows.Count);
                // Clicking toolStripButtonO2 reloads from the chosen file, after which
                // SysKobo.dll's SetDataGridView is listed.
                v.toolStrip1.Items["toolStripButtonO2"].PerformClick();
                Assert.Contains(v.DTable.Rows.Cast<DataRow>(), r => r["ファイル名"].Equals("SysKobo.dll") && r["Method"].Equals("SetDataGridView"));
            }
        }

        [Fact]
        public void Report_PatientReportsComeFromPSqlAndThePersonalMenuFiles()
        {
            // A folder named after tmp, inside the personal INI folder, gets a menu file that adds
            // report 901 "追加帳票" to group PATIENT. It is deleted in finally because it lies outside
            // tmp.
            string dir = Path.Combine(Tool.GetPersonalPath(), "INI", Path.GetFileName(tmp));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "pMenuTest.ini"), "[pMenuItem]\nKeys=extra\n[extra]\nSID=901\nTITLE=追加帳票\nRUNSQL=ZZZZ\nGROUPS=PATIENT\n");
            try
            {
                var r = Report("0002", "PATIENT");
                // The PATIENT list holds "患者票(患者)" followed by the menu file's entry.
                Assert.Equal(new[] { "患者票(患者)", "追加帳票" }, ProgramFixture.Field<ListBox>(r, "listBox1").Items.Cast<DataRowView>().Select(d => d["TITLE"].ToString()));
                // Only "患者票(患者)" is selected and printed for patient 0002, giving exactly one
                // document; the file's entry, with its ZZZZ query, is never run.
                Select(r, "患者票(患者)");
                ProgramFixture.Field<ToolStripButton>(r, "toolStripButton2").PerformClick();
                using (WordprocessingDocument doc = WordprocessingDocument.Open(Printed("*.docx").Single(), false))
                    Assert.Contains("佐藤 花子", doc.MainDocumentPart.Document.Body.InnerText);
                r.Close();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
}
}
