/*
 * Drives the SQL monitor form by setting its private fields and calling its handlers through the
 * fixture's Field and Call helpers, not by clicking its UI. Each test makes a fresh temp directory
 * the current directory, so the dated .LST file the tests read resolves there, and Dispose removes
 * that directory. The first test holds a statement open on another connection so that a poll with
 * a zero-second threshold catches it. The second test toggles btnLog to show that message rows
 * reach the log file only when btnLog is checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SysKobo.Forms;
using SysKobo.Stdlib;
using Xunit;
using static EnterpriseApplications.Tests.ProgramFixture;

namespace EnterpriseApplications.Tests
{
    /// <summary>The SQL monitor on the shipped data and settings: its server is the Oracle stand-in on the local PostgreSQL.</summary>
    [Collection("UI")]
    public class SqlMonitorTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's directory, and the .LST file written into it,
        /// apart from those of earlier runs.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mcm" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved because the constructor changes the process-wide current directory, and Dispose
        /// must restore it before deleting dir.
        /// </summary>
        readonly string cwd = Environment.CurrentDirectory;

        public SqlMonitorTests()
        {
            ProgramFixture.Init();
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }

        /// <summary>Opens the SQL monitor as BBSQL_Load does, in a tab of a shown main window.</summary>
        static BBSQL_CHK_for.NET2.frmMain OpenMonitor()
        {
            // The monitor is hosted as a child control with TopLevel false, in a tab of a shown
            // formBase; formOwner is set as well, since the finally blocks dispose everything
            // through f.formOwner.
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
            // The path is relative, so it resolves in the temp current directory. The yyy
            // specifier prints the year with at least three digits, so a four-digit year gives the
            // same name as yyyy.
            get { return DateTime.Now.ToString("yyyMMdd") + ".LST"; }
        }

        /// <summary>Lists the shipped DBB_DBMS's server, opens it, and polls the v$ views of the local PostgreSQL for a statement that runs long.</summary>
        [Fact]
        public void SqlMonitor_ListsConnectionsAndLogsLongRunningSql()
        {
            var f = OpenMonitor();
            try
            {
                var combo = Field<ToolStripComboBox>(f, "cmbConnection");
                Assert.Equal(new[] { "[ODP] enterprise" }, combo.Items.Cast<object>().Select(o => o.ToString()).ToArray());
                Assert.Equal(0, combo.SelectedIndex);

                // A separate PostgreSQL connection, not the monitor's, runs pg_sleep(3) on its own
                // thread. The 1.5 s wait makes sure the statement is still running when the
                // monitor polls.
                var pg = new SysKobo.DBService.websqlcmd(this, new SysKobo.DBService.DBparam(SysKobo.DBService.DBparam.DBT.PostgreSQL, "localhost", "enterprise", "enterprise", "enterprise", ""), null);
                var sleeper = new System.Threading.Thread(() => pg.fill1("select pg_sleep(3)"));
                sleeper.Start();
                System.Threading.Thread.Sleep(1500);

                // A threshold of "0" seconds lets any running statement count as long; by this
                // point the sleeper has run for about 1.5 s.
                Field<ToolStripTextBox>(f, "txtSeconds").Text = "0";
                Call(f, "btnStart_Click", f, EventArgs.Empty);
                Call(f, "btnStop_Click", f, EventArgs.Empty);
                // Join before reading the rows, so the three-second statement has ended before the
                // form is closed.
                sleeper.Join();

                var rows = Field<ListView>(f, "listView1").Items.Cast<ListViewItem>().ToList();
                // Row 0 is the connection message. The caught statement is found by its SQL text
                // in sub-item 6, and sub-item 4 must read at least 1, which fits the roughly 1.5 s
                // elapsed.
                Assert.Contains("Connection Success", rows[0].SubItems[5].Text);
                ListViewItem sql = rows.Single(r => r.SubItems[6].Text == "select pg_sleep(3)");
                Assert.True(Tool.atoi(sql.SubItems[4].Text) >= 1);
                Assert.Contains("select pg_sleep(3)", File.ReadAllText(LstFile));
            }
            finally
            {
                // The FormClosed handler is called by hand because the monitor is never closed as
                // a window; disposing its owner then takes the host controls with it.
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
                // With btnLog unchecked, a connect adds one list row but creates no .LST file.
                Field<ToolStripButton>(f, "btnLog").Checked = false;
                Call(f, "btnConnect_Click", f, EventArgs.Empty);
                Assert.Single(Field<ListView>(f, "listView1").Items);
                Assert.False(File.Exists(LstFile));

                Field<ToolStripButton>(f, "btnLog").Checked = true;
                Call(f, "btnConnect_Click", f, EventArgs.Empty);
                Assert.Equal(2, Field<ListView>(f, "listView1").Items.Count);
                // With btnLog checked, the second connect adds a second row, and the file holds
                // exactly that one message line, starting with ◆.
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
