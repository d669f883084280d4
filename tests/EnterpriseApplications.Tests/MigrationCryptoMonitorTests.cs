using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CryptographyConversion;
using DataMigration;
using Mono.Data.Sqlite;
using SysKobo;
using SysKobo.Forms;
using SysKobo.Stdlib;
using Xunit;

namespace EnterpriseApplications.Tests
{
    [CollectionDefinition("MigrationCryptoMonitor", DisableParallelization = true)]
    public class MigrationCryptoMonitorCollection { }

    /// <summary>DataMigration.DMForm4, the 暗号変換 form over CryptographyConversion.DES, and the SQL monitor.</summary>
    [Collection("MigrationCryptoMonitor")]
    public class MigrationCryptoMonitorTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "mcm" + Guid.NewGuid().ToString("N"));
        readonly string cwd = Environment.CurrentDirectory;
        readonly string ini;
        readonly string iniCopy;

        public MigrationCryptoMonitorTests()
        {
            ProgramFixture.Init();
            ini = Tool.GetIniFile();
            Directory.CreateDirectory(dir);
            iniCopy = File.Exists(ini) ? File.ReadAllText(ini) : null;
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            if (iniCopy == null) File.Delete(ini); else File.WriteAllText(ini, iniCopy);
            SqliteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
        }

        static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static void SetIni(string section, params string[] kv)
        {
            for (int i = 0; i < kv.Length; i += 2)
                Win32Api.WritePrivateProfileString(section, kv[i], kv[i + 1], Tool.GetIniFile());
        }

        string NewSqlite(string name, string script)
        {
            string file = Path.Combine(dir, name);
            using (var c = new SqliteConnection("Data Source=" + file))
            {
                c.Open();
                using (var cmd = new SqliteCommand(script, c)) cmd.ExecuteNonQuery();
            }
            return file;
        }

        static DataTable Query(string file, string sql)
        {
            var dt = new DataTable();
            using (var da = new SqliteDataAdapter(sql, "Data Source=" + file)) da.Fill(dt);
            return dt;
        }

        /// <summary>Shows DMForm4 as its caller would and waits for the copy to finish.</summary>
        static DMForm4 RunMigration(string table, string sql)
        {
            var f = new DMForm4 { strTblName = table, strSQLCmd = sql, bODBC = false };
            f.Show();
            for (int i = 0; i < 200 && !f.Text.EndsWith("（抽出終了）"); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            f.Close();
            return f;
        }

        [Fact]
        public void DMForm4_CopiesQueryRowsIntoTable()
        {
            string db = NewSqlite("mig.db",
                "create table src(id integer, name text, img blob);" +
                "insert into src values (1, 'O''Neil', x'0102'), (2, 'b', x'03');" +
                "create table dst(id integer, name text, img blob);");
            SetIni("orcl_okitlhr", "DBtype", "5", "Database", db);

            DMForm4 f = RunMigration("DST", "select id, name, img from src order by id");

            Assert.EndsWith("（抽出終了）", f.Text);
            DataTable dt = Query(db, "select id, name, img from dst order by id");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("O'Neil", dt.Rows[0]["name"]);
            Assert.Equal(new byte[] { 1, 2 }, (byte[])dt.Rows[0]["img"]);
            Assert.Equal(2L, dt.Rows[1]["id"]);
        }

        [Fact]
        public void DMForm4_FailedInsertStopsCopyAndKeepsMessage()
        {
            string db = NewSqlite("mig2.db", "create table src(id integer); insert into src values (1), (2);");
            SetIni("orcl_okitlhr", "DBtype", "5", "Database", db);

            DMForm4 f = RunMigration("nosuch", "select id from src");

            Assert.Contains("nosuch", f.strErrorMsg);
            Assert.EndsWith("（抽出終了）", f.Text);
            Assert.Equal(string.Empty, Get<Label>(f, "label2").Text);
        }

        /// <summary>Drives the 暗号変換 form's own buttons: key created and exported to sql.xml, re-imported, text encoded and decoded.</summary>
        [Fact]
        public void Cryptography_KeyExportImportAndRoundTrip()
        {
            Directory.CreateDirectory(Path.Combine(Tool.GetAppPath(), "Contents"));
            string keyFile = Path.Combine(Tool.GetAppPath(), "Contents", "sql.xml");
            File.Delete(keyFile);
            using (var f = new Cryptography.frmMain())
            {
                f.Show();
                Call(f, "btnCreate_Click", f, EventArgs.Empty);
                Assert.True(File.Exists(keyFile));
                Assert.StartsWith("Version:", Get<Label>(f, "lblVer").Text);
                byte[] key = DESSetting._DesKey;

                Get<TextBox>(f, "txtDecode").Text = "パスワード abc";
                Call(f, "btnEncode_Click", f, EventArgs.Empty);
                string hex = Get<TextBox>(f, "txtEncode").Text;
                Assert.Matches("^[0-9a-f]{32,}$", hex);

                DESSetting._DesKey = null;
                DESSetting._DesIV = null;
                Call(f, "btnImport_Click", f, EventArgs.Empty);
                Assert.Equal(key, DESSetting._DesKey);
                Get<TextBox>(f, "txtDecode").Text = string.Empty;
                Call(f, "btnDecode_Click", f, EventArgs.Empty);
                Assert.Equal("パスワード abc", Get<TextBox>(f, "txtDecode").Text);
            }
        }

        [Fact]
        public void Cryptography_WithoutKeyEncodesToEmpty()
        {
            DESSetting._DesKey = null;
            using (var f = new Cryptography.frmMain())
            {
                f.Show();
                Assert.Equal("キーがありません", Get<Label>(f, "lblVer").Text);
                Get<TextBox>(f, "txtDecode").Text = "abc";
                Call(f, "btnEncode_Click", f, EventArgs.Empty);
                Assert.Equal(string.Empty, Get<TextBox>(f, "txtEncode").Text);
            }
        }

        /// <summary>Opens the SQL monitor as BBSQL_Load does, in a tab of a shown main window.</summary>
        static BBSQL_CHK_for.NET2.frmMain OpenMonitor()
        {
            var owner = new formBase();
            var tabCon = new TabControl();
            owner.Controls.Add(tabCon);
            owner.Show();
            var f = new BBSQL_CHK_for.NET2.frmMain();
            f.Owner = owner;
            f.formOwner = owner;
            f.Dock = DockStyle.Fill;
            f.FormBorderStyle = FormBorderStyle.None;
            f.TopLevel = false;
            f.Show();
            var t = new TabPage();
            t.Controls.Add(f);
            tabCon.TabPages.Add(t);
            return f;
        }

        static string LstFile
        {
            get { return DateTime.Now.ToString("yyyMMdd") + ".LST"; }
        }

        /// <summary>Lists the shipped DBB_DBMS's server, opens it, and polls the v$ views of the local PostgreSQL for a statement that runs long.</summary>
        [Fact]
        public void SqlMonitor_ListsConnectionsAndLogsLongRunningSql()
        {
            var f = OpenMonitor();
            try
            {
                var combo = Get<ToolStripComboBox>(f, "cmbConnection");
                Assert.Equal(new[] { "[ODP] enterprise" }, combo.Items.Cast<object>().Select(o => o.ToString()).ToArray());
                Assert.Equal(0, combo.SelectedIndex);

                var pg = new SysKobo.DBService.websqlcmd(this, new SysKobo.DBService.DBparam(SysKobo.DBService.DBparam.DBT.PostgreSQL, "localhost", "enterprise", "enterprise", "enterprise", ""), null);
                var sleeper = new System.Threading.Thread(() => pg.fill1("select pg_sleep(3)"));
                sleeper.Start();
                System.Threading.Thread.Sleep(1500);

                Get<ToolStripTextBox>(f, "txtSeconds").Text = "0";
                Call(f, "btnStart_Click", f, EventArgs.Empty);
                Call(f, "btnStop_Click", f, EventArgs.Empty);
                sleeper.Join();

                var rows = Get<ListView>(f, "listView1").Items.Cast<ListViewItem>().ToList();
                Assert.Contains("Connection Success", rows[0].SubItems[5].Text);
                ListViewItem sql = rows.Single(r => r.SubItems[6].Text == "select pg_sleep(3)");
                Assert.True(Tool.atoi(sql.SubItems[4].Text) >= 1);
                Assert.Contains("select pg_sleep(3)", File.ReadAllText(LstFile));
            }
            finally
            {
                Call(f, "frmMain_FormClosed", f, null);
                f.formOwner.Dispose();
            }
        }

        [Fact]
        public void SqlMonitor_MessageRowsMarkedInLogUnlessScreenOnly()
        {
            var f = OpenMonitor();
            try
            {
                Get<ToolStripButton>(f, "btnLog").Checked = false;
                Call(f, "btnConnect_Click", f, EventArgs.Empty);
                Assert.Single(Get<ListView>(f, "listView1").Items);
                Assert.False(File.Exists(LstFile));

                Get<ToolStripButton>(f, "btnLog").Checked = true;
                Call(f, "btnConnect_Click", f, EventArgs.Empty);
                Assert.Equal(2, Get<ListView>(f, "listView1").Items.Count);
                Assert.Equal("◆  [ODP] enterprise  Connection Success Oracle Data Provider for .NET", File.ReadAllLines(LstFile).Single());
            }
            finally
            {
                Call(f, "frmMain_FormClosed", f, null);
                f.formOwner.Dispose();
            }
        }
    }
}
