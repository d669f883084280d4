using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using SysKobo.DBService;
using SysKobo.Stdlib;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// Lays out the program as the start command does: a fresh copy of the program's INI file
    /// and the SQLite data file made from the shipped SQL scripts, in the test's folder.
    /// </summary>
    public static class ProgramFixture
    {
        static bool ready;

        public static string AppPath { get { return Tool.GetAppPath(); } }

        public static void Init()
        {
            if (ready) return;
            Tool.AppName = "SecondaryUseTest";
            File.Copy(Path.Combine(AppPath, "SecondaryUse.ini"), Tool.GetIniFile(), true);
            string db = Path.Combine(AppPath, "SecondaryUse.db");
            if (File.Exists(db)) File.Delete(db);
            using (websqlcmd ws = dbsvex.SetDataServer(null, "orcl_okitlhr", ""))
            {
                foreach (string sql in Directory.GetFiles(Path.Combine(AppPath, "data"), "*.sql").OrderBy(f => f, StringComparer.Ordinal))
                {
                    ws.ExecuteNonQuery(new[] { File.ReadAllText(sql).Replace("@@HOST@@", System.Net.Dns.GetHostName()) });
                    Assert.False(ws.ws_errorFlg, sql + ": " + ws.ws_errorMsg);
                }
            }
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppPath, "../../../../stubs/bin")) + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("STUBS_BIN_LOG", StubsLog);
            ready = true;
        }

        /// <summary>What the stand-in Windows commands were asked to do.</summary>
        public static string StubsLog { get { return Path.Combine(AppPath, "stubs-bin.log"); } }

        /// <summary>Waits until a stand-in Windows command has logged the line ("name arguments") into $STUBS_BIN_LOG.</summary>
        public static void AssertLogged(string line)
        {
            string log = Environment.GetEnvironmentVariable("STUBS_BIN_LOG");
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains(line)); i++)
                System.Threading.Thread.Sleep(50);
            Assert.Contains(line, File.Exists(log) ? File.ReadAllText(log) : string.Empty);
        }

        /// <summary>The control and all the controls inside it.</summary>
        public static IEnumerable<Control> Walk(Control c)
        {
            yield return c;
            foreach (Control k in c.Controls) foreach (Control d in Walk(k)) yield return d;
        }

        public static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            return Walk(root).OfType<T>().FirstOrDefault(match);
        }

        /// <summary>Clicks the button, or the tool strip or menu item, whose text starts with this text.</summary>
        public static void Click(Control f, string text)
        {
            var all = new List<object>();
            foreach (Control c in Walk(f))
            {
                all.Add(c);
                var ts = c as ToolStrip;
                if (ts != null) all.AddRange(ts.Items.Cast<ToolStripItem>().SelectMany(Items));
            }
            object o = all.First(x => (x as Button)?.Text.Replace("&", "") == text || (x as ToolStripItem)?.Text.StartsWith(text) == true);
            if (o is Button) ((Button)o).PerformClick(); else ((ToolStripItem)o).PerformClick();
        }

        /// <summary>The item of the menu or tool strip, or of its drop-downs, with this text.</summary>
        public static ToolStripItem Item(ToolStrip menu, string text)
        {
            return menu.Items.Cast<ToolStripItem>().SelectMany(Items).FirstOrDefault(i => i.Text == text);
        }

        /// <summary>Opens and closes the menu, so that its Opening handler sets which items show.</summary>
        public static void Opening(ContextMenuStrip cms)
        {
            cms.Show(new System.Drawing.Point(0, 0));
            cms.Close();
        }

        static IEnumerable<ToolStripItem> Items(ToolStripItem i)
        {
            var m = i as ToolStripDropDownItem;
            return new[] { i }.Concat(m == null ? new ToolStripItem[0] : m.DropDownItems.Cast<ToolStripItem>().SelectMany(Items));
        }

        /// <summary>Chooses the file in a file dialog.</summary>
        public static Action<Form> FileDialog(string path)
        {
            return f =>
            {
                // mono's dialog starts in the desktop when its last folder is gone, and its Open fails there when the desktop folder is missing.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
                Walk(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
                Walk(f).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
        }

        /// <summary>Calls a method of the object, public or not (event handlers take the arguments given).</summary>
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>A field of the object or of its base classes, public or not.</summary>
        public static T Field<T>(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null) return (T)fi.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>Runs the SQL on the SQLite file, with the values as @p0, @p1, …, and returns what it selects.</summary>
        public static DataTable Sql(string file, string sql, params object[] values)
        {
            var dt = new DataTable();
            using (var da = new SqliteDataAdapter(sql, "Data Source=" + file))
            {
                for (int i = 0; i < values.Length; i++) da.SelectCommand.Parameters.AddWithValue("@p" + i, values[i]);
                da.Fill(dt);
            }
            return dt;
        }
    }

    /// <summary>
    /// Runs steps on the modal dialogs that a call opens, in order: each waits until a dialog
    /// of its kind is on top. Whatever is still open after 20 seconds is closed. The text of
    /// every message box is kept.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        readonly Queue<Func<Form, bool>> steps = new Queue<Func<Form, bool>>();
        readonly Timer timer = new Timer { Interval = 50 };
        readonly DateTime start = DateTime.Now;
        readonly HashSet<Form> seen = new HashSet<Form>();
        public readonly List<string> Messages = new List<string>();

        public Dialogs()
        {
            timer.Tick += Tick;
            timer.Start();
        }

        public Dialogs On<T>(Action<T> act) where T : Form
        {
            steps.Enqueue(f =>
            {
                var t = f as T;
                if (t == null || (typeof(T) == typeof(Form) && f.GetType().Name == "MessageBoxForm")) return false;
                t.BeginInvoke(act, t);
                return true;
            });
            return this;
        }

        /// <summary>Answers the next message box with the button of that text ("Yes", "No", "OK"), or closes it.</summary>
        public Dialogs Message(string answer = null)
        {
            steps.Enqueue(f =>
            {
                if (f.GetType().Name != "MessageBoxForm") return false;
                Button b = ProgramFixture.Walk(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == answer);
                f.BeginInvoke(b != null ? new Action(b.PerformClick) : new Action(f.Close));
                return true;
            });
            return this;
        }

        void Tick(object sender, EventArgs e)
        {
            Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToArray();
            Form top = open.LastOrDefault(f => f.GetType().Name == "MessageBoxForm") ?? open.LastOrDefault();
            if (top == null) return;
            if (seen.Add(top) && top.GetType().Name == "MessageBoxForm")
                Messages.Add(ProgramFixture.Field<string>(top, "msgbox_text"));
            if (steps.Count > 0 && steps.Peek()(top)) steps.Dequeue();
            else if ((DateTime.Now - start).TotalSeconds > 20) top.BeginInvoke(new Action(top.Close));
        }

        public int Left { get { return steps.Count; } }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
