using System.Data;
using System.IO;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Stdlib;
using UseDBAccess;
using Xunit;

namespace EnterpriseApplications.Tests
{
    [Collection("UI")]
    public class ProgramRulesTests
    {
        public ProgramRulesTests()
        {
            ProgramFixture.Init();
        }

        [Fact]
        public void ActionMethod_PrefersTheExactOptionThenTheRowWithoutOption()
        {
            DataSet saved = Sta.ActionSet;
            var t = new DataTable();
            foreach (string c in new[] { "method", "options", "title", "imageno", "class", "dllpath", "akbn", "idx" })
                t.Columns.Add(c);
            t.Rows.Add("M", "A", "exact", "1", "", "", "0", "1");
            t.Rows.Add("M", null, "fallback", "2", "", "", "0", "2");
            Sta.ActionSet = new DataSet();
            Sta.ActionSet.Tables.Add(t);
            try
            {
                Assert.Equal("exact", Sta.ActionMethod("M", "A")[0]);
                Assert.Equal("fallback", Sta.ActionMethod("M", "B")[0]);
                string[] none = Sta.ActionMethod("N", "A");
                Assert.Null(none[0]);
                Assert.Equal("権限がありません", none[9]);
            }
            finally
            {
                Sta.ActionSet = saved;
            }
        }

        [Fact]
        public void MainFormTabAdd_WithoutDuplicationSelectsTheOpenTab()
        {
            var tabs = new TabControl();
            Sta.MainFormTabAdd(new TabPage("A"), tabs, false);
            Sta.MainFormTabAdd(new TabPage("B"), tabs, false);
            Sta.MainFormTabAdd(new TabPage("A"), tabs, false);
            Assert.Equal(2, tabs.TabCount);
            Assert.Equal("A", tabs.SelectedTab.Text);
            Sta.MainFormTabAdd(new TabPage("A"), tabs, true);
            Assert.Equal(3, tabs.TabCount);
        }

        [Fact]
        public void IniLists_ReadAndWriteSeveralKeysAtOnce()
        {
            string file = Path.Combine(ProgramFixture.AppPath, "list.ini");
            File.Delete(file);
            UseDBAccess.INI.IniFileHandler.WriteIniString("S", "Uid;Pwd", "admin;secret", file);
            Assert.Equal("admin;secret;", UseDBAccess.INI.IniFileHandler.GetIniString("s", "uid;PWD;Timeout", file));
            // Key and value counts that differ write nothing.
            UseDBAccess.INI.IniFileHandler.WriteIniString("S", "Uid;Pwd", "x", file);
            Assert.Equal("admin", new IniFileHandler(file).GetIniString("S", "Uid", ""));
        }

        [Fact]
        public void NamedDataSources_ComeFromTheIni()
        {
            using (websqlcmd ws = dbsvex.SetDataServer(null, dbsv.orcl_okitlhr, ""))
            {
                DataSet ds = ws.fill(new[] { "select * from DBB_PARAM where PKEY = 'lmenu_cnt'", "select * from no_such_table" });
                Assert.True(dbsvex.IsServiceError(ws));
                Assert.Equal(20, Sta.dbb_param(ds.Tables[0]));
            }
            Assert.Equal(0, dbsvex.SetDBParam(null, "no_such_source").DBtype);

            IniFileHandler ini = new IniFileHandler(Path.Combine(ProgramFixture.AppPath, "sources.ini"));
            ini.WriteIniString("DataSource1", "DBtype", "5");
            ini.WriteIniString("DataSource1", "Database", Path.Combine(ProgramFixture.AppPath, "SecondaryUse.db"));
            using (websqlcmd ws = dbsv.GetIniDataSet(null, ini, 1))
            {
                Assert.Equal(-1, Sta.dbb_param(ws.fill(new[] { "select * from DBB_PARAM where PKEY = 'none'" }).Tables[0]));
                Assert.False(ws.ws_errorFlg);
            }
        }
    }
}
