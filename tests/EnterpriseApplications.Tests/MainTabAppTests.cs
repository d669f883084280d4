/*
 * Calls UseDBAccess.MainTabApp's entry points by reflection, as the launcher does, against a
 * database file built for each test from the project's SQL scripts. The constructor backs up the
 * ini, points three data-source sections at that file, puts stubs/bin on PATH and sets the stub
 * log, loads the action table into Sta and shows an owner form with a tab control. Launch then
 * invokes an entry point inside a Dialogs scope and adds any returned tab. Each test queues
 * handlers with Dialogs().On<T>() that drive the forms, then checks the database, files, ini, stub
 * log or errinfo. Dispose puts the environment, static fields and ini back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using SysKobo;
using SysKobo.Controls.DataGridMenu;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;
using UseDBAccess;
using Xunit;
using static EnterpriseApplications.Tests.ProgramFixture;
using X = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// DisableParallelization keeps this collection from running beside any other, because these
    /// tests change PATH, environment variables, static Sta fields and the shared ini.
    /// </summary>
    [CollectionDefinition("MainTabApp", DisableParallelization = true)]
    public class MainTabAppCollection { }

    /// <summary>
    /// UseDBAccess.MainTabApp's entry points, called as the launcher calls them: by reflection,
    /// with the launcher's MenuParam, on the program's data made from the shipped SQL scripts.
    /// </summary>
    [Collection("MainTabApp")]
    public class MainTabAppTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form (32 hex digits) gives each test instance its own temporary folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mta" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is the program's real ini; its text is kept in iniCopy and written back in Dispose.
        /// </summary>
        readonly string ini = Tool.GetIniFile();
        readonly string iniCopy;
        readonly string db;
        readonly string log;
        /// <summary>
        /// The original PATH and STUBS_BIN_LOG are kept to be restored in Dispose.
        /// </summary>
        readonly string[] env = { Environment.GetEnvironmentVariable("PATH"), Environment.GetEnvironmentVariable("STUBS_BIN_LOG") };
        readonly formBase owner = new formBase();
        readonly TabControl tabCon = new TabControl();

        public MainTabAppTests()
        {
            Directory.CreateDirectory(dir);
            // Null records that no ini existed, so Dispose deletes the one these tests create.
            iniCopy = File.Exists(ini) ? File.ReadAllText(ini) : null;
            // The root is found by walking up from the test binaries' folder to the folder holding
            // the solution file.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "EnterpriseApplications.sln"))) root = Path.GetDirectoryName(root);
            db = Path.Combine(dir, "program.db");
            // Scripts run in file-name order. @@HOST@@ becomes this machine's name, so host-keyed
            // rows such as printers match this workstation.
            foreach (string sql in Directory.GetFiles(Path.Combine(root, "002_SecondaryUseUControl", "data"), "*.sql").OrderBy(f => f))
                Sql(db, File.ReadAllText(sql).Replace("@@HOST@@", System.Net.Dns.GetHostName()));
            // Points each of the three data sources at the test database file with DBtype 5.
            foreach (string key in new[] { "orcl_okitlhr", "errorlog", "orcl_rentanex" })
            {
                Win32Api.WritePrivateProfileString(key, "DBtype", "5", ini);
                Win32Api.WritePrivateProfileString(key, "Database", db, ini);
            }
            log = Path.Combine(dir, "stubs.log");
            // As the start command does: stubs/bin on PATH.
            string bin = Path.Combine(root, "stubs", "bin");
            string path = Environment.GetEnvironmentVariable("PATH");
            // The StartsWith check keeps stubs/bin from being put on PATH twice, so started
            // programs resolve to the stubs.
            if (!path.StartsWith(bin)) Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
            Environment.SetEnvironmentVariable("STUBS_BIN_LOG", log);
            // Only dbb_action rows with umuflg = 1 are loaded; tests that add a row reload this
            // set the same way.
            Sta.ActionSet = new DataSet { Tables = { Sql(db, "select * from dbb_action where umuflg = 1") } };
            owner.form_Init(ini, false);
            owner.Controls.Add(tabCon);
            owner.Show();
            // Clearing errinfo means message checks see only what this test produced.
            errinfo.Clear();
        }

        public void Dispose()
        {
            owner.Close();
            Environment.SetEnvironmentVariable("PATH", env[0]);
            Environment.SetEnvironmentVariable("STUBS_BIN_LOG", env[1]);
            Sta.ActionSet = null;
            Sta.g_CMD = null;
            if (iniCopy == null) File.Delete(ini); else File.WriteAllText(ini, iniCopy);
            // A file still open under the folder makes Delete throw IOException, which is ignored
            // so that cleanup does not fail the test.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>Calls the entry point as UserControl05.MethodInvoke does, and adds a returned tab as it does.</summary>
        object Launch(string method, string title = "", string param = "", string options = "", DataGridView dgv = null)
        {
            // The type is resolved by name from the assembly that holds Sta.
            Type type = typeof(Sta).Assembly.GetType("UseDBAccess.MainTabApp");
            // A new MainTabApp is made for each call, so launches share no state through the
            // instance.
            object app = type.GetConstructor(Type.EmptyTypes).Invoke(new object[0]);
            var mp = new MenuParam(owner, tabCon, dgv, title, param, options, null, 0, false);
            object r;
            // A dialog that no test step answers is closed after 20 seconds instead of hanging the run.
            using (new Dialogs())
                r = type.GetMethod(method).Invoke(app, new object[] { mp });
            // A non-null result is taken as a TabPage and added as the launcher adds it; a null
            // result adds nothing.
            if (r != null) Sta.MainFormTabAdd((TabPage)r, tabCon, false);
            return r;
        }

        static T Form<T>(TabPage tp) where T : Form
        {
            // Single fails the test unless the tab holds exactly one form of that type.
            return tp.Controls.OfType<T>().Single();
        }

        [Fact]
        public void DBEdit2_EditsTableInOrderAndSaves()
        {
            Sql(db, "insert into DBB_DOCUMENT (SID, TITLE, FILEPATH) values (2, '手順書', 'a.txt')");
            var seen = new List<string>();
            // With SID desc order, the inserted SID 2 is row 0 and the shipped row is at index 1.
            // Appending SID 3 and deleting index 1 leaves two rows, which both the reloaded grid
            // and the query below show.
            using (var d = new Dialogs().On<UseDBAccess.UForm.FormDBEdit>(f =>
            {
                var dt = (DataTable)f.dataGridView1.DataSource;
                seen.Add(f.Text);
                seen.Add(dt.Rows[0]["SID"].ToString());
                dt.Rows[0]["TITLE"] = "手順書 改";
                dt.Rows.Add(3, "新規", "b.txt", "");
                dt.Rows[1].Delete();
                Click(f, "保存");
                seen.Add(((DataTable)f.dataGridView1.DataSource).Rows.Count.ToString());
                f.Close();
            }))
            {
                // After the leading '^', the options give the data source, the table, the form
                // title and the sort order, as the expectations show.
                Launch("DBEdit2", "テーブル編集", "", "^orcl_okitlhr^DBB_DOCUMENT^文書の登録^SID desc");
                // A Left of 0 shows that the queued handler was used.
                Assert.Equal(0, d.Left);
            }
            Assert.Equal(new[] { "文書の登録", "2", "2" }, seen);
            DataTable rows = Sql(db, "select SID, TITLE from DBB_DOCUMENT order by SID");
            Assert.Equal(new[] { "2:手順書 改", "3:新規" }, rows.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]));
        }

        [Fact]
        public void DBEdit_TakesItsArgumentsFromTheCommandLine()
        {
            // Both rows belong to this host; with "PNAME desc", PRN-B comes first.
            Sql(db, "insert into T_PRINTERINFO (TERMNAME, PNAME) values (@p0, 'PRN-B'), (@p0, 'PRN-A')", System.Net.Dns.GetHostName());
            string first = null;
            // g_CMD stands for the command line: program, data source, table, title and sort
            // order.
            Sta.g_CMD = new[] { "SecondaryUse.exe", "orcl_okitlhr", "T_PRINTERINFO", "プリンタ情報", "PNAME desc" };
            using (var d = new Dialogs().On<UseDBAccess.UForm.FormDBEdit>(f =>
            {
                first = f.Text + " " + f.dataGridView1.Rows[0].Cells["PNAME"].Value;
                f.Close();
            }))
            {
                Launch("DBEdit");
                Assert.Equal("プリンタ情報 PRN-B", first);
                // Too few arguments (here and in DBEdit2's options): nothing opens.
                Sta.g_CMD = new[] { "SecondaryUse.exe", "orcl_okitlhr" };
                Launch("DBEdit");
                Launch("DBEdit2", "", "", "^orcl_okitlhr^DBB_DOCUMENT");
            }
            // No FormDBEdit is left open, so neither short call opened one.
            Assert.Empty(Application.OpenForms.OfType<UseDBAccess.UForm.FormDBEdit>());
        }

        [Fact]
        public void FormDBEdit_ShowsTheDataSourceError()
        {
            // Message() answers the error box, and the form is then closed; errinfo keeps the
            // error naming the table.
            using (var d = new Dialogs().Message().On<UseDBAccess.UForm.FormDBEdit>(f => f.Close()))
                Launch("DBEdit2", "", "", "^orcl_okitlhr^NO_SUCH_TABLE^x^");
            Assert.Contains("NO_SUCH_TABLE", errinfo.strMsg);
        }

        /// <summary>Reached from a grid's menu 「行と列の入れ替え」, which hands its grid to the entry point.</summary>
        [Fact]
        public void Swap_Rows_and_Columns_TransposesSelectedRows()
        {
            var dt = new DataTable();
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("NAME");
            dt.Rows.Add(1, "a");
            dt.Rows.Add(2, "b");
            dt.Rows.Add(3, "c");
            var view = new UseDBAccess.USuccession.Succession03();
            view.form_Init(ini, false);
            view.SetOwner(owner, tabCon);
            view.DTable = dt;
            view.Show();
            DataGridView dgv = view.dataGridView1;
            // The grid's Tag becomes the prefix of the transposed form's title.
            dgv.Tag = "一覧";
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Searching all children finds the menu item even when it sits in a sub-menu.
            ToolStripItem swap = dgv.ContextMenuStrip.Items.Find("SwapRowsAndColumns", true).Single();

            dgv.ClearSelection();
            // With no row selected, the click only shows a message and opens nothing.
            using (var d = new Dialogs().Message())
                swap.PerformClick();
            Assert.Equal("行を選択してください。", errinfo.strMsg);

            // Rows 0 and 2 hold IDs 1 and 3, so the result has one data column for each.
            dgv.Rows[0].Selected = true;
            dgv.Rows[2].Selected = true;
            swap.PerformClick();
            var sg = Application.OpenForms.OfType<UseDBAccess.USuccession.Succession03>().Single(f => f != view);
            DataTable t = sg.DTable;
            Assert.StartsWith("一覧 - ", sg.Text);
            // Both forms are closed before the checks, and t keeps the transposed table.
            sg.Close();
            view.Close();
            Assert.Equal(new[] { "NO", "項目名", "データ1", "データ2" }, t.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Each source column becomes a row named in 項目名.
            Assert.Equal(new[] { "ID", "NAME" }, t.Rows.Cast<DataRow>().Select(r => r["項目名"].ToString()));
            // The values are sorted before comparing, so the order of the selected rows does not
            // matter.
            Assert.Equal(new[] { "1", "3" }, new[] { t.Rows[0]["データ1"], t.Rows[0]["データ2"] }.Select(v => v.ToString()).OrderBy(x => x));
        }

        [Fact]
        public void WordPad_Load_EditsAndSavesAText()
        {
            string file = Path.Combine(dir, "memo.txt");
            using (var d = new Dialogs().On<UseDBAccess.WordPad.WordForm1>(f =>
            {
                f.textBox1.Text = "一行目\r\n二行目";
                f.strFileName = file;
                Click(f, "上書き保存");
                // 上書き保存 writes to strFileName, which is set to the temporary file just before.
                Click(f, "閉じる");
            }))
                Launch("WordPad_Load", "ワードパッド");
            Assert.Equal("一行目\r\n二行目", File.ReadAllText(file));
            // Launching WordPad_Load leaves Public.ps_patientno set to DUMMY.
            Assert.Equal("DUMMY", Public.ps_patientno);
        }

        [Fact]
        public void Oracle2SQLite_CopiesCheckedTablesIntoANewFile()
        {
            string file = Path.Combine(dir, "copy.sqlite");
            using (var d = new Dialogs().On<UseDBAccess.UForm.FormOra2Lite>(f =>
            {
                // Clicked before anything is chosen, this 作成 only shows the message checked below.
                Click(f, "作成");
                f.comboBox1.SelectedItem = "orcl_okitlhr";
                f.checkedListBox1.SetItemChecked(f.checkedListBox1.Items.IndexOf("DBB_LAUNCHER"), true);
                f.checkedListBox1.SetItemChecked(f.checkedListBox1.Items.IndexOf("DBB_DOCUMENT"), true);
                f.textBox1.Text = file;
                Click(f, "作成");
                Click(f, "閉じる");
            }).Message())
                Launch("Oracle2SQLite");
            // The first 作成, with nothing chosen, only shows the message.
            Assert.Equal("データソース、テーブルと作成するファイルを指定してください。", errinfo.strMsg);
            // The copied DBB_LAUNCHER has as many rows as the source.
            Assert.Equal(Sql(db, "select * from DBB_LAUNCHER").Rows.Count, Sql(file, "select * from DBB_LAUNCHER").Rows.Count);
            Assert.Equal("設定ファイル", Sql(file, "select TITLE from DBB_DOCUMENT").Rows[0][0]);
        }

        [Fact]
        public void Get_Assembly_OpensOnceAndNeedsPermission()
        {
            // The tab asks for a folder at once: the one last chosen, here holding UseDBAccess.dll.
            string asm = Path.Combine(dir, "asm");
            Directory.CreateDirectory(asm);
            // A copy of UseDBAccess.dll in the folder gives the list its methods, including
            // Get_Assembly itself.
            File.Copy(typeof(Sta).Assembly.Location, Path.Combine(asm, "UseDBAccess.dll"));
            // The folder dialog starts from formView7's saved SelectedPath, and the queued handler
            // answers it with OK.
            Win32Api.WritePrivateProfileString("formView7", "SelectedPath", asm, ini);
            TabPage tp;
            using (var d = new Dialogs().On<Form>(f => Click(f, "OK")))
                tp = (TabPage)Launch("Get_Assembly", "アセンブリ一覧");
            Assert.Equal("アセンブリ一覧", tp.Text);
            Assert.Equal(7, tp.ImageIndex);
            Assert.Contains(Form<UseDBAccess.UForm.formView7>(tp).DTable.Rows.Cast<DataRow>(), r => (string)r["Method"] == "Get_Assembly");
            // The selection is cleared so that the next check shows the second launch reselecting
            // the tab.
            tabCon.SelectedIndex = -1;

            // A second start selects the open tab and opens no other.
            Assert.Null(Launch("Get_Assembly", "アセンブリ一覧"));
            // The second launch returned null, reselected the existing tab and added none.
            Assert.Same(tp, tabCon.SelectedTab);
            Assert.Single(tabCon.TabPages);

            // Without an action set, the entry point refuses with the permission message and
            // returns null.
            Sta.ActionSet = null;
            using (var d = new Dialogs().Message())
                Assert.Null(Launch("Get_Assembly"));
            Assert.Equal("権限がありません", errinfo.strMsg);
        }

        [Fact]
        public void HRINI_Load_EditsTheSectionOfItsOptionsAndKeepsTheBranch()
        {
            // The branch is set before the launches to show that the settings form leaves it
            // unchanged.
            Public.ps_mainbranch = "本院";
            Win32Api.WritePrivateProfileString("SecondaryUse", "PortalName", "旧", ini);
            var seen = new List<object>();
            using (var d = new Dialogs().On<UseDBAccess.INI.IniSetForm>(f =>
            {
                seen.Add(f.Text);
                seen.Add(f.comboBox1.Text);
                // The restart button is visible when the launch passes "restart".
                seen.Add(Walk(f).OfType<Button>().Single(b => b.Text == "保存して再起動").Visible);
                DataTable dt = (DataTable)f.dataGridView1.DataSource;
                // Changes PortalName in the grid; the ini is checked after both forms close.
                dt.Rows.Cast<DataRow>().Single(r => (string)r["キー"] == "PortalName")["値"] = "新";
                Click(f, "保存");
            }).On<UseDBAccess.INI.IniSetForm>(f =>
            {
                // The second launch passes no parameter, and the restart button is hidden.
                seen.Add(Walk(f).OfType<Button>().Single(b => b.Text == "保存して再起動").Visible);
                Click(f, "キャンセル");
            }))
            {
                // With RESTART, 保存 answers OK: the program goes on.
                Launch("HRINI_Load", "設定", "restart", "SecondaryUse");
                // The first launch edits the SecondaryUse section named in its options; this
                // launch has none and is cancelled.
                Launch("HRINI_Load", "", "", "");
                Assert.Equal(0, d.Left);
            }
            Assert.Equal(new object[] { "設定", "SecondaryUse", true, false }, seen);
            Assert.Equal("新", new IniFileHandler(ini).GetIniString("SecondaryUse", "PortalName", ""));
            Assert.Equal("本院", Public.ps_mainbranch);
        }

        [Fact]
        public void Office2Txt_FindsTextOfExcelAndWordFilesIntoATab()
        {
            string docs = Path.Combine(dir, "docs");
            Directory.CreateDirectory(docs);
            using (var x = SpreadsheetDocument.Create(Path.Combine(docs, "a.xlsx"), SpreadsheetDocumentType.Workbook))
            {
                var wb = x.AddWorkbookPart();
                wb.Workbook = new X.Workbook(new X.Sheets());
                var ws = wb.AddNewPart<WorksheetPart>();
                // A1 has a phonetic run whose text must not appear in the result; B1 lacks the
                // search word.
                ws.Worksheet = new X.Worksheet(new X.SheetData(new X.Row(
                    new X.Cell { CellReference = "A1", DataType = X.CellValues.InlineString, InlineString = new X.InlineString(new X.Text("会議室の予約"), new X.PhoneticRun(new X.Text("カイギシツ")) { BaseTextStartIndex = 0, EndingBaseIndex = 3 }) },
                    new X.Cell { CellReference = "B1", DataType = X.CellValues.InlineString, InlineString = new X.InlineString(new X.Text("その他")) })));
                wb.Workbook.Sheets.Append(new X.Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "予定" });
            }
            using (var w = WordprocessingDocument.Create(Path.Combine(docs, "b.docx"), WordprocessingDocumentType.Document))
            {
                // Only the second paragraph matches, so its place is reported as 2.
                w.AddMainDocumentPart().Document = new W.Document(new W.Body(
                    new W.Paragraph(new W.Run(new W.Text("前文"))), new W.Paragraph(new W.Run(new W.Text("第二会議室")))));
            }
            // Cancelling the search form makes the entry point return null, and no tab is added.
            using (var d = new Dialogs().On<UseDBAccess.UForm.Office2Txt>(f => Click(f, "キャンセル")))
                Assert.Null(Launch("Office2Txt", "OFFICE_TXT@Office文書検索"));

            // The first handler names a missing folder, which shows a message, and the form is
            // then answered a second time with the real folder.
            using (var d = new Dialogs().On<UseDBAccess.UForm.Office2Txt>(f =>
            {
                f.textBox1.Text = Path.Combine(dir, "none");
                Click(f, "実行");
            }).Message().On<UseDBAccess.UForm.Office2Txt>(f =>
            {
                f.textBox1.Text = docs;
                f.textBox2.Text = "会議室";
                Click(f, "実行");
            }))
            {
                var tp = (TabPage)Launch("Office2Txt", "OFFICE_TXT@Office文書検索");
                // The search word is added to the tab title in parentheses.
                Assert.Equal("OFFICE_TXT@Office文書検索 (会議室)", tp.Text);
                DataTable t = Form<UseDBAccess.USuccession.Succession03>(tp).DTable;
                // Excel hits are placed as sheet!cell and Word hits as the paragraph number.
                Assert.Equal(new[] { "予定!A1:会議室の予約", "2:第二会議室" }, t.Rows.Cast<DataRow>().Select(r => r["PLACE"] + ":" + r["TEXT"]));
                Assert.Equal("フォルダが見つかりません。", errinfo.strMsg);

                // The tab's インポート goes into the table before the '@': no delete, then import.
                using (var m = new Dialogs().Message("No").Message("Yes").Message())
                    Call(Form<UseDBAccess.USuccession.Succession03>(tp), "インポートToolStripMenuItem_Click", tp, EventArgs.Empty);
            }
            // Exactly the two found rows are present, so no delete ran and OFFICE_TXT started
            // empty.
            Assert.Equal(new[] { "第二会議室", "会議室の予約" }, Sql(db, "select TEXT from OFFICE_TXT order by TEXT desc").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        [Fact]
        public void Report_Load_ListsTheReportsAndPrintsEachSelectedOneThroughItsTemplate()
        {
            // The reports' queries run on DBB_DBMS's data source 1; printing goes to the PrintFolder.
            Sql(db, "update DBB_DBMS set DB_NAME = @p0 where DB_NO = '1'", db);
            string print = Path.Combine(dir, "print");
            Win32Api.WritePrivateProfileString("AppSettings", "PrintFolder", print, ini);
            Directory.CreateDirectory(Path.Combine(Tool.GetPersonalPath(), "INI"));
            var titles = new List<string>();
            using (var d = new Dialogs().On<UseDBAccess.UForm.fReport>(f =>
            {
                var lb = Walk(f).OfType<ListBox>().Single();
                titles.AddRange(lb.Items.Cast<DataRowView>().Select(r => r["TITLE"].ToString()));
                // The private menu item switches the list to multiple selection before two reports
                // are picked by title.
                Field<ToolStripMenuItem>(f, "複数選択ToolStripMenuItem").PerformClick();
                lb.ClearSelected();
                lb.SetSelected(titles.IndexOf("患者一覧(Excel)"), true);
                lb.SetSelected(titles.IndexOf("患者票(全員)"), true);
                Click(f, "印刷後閉じる");
            }))
            {
                // The parameter "False" is passed as the launcher would pass it.
                Launch("Report_Load", "帳票印刷", "False", "");
                Assert.Equal(0, d.Left);
            }
            Assert.Equal(new[] { "患者票(Word)", "患者一覧(Excel)", "患者票(全員)", "患者検索(Word)" }, titles);
            Assert.Equal(string.Empty, errinfo.strMsg);
            // The two selected reports yield three .docx files and one .xlsx, counted across
            // subfolders of the print folder.
            Assert.Equal(3, Directory.GetFiles(print, "*.docx", SearchOption.AllDirectories).Length);
            Assert.Single(Directory.GetFiles(print, "*.xlsx", SearchOption.AllDirectories));
            // SelReport keeps the selected titles, each preceded by a comma.
            Assert.Equal(",患者一覧(Excel),患者票(全員)", new IniFileHandler(ini).GetIniString("fReport", "SelReport", ""));
            // The newest access-log row names the last report printed.
            Assert.Equal("REPORT 患者票(全員)", Sql(db, "select caption from DBB_ACCESSLOG order by rowid desc").Rows[0][0]);
        }

        [Fact]
        public void BBSQL_Load_OpensTheSqlMonitorTabOnce()
        {
            var tp = (TabPage)Launch("BBSQL_Load", "SQLモニタ");
            Assert.Equal("SQLモニタ", tp.Text);
            // The monitor form is given the launcher's owner form.
            Assert.Same(owner, Form<BBSQL_CHK_for.NET2.frmMain>(tp).formOwner);
            // A second launch finds the open tab and returns null.
            Assert.Null(Launch("BBSQL_Load", "SQLモニタ"));
        }

        [Fact]
        public void PictureResize_ShrinksIntoTheCompressionFolder()
        {
            string png = Path.Combine(dir, "photo.png");
            // A 400×300 picture scaled to width 100 keeps its 4:3 shape: 300 × 100 / 400 = 75.
            using (var bmp = new Bitmap(400, 300)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            using (var d = new Dialogs().On<UseDBAccess.UForm.PictureResize>(f =>
            {
                f.listBox1.Items.Add(png);
                f.numericUpDownWidth.Value = 100;
                Click(f, "圧縮");
                Click(f, "閉じる");
            }))
                Launch("PictureResize", "画像の圧縮");
            // The output goes to a folder beside the source file and is saved as .jpg; the stub
            // log shows that folder opened in explorer.
            string folder = Path.Combine(dir, "SecondaryUseで圧縮");
            using (var img = Image.FromFile(Path.Combine(folder, "photo.jpg")))
                Assert.Equal(new Size(100, 75), img.Size);
            AssertLogged("explorer.exe " + folder);
        }

        /// <summary>開く: a file with an image extension that is no picture shows its message and keeps the picture shown.</summary>
        [Fact]
        public void Image_LAUNCHER_OpensPicturesAndKeepsTheLastOneOnABadFile()
        {
            string[] files = { Path.Combine(dir, "1.png"), Path.Combine(dir, "bad.png"), Path.Combine(dir, "2.png") };
            using (var bmp = new Bitmap(20, 10)) bmp.Save(files[0]);
            File.WriteAllText(files[1], "no picture");
            using (var bmp = new Bitmap(10, 10)) bmp.Save(files[2]);
            var tp = (TabPage)Launch("Image_LAUNCHER", "画像ビューア");
            var v = Form<UseDBAccess.UForm.ViewPictureBox>(tp);
            Assert.Equal("画像ビューア", tp.Text);
            foreach (string file in files)
            {
                // FileDialog(file) answers the open dialog with this file.
                var d = new Dialogs().On(FileDialog(file));
                // Only bad.png adds a handler for the error message.
                using (file == files[1] ? d.Message() : d)
                    Click(v, "開く");
                Assert.Equal(0, d.Left);
                // 1.png gives width 20; bad.png keeps the 20-wide picture and files[0] as the file
                // name; 2.png gives 10.
                Assert.Equal(file == files[2] ? 10 : 20, v.pictureBox1.Image.Width);
                Assert.Equal(file == files[1] ? files[0] : file, v.strFileName);
            }

            // The loader has no duplicate check: a second start makes a tab, which the launcher's
            // MainFormTabAdd keeps out (button tabdup 0).
            Assert.NotNull(Launch("Image_LAUNCHER", "画像ビューア"));
            // The second tab was not added, so one tab remains.
            Assert.Single(tabCon.TabPages);
        }

        /// <summary>ActionMethod: the row of the exact option wins; any other option takes the row without option.</summary>
        [Fact]
        public void ActionMethod_PrefersTheExactOptionThenTheRowWithoutOption()
        {
            // Adds an action row for option A with its own title.
            Sql(db, "insert into dbb_action (idx, method, options, title, imageno) values (900, 'Image_LAUNCHER', 'A', '画像A', 3)");
            // The action set is reloaded, as in the constructor, so the new row is seen.
            Sta.ActionSet = new DataSet { Tables = { Sql(db, "select * from dbb_action where umuflg = 1") } };
            Assert.Equal("画像A", ((TabPage)Launch("Image_LAUNCHER", "", "", "A")).Text);
            // Option B has no exact row, so the row without an option gives the default title.
            Assert.Equal("画像ビューア", ((TabPage)Launch("Image_LAUNCHER", "", "", "B")).Text);
        }

        [Fact]
        public void Set_DefPrint_ListsThisWorkstationsPrintersAndSetsTheDefault()
        {
            // A printer of another terminal is added and must not be listed.
            Sql(db, "insert into T_PRINTERINFO (TERMNAME, PNAME) values ('other', 'PRN 2')");
            string[] rows = null;
            using (var d = new Dialogs().On<UseDBAccess.UForm.formView6>(f =>
            {
                rows = f.dataGridView1.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells["プリンタ名称"].Value.ToString()).ToArray();
                Click(f, "通常使うプリンタに設定");
            }))
            {
                Launch("Set_DefPrint", "通常使うプリンタ");
                Assert.Equal(0, d.Left);
            }
            // Only this host's printers from the scripts appear, in this order, excluding the
            // grid's new row.
            Assert.Equal(new[] { "Label", "PDF" }, rows);
            // The default is set through printui with /y and the printer name.
            AssertLogged("Rundll32.exe printui.dll,PrintUIEntry /y /n Label");
        }

        [Fact]
        public void doc_Load_ListsDocumentsAndOpensThem()
        {
            using (var d = new Dialogs().Message())
                Assert.Null(Launch("doc_Load", "文書一覧", "", ""));
            // Without options, the entry point shows this message and returns null.
            Assert.Equal("オプションパラメータが未入力です。", errinfo.strMsg);

            string file = Path.Combine(dir, "規程.txt");
            File.WriteAllText(file, "x");
            Sql(db, "insert into DBB_DOCUMENT (SID, TITLE, FILEPATH) values (5, '就業規程', @p0)", file);
            // The options name the data source that holds DBB_DOCUMENT.
            var tp = (TabPage)Launch("doc_Load", "文書一覧", "", "orcl_okitlhr");
            var u = Form<UseDBAccess.UControl.UserControl11>(tp);
            Assert.Equal("文書一覧", tp.Text);
            u.toolStripTextBox1.Text = "規程";
            Click(u, "検索");
            // Searching for 規程 leaves one row, the inserted document.
            Assert.Single(u.dataGridView1.Rows.Cast<DataGridViewRow>());
            u.dataGridView1.CurrentCell = u.dataGridView1.Rows[0].Cells[0];
            Click(u, "開く");
            // 開く starts explorer with the document's path.
            AssertLogged("explorer.exe " + file);

            // With the tab open, the duplicate check comes before the option check: no message.
            errinfo.Clear();
            Assert.Null(Launch("doc_Load", "文書一覧", "", ""));
            // The open tab is found first, so the missing-option message is not shown.
            Assert.Equal(string.Empty, errinfo.strMsg);
        }

        [Fact]
        public void MessageSend_SendsTheEnteredTextThroughMsg()
        {
            using (var d = new Dialogs().On<Form>(f =>
            {
                Walk(f).OfType<TextBox>().Single().Text = "会議です";
                Click(f, "OK");
            }))
                Launch("MessageSend", "メッセージ送信", "総務", "localhost");
            // The parameter 総務 and the entered text form the message, sent to the server given in
            // the options.
            AssertLogged("msg.exe * /server:localhost /v 総務 ： 会議です");
        }
    }
}
