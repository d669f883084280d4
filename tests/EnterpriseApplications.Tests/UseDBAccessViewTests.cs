using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SecondaryUse;
using SysKobo.DBService;
using SysKobo.Forms;
using UseDBAccess;
using UseDBAccess.USuccession;
using Xunit;

namespace EnterpriseApplications.Tests
{
    /// <summary>
    /// UseDBAccess's grid views, their menus, reports and lists (issue 4), created the way
    /// MainTabApp creates them, with the main window as owner.
    /// </summary>
    [Collection("UI")]
    public class UseDBAccessViewTests : IDisposable
    {
        readonly MainForm main;

        public UseDBAccessViewTests()
        {
            ProgramFixture.Init();
            main = new MainForm();
            main.Show();
        }

        public void Dispose()
        {
            main.Close();
            main.Dispose();
        }

        /// <summary>A Succession03 as MainTabApp.Office2Txt makes it; message boxes answer yes.</summary>
        class View03 : Succession03
        {
            public string Info;
            public override DialogResult MessageYesNo(string msg) { return DialogResult.Yes; }
            public override DialogResult MessageInfo(string msg) { Info = msg; return DialogResult.OK; }
        }

        static DataTable Patients()
        {
            using (websqlcmd ws = dbsvex.SetDataServer(null, "orcl_okitlhr", ""))
                return ws.fill(new[] { "select 患者番号, 氏名, 生年月日 from T_SAMPLE order by 患者番号" }).Tables[0];
        }

        View03 Open03(DataTable t, string importName)
        {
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

        static ToolStripItem Item(ToolStrip menu, string text)
        {
            foreach (ToolStripItem i in menu.Items)
            {
                if (i.Text == text) return i;
                var m = i as ToolStripMenuItem;
                if (m != null)
                    foreach (ToolStripItem s in m.DropDownItems)
                        if (s.Text == text) return s;
            }
            return null;
        }

        static void Opening(ContextMenuStrip cms)
        {
            cms.Show(new System.Drawing.Point(0, 0));
            cms.Close();
        }

        [Fact]
        public void Succession03_ShowsTheTableWithSwapPmenuAndImportItems()
        {
            Sta.nInport = 1;
            var v = Open03(Patients(), "T_IMPORT@patients.csv");
            Assert.Equal(3, v.dataGridView1.Rows.Count);
            Assert.Equal("3 件", v.toolStripStatusLabel1.Text);
            ContextMenuStrip cms = v.dataGridView1.ContextMenuStrip;
            Opening(cms);
            Assert.NotNull(Item(cms, "行と列の入れ替え"));
            Assert.True(Item(cms, "インポート").Available);
            Assert.True(Item(cms, "帳票").Available);
            Assert.True(Item(cms, "患者票(Word)").Available);
            Assert.True(Item(cms, "外部プログラム").Available);
        }
    }
}
