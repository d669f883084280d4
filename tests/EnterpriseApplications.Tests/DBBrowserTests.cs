/*
 * xUnit tests that drive the DBBrowser screens in-process through WinForms. Each test gets its own
 * temporary folder, points HOME at it and opens an owner formBase with an INI file there. Screens
 * are opened by calling public methods of DBBrowser.MainTabApp through reflection, or by clicking
 * launcher buttons. The modal forms and message boxes a step opens are answered by a Dialogs
 * chain, which also collects the texts shown. Results are checked by querying the SQLite files in
 * the folder, or a PostgreSQL server on localhost, which the PostgreSQL and Oracle cases need.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DBBrowser.UForm;
using SysKobo.Controls.DataGridMenu;
using SysKobo.DBService;
using SysKobo.Forms;
using Xunit;
using static EnterpriseApplications.Tests.ProgramFixture;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, and these tests share the process-wide
    /// HOME variable, the clipboard and Application.OpenForms, so they must not overlap.
    /// </summary>
    [Collection("UI")]
    public class DBBrowserTests : IDisposable
    {
        /// <summary>
        /// Pg() and the PostgreSQL connections of the tests both point here, with database, user
        /// and password all "enterprise".
        /// </summary>
        const string PgServer = "localhost";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a folder of its own;
        /// Dispose deletes it with everything in it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dbb" + Guid.NewGuid().ToString("N"));
        readonly formBase owner = new formBase();
        readonly TabControl tabs = new TabControl();
        readonly MenuParam mp;
        /// <summary>
        /// Read before the constructor changes HOME, so that Dispose can put it back.
        /// </summary>
        readonly string home = Environment.GetEnvironmentVariable("HOME");

        public DBBrowserTests()
        {
            Directory.CreateDirectory(dir);
            // On Unix, Environment.SpecialFolder.Personal resolves to HOME, so the errinfo warning
            // log and the files the program keeps in the personal folder land in the temporary
            // folder (the launcher test checks dbbrowser.db there).
            Environment.SetEnvironmentVariable("HOME", dir);
            // errinfo.strMsg is static and outlives the test that set it, so it is emptied before
            // each test.
            SysKobo.Stdlib.errinfo.Clear();
            owner.form_Init(Path.Combine(dir, "test.ini"), false);
            owner.Controls.Add(tabs);
            owner.Show();
            // The argument object that every MainTabApp method used here receives; its owner and
            // tab control are the ones built above.
            mp = new MenuParam(owner, tabs, null, "DBBrowser", string.Empty, string.Empty, new ToolStripStatusLabel());
        }

        /// <summary>
        /// The owner form goes first, then HOME is restored, then the folder is deleted recursively
        /// with the INI, databases, CSV files and log in it.
        /// </summary>
        public void Dispose()
        {
            owner.Dispose();
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.Delete(dir, true);
        }

        static object Invoke(string method, MenuParam mp)
        {
            // The true argument makes GetType throw if the type is not in FormConnect's assembly.
            // The method is called on a new instance made with its parameterless constructor.
            Type t = typeof(FormConnect).Assembly.GetType("DBBrowser.MainTabApp", true);
            // Gives back whatever the method returns, here a TabPage, a DataSet or null on cancel
            // or empty input.
            return t.GetMethod(method).Invoke(Activator.CreateInstance(t), new object[] { mp });
        }

        /// <summary>
        /// Runs the message loop until the condition holds, at most 200 rounds with 10 ms sleeps,
        /// so about two seconds. A timeout is not reported here, so the asserts that follow report
        /// it.
        /// </summary>
        static void Pump(Func<bool> until)
        {
            for (int i = 0; i < 200 && !until(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        string SQLiteFile(params string[] sql)
        {
            // The name is always data.db, so a second call in the same test runs its statements on
            // the same file.
            string file = Path.Combine(dir, "data.db");
            // The statements are joined with ';' and run as a single batch.
            Sql(file, string.Join(";", sql));
            return file;
        }

        static websqlcmd Pg(DBparam.DBT type = DBparam.DBT.PostgreSQL)
        {
            // The Oracle case of the import theory also comes here, so it goes to the same server
            // with only the DBT type changed.
            return new websqlcmd(null, new DBparam(type, PgServer, "enterprise", "enterprise", "enterprise", ""), null);
        }

        /// <summary>
        /// Fills FormConnect as a user would and presses OK through its handler. File-based DBMS
        /// such as SQLite and File leave user, password and server empty.
        /// </summary>
        static Action<FormConnect> Connect(string dbms, string database, string user = "", string pass = "", string server = "")
        {
            return c =>
            {
                c.cmbDbms.SelectedItem = dbms;
                c.txtDatabase.Text = database;
                c.txtUser.Text = user;
                c.txtPass.Text = pass;
                c.txtServer.Text = server;
                c.btnOK_Click(null, EventArgs.Empty);
            };
        }

        FormDockPanel OpenBrowser(Dialogs driver)
        {
            var tp = Show((TabPage)Invoke("DBBrowser", mp));
            var browser = tp.Controls.OfType<FormDockPanel>().Single();
            // The wait also ends once a message has been captured, as in the wrong-password test,
            // where the tree never fills.
            Pump(() => Field<TreeView>(browser, "treeView1").Nodes.Count > 0 || driver.Messages.Count > 0);
            return browser;
        }

        /// <summary>Puts the tab into the main window's tab control, as the launcher does.</summary>
        TabPage Show(TabPage tp)
        {
            Assert.NotNull(tp);
            tabs.TabPages.Add(tp);
            tabs.SelectedTab = tp;
            // Lets the newly added page create and lay out its controls before the caller looks
            // into them.
            Application.DoEvents();
            return tp;
        }

        /// <summary>Opens the control's menu as a right click does (mono sets the source control on a right click only).</summary>
        static ContextMenuStrip Open(Control c)
        {
            ContextMenuStrip menu = c.ContextMenuStrip;
            // The method is found through reflection because it is not public. The ?. skips the
            // call on a runtime that has no such method, and then only Show below runs.
            typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(menu, new object[] { c });
            menu.Show(c, System.Drawing.Point.Empty);
            return menu;
        }

        static TreeNode Table(FormDockPanel browser, string name)
        {
            TreeView tv = Field<TreeView>(browser, "treeView1");
            // The table names are the children of the tree's first root node. First throws when no
            // table has that name.
            TreeNode node = tv.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == name);
            // The browser reacts to this selection; the following asserts expect it to have filled
            // the column grids and the editor.
            tv.SelectedNode = node;
            return node;
        }

        static int Count(websqlcmd ws, string table)
        {
            // The name goes through the command's TableNameModify, so the same helper serves
            // "DBB_UP", "DBB_IMP" and "dbb_imp" on each DBMS.
            DataSet ds = ws.fill1("select count(*) from " + ws.TableNameModify(table));
            // A failed query fails the test with the DBMS message, not with an index error on the
            // empty DataSet.
            Assert.False(ws.ws_errorFlg, ws.ws_errorMsg);
            return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        }

        string Csv(string name, string text)
        {
            // The texts given use \r\n line ends and a header line unless the test says otherwise.
            string file = Path.Combine(dir, name);
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        /// <summary>The launcher's buttons open the test form as a tab and as a dialog, and the browser on an SQLite file, whose connection is kept.</summary>
        [Fact]
        public void LauncherButtons_OpenTheTestFormAndTheBrowser_WhichKeepsTheConnection()
        {
            string file = SQLiteFile("create table items (id integer)");
            ProgramFixture.Init();
            using (var main = new SecondaryUse.MainForm())
            {
                main.Show();
                // The launcher is found by its type name, inside the main form's controls.
                var launcher = Find<formBase>(main, f => f.GetType().Name == "UserControl05");
                Func<string, Button> button = t => Find<Button>(launcher, b => b.Text == t);
                Button bt = button("コントロールテスト(タブ)");
                ((TabControl)bt.Parent.Parent).SelectedTab = (TabPage)bt.Parent;
                using (var d = new Dialogs().On<FormCtrlTest>(f => f.Close()))
                {
                    button("コントロールテスト").PerformClick();
                    Assert.Equal(0, d.Left);
                }
                bt.PerformClick();
                // The test form opened as a tab shows a table of at least three rows in its grid.
                Assert.True(((DataTable)Find<FormCtrlTest>(main.tabControl1.SelectedTab, f => true).dataGridView1.DataSource).Rows.Count >= 3);
                // Back to the first page, so that the DBブラウザ button is visible for PerformClick.
                main.tabControl1.SelectedIndex = 0;
                using (var d = new Dialogs().On(Connect("SQLite", file)))
                    button("DBブラウザ").PerformClick();
                var browser = Find<FormDockPanel>(main.tabControl1.SelectedTab, f => true);
                Pump(() => Field<TreeView>(browser, "treeView1").Nodes.Count > 0);
                Assert.Equal("items", Table(browser, "items").Text);
                // The connection chosen in FormConnect is stored in the main form's INI, under key
                // DataBase of section DataBase.
                Assert.Equal(file, main.iniFile.GetIniString("DataBase", "DataBase", ""));
                main.Close();
            }
            // Closing the main form leaves dbbrowser.db in the personal folder, which HOME has put
            // into the test's folder.
            Assert.True(System.IO.File.Exists(Path.Combine(SysKobo.Stdlib.Tool.GetPersonalPath(), "dbbrowser.db")));
        }

        [Fact]
        public void Browser_OpensACsvFileIntoTheGrid_AndAsksForTheSQLiteFile()
        {
            // One connection uses the File DBMS with a CSV file, the other SQLite with no file
            // name.
            string csv = Csv("view.csv", "id,name\r\n1,a\r\n2,b\r\n"), file = SQLiteFile("create table items (id integer)");
            using (var d = new Dialogs().On(Connect("File", csv)))
            {
                FormDockPanel browser = OpenBrowser(d);
                Pump(() => browser.dataGridView1.DataSource != null);
                // The header line is not counted, so two rows.
                Assert.Equal(2, ((DataTable)browser.dataGridView1.DataSource).Rows.Count);
                Assert.Equal(csv, browser.Text);
            }
            // With an empty database name for SQLite, the browser asks for the file;
            // FileDialog(file) answers that dialog.
            using (var d = new Dialogs().On(Connect("SQLite", "")).On(FileDialog(file)))
                Assert.Equal("items", Table(OpenBrowser(d), "items").Text);
        }

        [Fact]
        public void DBBrowser_CancelOpensNothing()
        {
            // Cancel on the first form means MainTabApp.DBBrowser returns null and adds no tab.
            using (new Dialogs().On<Form>(f => f.DialogResult = DialogResult.Cancel))
                Assert.Null(Invoke("DBBrowser", mp));
        }

        [Fact]
        public void DBBrowser_WrongConnectionShowsTheMessage()
        {
            using (var d = new Dialogs().On(Connect("PostgreSQL", "enterprise", "enterprise", "wrong", PgServer)).Message("OK"))
            {
                OpenBrowser(d);
                // The text comes from the server's login error, which names the password; the
                // single OK in the chain closes the box.
                Assert.Contains("password", d.Messages.Single());
            }
        }

        [Fact]
        public void Browser_OnPostgreSQL_ShowsStatusColumnsKeyAndLimitedSelect()
        {
            // Success is taken as a result of zero or more; the table is rebuilt each run with a
            // primary key and three rows.
            using (websqlcmd ws = Pg())
                Assert.True(ws.ExecuteNonQuery(new[] { "drop table if exists dbb_items", "create table dbb_items (id integer primary key, name varchar(20))",
                    "insert into dbb_items values (1, 'a'), (2, 'b'), (3, 'c')" }) >= 0, ws.ws_errorMsg);
            using (var d = new Dialogs().On(Connect("PostgreSQL", "enterprise", "enterprise", "enterprise", PgServer)))
            {
                FormDockPanel browser = OpenBrowser(d);
                Table(browser, "dbb_items");
                // The two rows without the new-row line correspond to the two columns of
                // dbb_items.
                Assert.Equal(2, Field<DataGridView>(browser, "dataGridView3").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                Assert.True(Field<DataGridView>(browser, "dataGridView2").Rows.Count > 2);
                ContextMenuStrip side = Open(Field<DataGridView>(browser, "dataGridView3"));
                Field<DataGridView>(browser, "dataGridView3").SelectAll();
                // With all of dataGridView3 selected, the first item of its menu copies it; the
                // clipboard must hold the column name.
                side.Items[0].PerformClick();
                Assert.Contains("name", Clipboard.GetText());
                // The primary key handler puts the key column, id, in the first cell of the main
                // grid.
                Call(browser, "主キーToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal("id", browser.dataGridView1.Rows[0].Cells[0].Value);
                Call(browser, "件データToolStripMenuItem_Click", null, EventArgs.Empty);
                // The limited select uses PostgreSQL's limit clause.
                Assert.Contains("limit 500", browser.textBox1.Text);
                Open(Field<DataGridView>(browser, "dataGridView2")).Items[1].PerformClick();
                // The second item of dataGridView2's menu copies one column name per line.
                Assert.Equal("id" + Environment.NewLine + "name", Clipboard.GetText());
                Assert.Equal(3, ((DataTable)browser.dataGridView1.DataSource).Rows.Count);
                // No message box came up during any of these steps.
                Assert.Empty(d.Messages);
            }
        }

        [Fact]
        public void Browser_EditorSqlAsksParametersThroughFormViewParam_AndUpdateModeWritesBack()
        {
            string file = SQLiteFile("create table items (id integer primary key, name text, updated text)", "insert into items values (1, 'a', '')", "insert into items values (2, 'b', '')");
            // The chain answers, in order, FormConnect, the parameter form with its only TextBox
            // set to "b", and a Yes message box.
            using (var d = new Dialogs().On(Connect("SQLite", file)).On<Form>(f => { Walk(f).OfType<TextBox>().Single().Text = "b"; Click(f, "OK"); }).Message("Yes"))
            {
                FormDockPanel browser = OpenBrowser(d);
                // The <p>名前</p> mark is what makes the browser ask through the parameter form; the
                // answer "b" is put into the query.
                browser.textBox1.Text = "select id, name from items where name = '<p>名前</p>'";
                Call(browser, "textBox1_KeyDown", null, new KeyEventArgs(Keys.Control | Keys.Enter));
                var dt = (DataTable)browser.dataGridView1.DataSource;
                // Only row 2 matches "b". SQLite integers come back as Int64, hence 2L.
                Assert.Equal(2L, dt.Rows.Cast<DataRow>().Single()["id"]);

                browser.textBox1.Text = "select id, name, updated from items";
                Call(browser, "textBox1_KeyDown", null, new KeyEventArgs(Keys.Control | Keys.Enter));
                Assert.Equal(2, ((DataTable)browser.dataGridView1.DataSource).Rows.Count);
                ((DataTable)browser.dataGridView1.DataSource).Rows[0]["name"] = "x";
                // The edit of row 0 is written back to the database, which the direct query below
                // checks.
                Call(browser, "dB反映ToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal("x", Sql(file, "select name from items where id = 1").Rows[0][0]);
            }
        }

        [Fact]
        public void Browser_EditorMenu_CommandTestTabWidthWrapSaveAndOpen()
        {
            string file = SQLiteFile("create table items (id integer)"), sql = Path.Combine(dir, "q.sql");
            // The two FileDialog answers are for Save and Open, in that order, both on q.sql.
            using (var d = new Dialogs().On(Connect("SQLite", file)).On(FileDialog(sql)).On(FileDialog(sql)))
            {
                FormDockPanel browser = OpenBrowser(d);
                // With the clipboard empty the Paste item is hidden, which the next assert checks.
                Clipboard.Clear();
                browser.textBox1.Text = "abc";
                ContextMenuStrip menu = Open(browser.textBox1);
                Func<string, ToolStripMenuItem> item = t => menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == t);
                Assert.False(item("貼り付け").Available);
                item("すべて選択").PerformClick();
                item("切り取り").PerformClick();
                // Select all then Cut takes the whole text, so the editor is empty and the
                // clipboard holds "abc".
                Assert.Equal(string.Empty, browser.textBox1.Text);
                item("貼り付け").PerformClick();
                Assert.StartsWith("abc", browser.textBox1.Text);
                item("コマンドテスト").PerformClick();
                // The inserted test command uses SQLite's strftime, as the connection is SQLite.
                Assert.Contains("strftime('%Y%m%d','now','localtime')", browser.textBox1.Text);
                // The second entry of the tab-width submenu sets four spaces.
                item("タブ幅").DropDownItems[1].PerformClick();
                Assert.Equal(4, browser.textBox1.TabSpaceLength);
                bool wrap = browser.textBox1.WordWrap;
                item("右端で折り返す").PerformClick();
                Assert.NotEqual(wrap, browser.textBox1.WordWrap);
                item("保存").PerformClick();
                browser.textBox1.Text = string.Empty;
                item("ファイルを開く").PerformClick();
                menu.Close();
                // The reopened file holds the text saved before the editor was emptied, and the
                // editor's title becomes its path.
                Assert.Contains("from dual", browser.textBox1.Text);
                Assert.Equal(sql, browser.Text);
            }
        }

        [Fact]
        public void Browser_ExtractionWindowFiltersTheGrid()
        {
            string file = SQLiteFile("create table items (id integer, name text)", "insert into items values (1, 'apple')", "insert into items values (2, 'pear')");
            using (var d = new Dialogs().On(Connect("SQLite", file)))
            {
                FormDockPanel browser = OpenBrowser(d);
                Table(browser, "items");
                Call(browser, "抽出ToolStripMenuItem_Click", null, EventArgs.Empty);
                // The extraction window is a separate open form, found among
                // Application.OpenForms.
                var sv = Application.OpenForms.OfType<DBBrowser.SView.formSView1>().Single();
                ((DataTable)sv.dataGridView1.DataSource).Rows[1][1] = "ap%";
                Click(sv, "抽出");
                sv.Close();
                // The generated SQL quotes names in square brackets and uses like for the
                // condition.
                Assert.Equal("select * from [items] where [name] like 'ap%'", browser.textBox1.Text);
                Assert.Equal("apple", ((DataTable)browser.dataGridView1.DataSource).Rows.Cast<DataRow>().Single()["name"]);
            }
        }

        [Fact]
        public void Browser_CsvImportThroughFormInport_AndCsvUpdate()
        {
            string file = SQLiteFile("create table items (id integer primary key, name text)");
            string csv = Csv("items.csv", "id,name\r\n1,a\r\n2,b\r\n");
            string upd = Csv("upd.csv", "id,name\r\n2,B\r\n"), nokey = Csv("nokey.csv", "code,name\r\n2,C\r\n");
            // Answers in order: connection, then for each call its file and its OK box; the
            // key-less update adds one more OK.
            using (var d = new Dialogs().On(Connect("SQLite", file)).On(FileDialog(csv)).Message("OK").On(FileDialog(upd)).Message("OK").On(FileDialog(nokey)).Message("OK").Message("OK"))
            {
                FormDockPanel browser = OpenBrowser(d);
                Table(browser, "items");
                Call(browser, "csvToolStripMenuItem_Click", null, EventArgs.Empty);
                Call(browser, "csvToolStripMenuItem3_Click", null, EventArgs.Empty);
                // First message: the result of the CSV import into items.
                Assert.Contains("3 / 3 件処理しました。", d.Messages[0]);
                Call(browser, "csvToolStripMenuItem3_Click", null, EventArgs.Empty);
                // Third message: nokey.csv has no id column, and the message names the missing key
                // 'id'.
                Assert.Contains("'id'", d.Messages[2]);
            }
            // Only row 2 took the update from upd.csv; the key-less file changed nothing.
            Assert.Equal("a,B", string.Join(",", Sql(file, "select name from items order by id").Rows.Cast<DataRow>().Select(r => r[0])));
        }

        [Theory]
        [InlineData(DBparam.DBT.SQLite)]
        [InlineData(DBparam.DBT.PostgreSQL)]
        [InlineData(DBparam.DBT.Oracle)]
        public void Import_CreatesTheTable_ThenDropDeleteAndAppend(DBparam.DBT type)
        {
            string csv = Csv("DBB_IMP.csv", "code,name\r\n1,a\r\n2,b\r\n");
            // The SQLite case uses its own file imp.db; the other two go to the PostgreSQL server.
            websqlcmd ws = type == DBparam.DBT.SQLite ? new websqlcmd(null, new DBparam(5, 3, Path.Combine(dir, "imp.db")), null) : Pg(type);
            // The Oracle case expects the upper-case table name.
            string table = type == DBparam.DBT.Oracle ? "DBB_IMP" : "dbb_imp";
            using (ws)
            {
                // Both spellings are dropped so that every case starts with no table; errors of
                // these drops are not checked.
                ws.ExecuteNonQuery(new[] { "drop table if exists " + ws.TableNameModify("DBB_IMP"), "drop table if exists " + ws.TableNameModify("dbb_imp") });
                var inp = new DBBrowser.InPort.InPort();
                // No table yet: the import creates it, and one OK box follows.
                using (var d = new Dialogs().On(FileDialog(csv)).Message("OK"))
                    Assert.True(inp.InPortData(owner, ws, 1));
                Assert.Equal(2, Count(ws, table));
                // A first Yes leaves two rows, so the old rows are not kept.
                using (var d = new Dialogs().On(FileDialog(csv)).Message("Yes").Message("OK"))
                    Assert.True(inp.InPortData(owner, ws, 1));
                Assert.Equal(2, Count(ws, table));
                // No, then Yes: again two rows, so the second question also takes the rows away
                // before the import.
                using (var d = new Dialogs().On(FileDialog(csv)).Message("No").Message("Yes").Message("OK"))
                    Assert.True(inp.InPortData(owner, ws, 1));
                Assert.Equal(2, Count(ws, table));
                // No, No, Yes: four rows, so the third choice appends.
                using (var d = new Dialogs().On(FileDialog(csv)).Message("No").Message("No").Message("Yes").Message("OK"))
                    Assert.True(inp.InPortData(owner, ws, 1));
                Assert.Equal(4, Count(ws, table));
            }
        }

        /// <summary>An import into a found table keeps its name's case, and stops when the chosen DELETE fails (another table refers to a row).</summary>
        [Fact]
        public void Import_OnPostgreSQL_AppendsToTheUpperCaseTable_AndStopsWhenTheDeleteFails()
        {
            string csv = Csv("DBB_UP.csv", "code,name\r\n1,a\r\n2,b\r\n");
            using (websqlcmd ws = Pg())
            {
                // "DBB_UP" is quoted and so created upper case, with row 9, which dbb_up_ref
                // refers to through its foreign key.
                ws.ExecuteNonQuery(new[] { "drop table if exists dbb_up_ref", "drop table if exists \"DBB_UP\"", "drop table if exists dbb_up",
                    "create table \"DBB_UP\" (code integer primary key, name varchar(9))", "insert into \"DBB_UP\" values (9, 'z')",
                    "create table dbb_up_ref (code integer references \"DBB_UP\")", "insert into dbb_up_ref values (9)" });
                Assert.False(ws.ws_errorFlg, ws.ws_errorMsg);
                var inp = new DBBrowser.InPort.InPort();
                // Appending puts the two CSV rows into "DBB_UP" next to row 9, not into a new
                // lower-case table.
                using (var d = new Dialogs().On(FileDialog(csv)).Message("No").Message("No").Message("Yes").Message("OK"))
                    Assert.True(inp.InPortData(owner, ws, 1));
                Assert.Equal(3, Count(ws, "DBB_UP"));
                // A workbook whose sheet is named DBB_UP is appended to the same table. The last
                // argument is 0 for workbooks, where the CSV calls use 1.
                using (var d = new Dialogs().On(FileDialog(Book("up.xlsx", new[] { "DBB_UP" }, new[] { new[] { "3", "c" } }))).Message("No").Message("No").Message("Yes").Message("OK"))
                    Assert.True(inp.InPortData(owner, ws, 0));
                Assert.Equal(4, Count(ws, "DBB_UP"));
                // Choosing the delete fails on row 9, which dbb_up_ref still refers to; the import
                // returns false and the count stays 4.
                using (var d = new Dialogs().On(FileDialog(csv)).Message("No").Message("Yes").Message("OK"))
                    Assert.False(inp.InPortData(owner, ws, 1));
                Assert.Equal(4, Count(ws, "DBB_UP"));
            }
        }

        [Fact]
        public void ConnectList_KeepsOneEntryPerConnection_UpdatesThePassword_AndDeletes()
        {
            // The database name is unique, so history rows from other runs never match the mine()
            // filter.
            string db1 = "db" + Guid.NewGuid().ToString("N"), file = Path.Combine(dir, "x.db");
            using (var c = new FormConnect())
            {
                c.form_Init(owner.iniFile.iniFileName, false);
                Connect("PostgreSQL", db1, "u", "p1", "h")(c);
                // Same DBMS, database, user and server with a new password: the list keeps one
                // entry and takes p2.
                Connect("PostgreSQL", db1, "u", "p2", "h")(c);
                Connect("SQLite", file)(c);
            }
            using (var c = new FormConnect())
            {
                c.form_Init(owner.iniFile.iniFileName, false);
                c.Show();
                // A new FormConnect starts on the last connection used, the SQLite one.
                Assert.Equal("SQLite", c.cmbDbms.SelectedItem);
                Assert.Equal(file, c.txtDatabase.Text);
                // Read again on each call, because each delete changes the rows.
                Func<DataGridViewRow[]> mine = () => c.gridHistory.Rows.Cast<DataGridViewRow>()
                    .Where(r => r.Cells["database"].Value.ToString() == db1 || r.Cells["database"].Value.ToString() == file).ToArray();
                Assert.Equal(2, mine().Length);
                Assert.Equal("p2", mine().Single(r => r.Cells["database"].Value.ToString() == db1).Cells["pass"].Value);
                for (int i = 0; i < 2; i++)
                {
                    // Each round deletes the first remaining entry of this test, so two rounds
                    // remove both.
                    c.gridHistory.CurrentCell = mine()[0].Cells["dbms"];
                    Call(c, "btnDelete_Click", null, EventArgs.Empty);
                }
                Assert.Empty(mine());
            }
        }

        [Fact]
        public void OpenCsvFile_ShowsAGridTab_CancelAndEmptyFileOpenNothing()
        {
            string csv = Csv("list.csv", "id,name\r\n1,\"a,b\"\r\n2,c\r\n");
            using (new Dialogs().On(FileDialog(csv)))
            {
                var tp = Show((TabPage)Invoke("OpenCsvFile", mp));
                var view = tp.Controls.OfType<formView3>().Single();
                Assert.Equal(csv, tp.Text);
                // The quoted field "a,b" stays one value, comma included.
                Assert.Equal("a,b", view.DTable.Rows[0]["name"]);
            }
            // Closing the file dialog without a file makes OpenCsvFile return null.
            using (new Dialogs().On<Form>(f => f.Close()))
                Assert.Null(Invoke("OpenCsvFile", mp));
            // An empty file opens no tab either.
            using (new Dialogs().On(FileDialog(Csv("empty.csv", ""))))
                Assert.Null(Invoke("OpenCsvFile", mp));
        }

        [Fact]
        public void OpenCsvFileNoHead_TakesTheFirstLineAsData()
        {
            using (new Dialogs().On(FileDialog(Csv("nohead.csv", "1,a\r\n2,b\r\n"))))
            {
                var view = Show((TabPage)Invoke("OpenCsvFileNoHead", mp)).Controls.OfType<formView3>().Single();
                Assert.Equal(2, view.DTable.Rows.Count);
                // The first line is data, and its values come back as strings.
                Assert.Equal("1", view.DTable.Rows[0][0]);
            }
        }

        /// <summary>A workbook with the given sheets; each has the header code,name and the rows given.</summary>
        string Book(string name, string[] names, params string[][][] rows)
        {
            string file = Path.Combine(dir, name);
            using (var doc = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook(new DocumentFormat.OpenXml.Spreadsheet.Sheets());
                // Sheet ids start at 1. Each sheet is tied to its worksheet part through the
                // relationship id.
                for (uint i = 0; i < names.Length; i++)
                {
                    var ws = wb.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
                    var data = new DocumentFormat.OpenXml.Spreadsheet.SheetData();
                    // The header code,name comes first, then the rows given for sheet i.
                    foreach (var row in new[] { new[] { "code", "name" } }.Concat(rows[i]))
                        data.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Row(row.Select(v => new DocumentFormat.OpenXml.Spreadsheet.Cell
                        { DataType = DocumentFormat.OpenXml.Spreadsheet.CellValues.InlineString, InlineString = new DocumentFormat.OpenXml.Spreadsheet.InlineString(new DocumentFormat.OpenXml.Spreadsheet.Text(v)) })));
                    ws.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(data);
                    wb.Workbook.Sheets.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Sheet { Id = wb.GetIdOfPart(ws), SheetId = i + 1, Name = names[i] });
                }
            }
            return file;
        }

        [Fact]
        public void Import_ExcelCreatesTheSheetsTable_AndTheBrowserImportsAndUpdatesFromExcelAndCsv()
        {
            string book = Book("sheet.xlsx", new[] { "Dbb_Xl" }, new[] { new[] { "1", "a" }, new[] { "2", "b" } });
            using (var ws = new websqlcmd(null, new DBparam(5, 3, Path.Combine(dir, "xl.db")), null))
            {
                using (var d = new Dialogs().On(FileDialog(book)).Message("OK"))
                    Assert.True(new DBBrowser.InPort.InPort().InPortData(owner, ws, 0));
                // The table is named after the sheet. SQLite matches table names without regard to
                // case, so "dbb_xl" finds it.
                Assert.Equal(2, Count(ws, "dbb_xl"));
            }

            string file = SQLiteFile("create table items (code text primary key, name text)", "create table others (id integer primary key, name text)");
            string upd = Book("upd.xlsx", new[] { "S" }, new[] { new[] { "1", "A" } });
            string csv = Csv("more.csv", "code,name\r\n3,c\r\n");
            // Answers in order: connection, then a file and an OK box for each of the four imports
            // and updates; the failing update on others has a second OK.
            using (var d = new Dialogs().On(Connect("SQLite", file)).On(FileDialog(book)).Message("OK").On(FileDialog(upd)).Message("OK").On(FileDialog(csv)).Message("OK").On(FileDialog(upd)).Message("OK").Message("OK"))
            {
                FormDockPanel browser = OpenBrowser(d);
                Table(browser, "items");
                Call(browser, "excelToolStripMenuItem_Click", null, EventArgs.Empty);
                // The update from upd.xlsx changes the name of code 1 to A.
                Call(browser, "excelToolStripMenuItem1_Click", null, EventArgs.Empty);
                Call(browser, "dataSetToolStripMenuItem_Click", null, EventArgs.Empty);
                Call(browser, "csvToolStripMenuItem_Click", null, EventArgs.Empty);
                Table(browser, "others");
                Call(browser, "excelToolStripMenuItem1_Click", null, EventArgs.Empty);
                // The fourth message: others has key id, which the workbook's code,name columns
                // lack.
                Assert.Contains("'id'", d.Messages[3]);
            }
            // Row 1 updated from the workbook, row 2 from the first import, row 3 from more.csv.
            Assert.Equal("A,b,c", string.Join(",", Sql(file, "select name from items order by code").Rows.Cast<DataRow>().Select(r => r[0])));
        }

        [Fact]
        public void InportExcel_AsksTheSheet_AndNamesTheTableAfterIt()
        {
            string file = Book("book.xlsx", new[] { "First", "Second" }, new[] { new[] { "1", "First" } }, new[] { new[] { "1", "Second" } });
            // InportExcel takes the workbook's path from strOptions and opens no file dialog.
            mp.strOptions = file;
            SysKobo.Stdlib.errinfo.Clear();
            // The sheet form's only ListBox is set to its second entry, Second, before OK.
            using (var d = new Dialogs().On<Form>(f => { Walk(f).OfType<ListBox>().Single().SelectedIndex = 1; Click(f, "OK"); }))
            {
                var ds = (DataSet)Invoke("InportExcel", mp);
                // If no DataSet came back, the captured messages are shown in the failure.
                Assert.True(ds != null, string.Join("|", d.Messages));
                Assert.Equal("Second", ds.Tables[0].TableName);
                Assert.Equal("Second", ds.Tables[0].Rows[0]["name"]);
            }
        }
    }
}
