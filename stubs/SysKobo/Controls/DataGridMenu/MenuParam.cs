// Stand-in for the SysKobo framework: the parameters of one menu call (launcher button or grid menu).
using System.Windows.Forms;
using SysKobo.Forms;

namespace SysKobo.Controls.DataGridMenu
{
    public partial class MenuParam
    {
        public formBase fOwner;
        public TabControl tabCon;
        public DataGridView dgv;
        public string strTitle = string.Empty;
        public string strParam = string.Empty;
        public string strOptions = string.Empty;
        public ToolStripStatusLabel toolLabe;
        public int MenuLevel;
        /// <summary>Runs the entry point without the permission check.</summary>
        public bool bForced;
        public bool bHideOwner;
        public int nImageNo;
        public int nDBNo;

        public MenuParam() { }

        public MenuParam(formBase fOwner, TabControl tabCon, DataGridView dgv, string strTitle, string strParam, string strOptions, ToolStripStatusLabel toolLabe, int menuLevel = 0, bool bForced = false)
        {
            this.fOwner = fOwner;
            this.tabCon = tabCon;
            this.dgv = dgv;
            this.strTitle = strTitle;
            this.strParam = strParam;
            this.strOptions = strOptions;
            this.toolLabe = toolLabe;
            MenuLevel = menuLevel;
            this.bForced = bForced;
        }

        public DialogResult ShowDialog(Form dlg)
        {
            return dlg.ShowDialog(fOwner);
        }

        /// <summary>Puts a form without border into a new tab page titled strTitle (or the form's text).</summary>
        public TabPage CreateTabPage(Form f)
        {
            var tp = new TabPage(string.IsNullOrEmpty(strTitle) ? f.Text : strTitle) { ImageIndex = nImageNo };
            f.TopLevel = false;
            f.FormBorderStyle = FormBorderStyle.None;
            f.Dock = DockStyle.Fill;
            tp.Controls.Add(f);
            f.Show();
            return tp;
        }
    }
}
