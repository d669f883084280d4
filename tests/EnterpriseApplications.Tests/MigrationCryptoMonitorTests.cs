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
        readonly string ini = Tool.GetIniFile();
        readonly string iniCopy;

        public MigrationCryptoMonitorTests()
        {
            Directory.CreateDirectory(dir);
            iniCopy = File.Exists(ini) ? File.ReadAllText(ini) : null;
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            if (iniCopy == null) File.Delete(ini); else File.WriteAllText(ini, iniCopy);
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
    }
}
