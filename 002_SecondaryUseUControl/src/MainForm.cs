/*
 * Hosts the launcher and the tabs it opens. Load copies settings from the INI into the shared Sta
 * fields and reads the active rows of dbb_action. It then places the launcher form inside the
 * first tab. ShowInForm takes the main window of an external process into a new tab, or reports
 * false so the caller can handle it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SecondaryUse.UControl;
using SysKobo;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;
using UseDBAccess;

namespace SecondaryUse
{
    /// <summary>
    /// The main window: the launcher in the first tab, and a tab for each program, page or
    /// plug-in that it starts.
    /// </summary>
    public class MainForm : formBase
    {
        public TabControl tabControl1;
        public ToolStripStatusLabel toolStripStatusLabel1;
        private StatusStrip statusStrip1;
        private TabPage tabPageLauncher;
        internal UserControl05 launcher;

        public MainForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.tabPageLauncher = new TabPage();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.tabControl1.Controls.Add(this.tabPageLauncher);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.ShowToolTips = true;
            this.tabPageLauncher.Name = "tabPageLauncher";
            this.tabPageLauncher.Text = "ランチャー";
            this.statusStrip1.Items.Add(this.toolStripStatusLabel1);
            this.statusStrip1.Name = "statusStrip1";
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.ClientSize = new Size(1000, 720);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "SecondaryUse";
            this.Text = "SecondaryUse";
            this.Load += new EventHandler(this.MainForm_Load);
        }

        /// <summary>
        /// Sets what the launcher and the plug-ins read from the host, then shows the launcher.
        /// Settings come from the program's INI file, section [SecondaryUse].
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Runs before any setting is read, with the program's INI file.
            form_Init(Tool.GetIniFile(), true);
            // When a key is absent, the defaults give seven ^-separated menu names and image
            // indexes 0 to 6.
            Sta.LManu = iniFile.GetIniString(strAppName, "LManu", "Menu1^Menu2^Menu3^Menu4^Menu5^Menu6^Menu7");
            Sta.LImage = iniFile.GetIniString(strAppName, "LImage", "0^1^2^3^4^5^6");
            Sta.MenuLevel = iniFile.GetIniInt(strAppName, "MenuLevel", 0);
            Sta.nInport = iniFile.GetIniInt(strAppName, "Inport", 0);
            Sta.PortalView = iniFile.GetIniInt(strAppName, "PortalView", 0);
            Sta.PortalURL = iniFile.GetIniString(strAppName, "PortalURL", string.Empty);
            Sta.PortalName = iniFile.GetIniString(strAppName, "PortalName", string.Empty);
            Sta.strIniUser = Environment.UserName;
            Sta.SetMainFormTab(tabControl1);
            tabControl1.ImageList = ImageListToSize(16);
            // The service is disposed after the query. On error only a warning is logged, and the
            // launcher still loads.
            using (websqlcmd ws = dbsvex.SetDataServer(this, dbsv.orcl_okitlhr, ""))
            {
                Sta.ActionSet = ws.fill(new string[] { "select * from dbb_action where umuflg = 1" });
                if (dbsvex.IsServiceError(ws))
                {
                    errinfo.WarningLog(this, ws.ws_errorMsg, "MainForm_Load");
                }
            }

            launcher = new UserControl05();
            launcher.form_Init(iniFile.iniFileName, true);
            launcher.SetOwner(this, tabControl1);
            launcher.toolLabel = toolStripStatusLabel1;
            launcher.Owner = this;
            // A form must not be top-level before it is added to a TabPage; adding a top-level
            // control as a child throws.
            launcher.TopLevel = false;
            launcher.Dock = DockStyle.Fill;
            tabPageLauncher.Controls.Add(launcher);
            launcher.Show();
        }

        /// <summary>
        /// Puts the main window of a started program into a new tab. Returns false when the
        /// window could not be taken in.
        /// </summary>
        public bool ShowInForm(string text, string tooltip, Process p)
        {
            // MainWindowHandle is zero while the process has no main window yet, so such a process
            // is refused.
            if (p == null || p.HasExited || p.MainWindowHandle == IntPtr.Zero)
            {
                return false;
            }
            TabPage tp = new TabPage(text) { ToolTipText = tooltip };
            // Win32 SetParent returns zero on failure. The unused page is then disposed, so no
            // empty tab is left.
            if (Win32Api.SetParent(p.MainWindowHandle, tp.Handle) == IntPtr.Zero)
            {
                tp.Dispose();
                return false;
            }
            // The window is placed at the page's top-left and sized to the page's current size,
            // with repaint on.
            Win32Api.MoveWindow(p.MainWindowHandle, 0, 0, tp.Width, tp.Height, 1);
            Sta.MainFormTabAdd(tp, tabControl1, true);
            return true;
        }
    }
}
