using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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

        public static string[] StubsCalls()
        {
            for (int i = 0; i < 50 && !File.Exists(StubsLog); i++) System.Threading.Thread.Sleep(100);
            return File.Exists(StubsLog) ? File.ReadAllLines(StubsLog) : new string[0];
        }

        public static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                T t = c as T;
                if (t != null && match(t)) return t;
                T found = Find(c, match);
                if (found != null) return found;
            }
            return null;
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(target, args);
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
        }
    }
}
