/*
 * A grid view form whose context menu can bring up a program chosen by the selected row. On load,
 * CreateMenu builds the menu helpers once, using either the form's own database settings or named
 * parameter sets, depending on bMenuGetDB. A menu click finds its definition row by the item's
 * Tag, takes a target name from the current grid data and optionally pings it. It then looks up a
 * matching process id and hands the process to the owner form's ShowInForm method. Failures along
 * that path end the click quietly.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace UseDBAccess.USuccession
{
	public class Succession01 : formView1
    {
        /// <summary>
        /// This is read by CreateMenu during Load, so it must be set before the form loads.
        /// </summary>
        public bool bMenuGetDB = false; //引き継ぎ先のメニュー項目を SCRIPTから取得
        private SuccessionMenu menu = null;
        private SysKobo.Controls.MenuItemEx menuEx = null;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;

        #region 起動処理
        public Succession01()
        {
            InitializeComponent();
            if (this.DesignMode)
            {
                return;
            }
            this.SetJumpButton(this.toolStrip1);
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.Text = Sta.strWinTitle;
            this.tsComboBoxResize(1.2);
        }

        /// <summary>
        /// The clicked item's Tag holds the sid of its definition row. The comma-separated para and
        /// columns lists are read in parallel: the position where para equals the first wtitle
        /// entry picks the grid column whose value becomes the target. For example, wtitle "HOST",
        /// para "ID,HOST" and columns "c1,c2" take the grid value of c2. When no para entry
        /// matches, the literal wtitle text is used.
        /// </summary>
        public override void OverrideGridMenu_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem tMenu = sender as ToolStripMenuItem;

                DataTable dtMenu = gridMenu.mDataSet.Tables[0];
                // Rows.Find needs a primary key, so sid is set as the key on every click before
                // the lookup.
                dtMenu.PrimaryKey = new DataColumn[] { dtMenu.Columns["sid"] };
                DataRow dr = dtMenu.Rows.Find(tMenu.Tag.ToString());
                if (dr != null)
                {
                    string[] WinTitle = dr["wtitle"].ToString().Split(',');       //用途、値　windows_title
                    string[] Para = dr["para"].ToString().Split(',');	            //コントロール名 para ,区切り
                    string[] Columns = dr["columns"].ToString().Split(',');       //列名 columns ,区切り
                    if (string.IsNullOrEmpty(WinTitle[0]))
                    {
                        return;
                    }
                    // A "*" in either list stands for all grid column names in order, taken
                    // through the succession menu.
                    if (Para[0] == @"*")
                    {
                        Para = menu.dataGridToColumnName(dataGridView1);
                    }
                    if (Columns[0] == @"*")
                    {
                        Columns = menu.dataGridToColumnName(dataGridView1);
                    }
                    for (int i = 0; i < Para.Length; i++)
                    {
                        if (Para[i] == WinTitle[0])
                        {
                            WinTitle[0] = ViewHelper.dataGridToColumnData(dataGridView1, Columns[i]);
                            break;
                        }
                    }
                    // An empty target ends the click before any ping or process lookup.
                    if (WinTitle[0] == string.Empty)
                    {
                      return;
                    }
                    errinfo.WarningLog(this, string.Format("OverrideGridMenu {0}, {1}", WinTitle[0], dr["ping"].ToString()
                        ), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // When the row's ping flag is "1", an unreachable target ends the click, after
                    // a log entry.
                    if (dr["ping"].ToString() == "1")
                    {
                            if (UsePublic.pingSender(WinTitle[0]) == false)
                            {
                            errinfo.WarningLog(this, string.Format("OverrideGridMenu PingNg {0}, {1}", WinTitle[0], dr["ping"].ToString()
                                ), System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return;
                            }
                        Console.WriteLine("ping OK");
                    }
                    string Title = dr["title"].ToString();
                    int inform = SysKobo.Stdlib.Tool.atoi(dr["inform"].ToString());
                    int inloop = SysKobo.Stdlib.Tool.atoi(dr["inloop"].ToString());
                    // Lowercasing happens only when wtitle has a second comma-separated entry;
                    // that entry itself is not read here.
                    if (WinTitle.Length > 1)
                    {
                        //lidesk だけ mainbranch を小文字で保存
                        WinTitle[0] = WinTitle[0].ToLower();
                    }
                    // inform and inloop from the menu row are passed to the lookup, and a negative
                    // id means no process was found. inform is also the WaitForInputIdle timeout,
                    // in milliseconds.
                    int Pid = UsePublic.GetProcessId(this, WinTitle[0], inform, inloop);
                    if (Pid >= 0)
                    {
                            // GetProcessById throws when the process has already gone; that
                            // exception, like any other in this handler, only reaches the console.
                            System.Diagnostics.Process proc = System.Diagnostics.Process.GetProcessById(Pid);
                            if (proc != null && proc.HasExited == false)
                            {
                                proc.WaitForInputIdle(inform);
                            // ShowInForm is found by name on the owner form at run time and is
                            // called with the target name, title and process; an owner without
                            // that method is skipped without any message.
                            System.Reflection.MethodInfo method = this.thisOwnerForms.GetType().GetMethod("ShowInForm");
                            if (method != null)
                            {
                                object[] objs = { WinTitle[0], Title, proc };
                                method.Invoke(this.thisOwnerForms, objs);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception here, such as a missing column in the menu row, only goes to the
                // console, and the click does nothing further.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Menu の作成
        /// </summary>
        private void CreateMenu()
        {
            this.BaseGridView = this.dataGridView1;
            if (this.menuEx != null)
            {
                return;
            }
            SysKobo.Controls.DataGridMenu.MenuParam mParam = 
                new SysKobo.Controls.DataGridMenu.MenuParam(this.thisOwnerForms, this.tabCon, this.dataGridView1, this.BaseTSSL, Sta.MenuLevel, false);
            this.menuEx = new SysKobo.Controls.MenuItemEx(mParam, new object[] {Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });
            this.menuEx.SetSwapRowsAndColumns(this.dataGridView1);
            if (this.bMenuGetDB)
            {
                if (this.dbds.DBtype > 0)
                {
                    //Dataset -- 引き継ぎ先の指定 一般-詳細-詳細
                    this.menu = new SuccessionMenu(mParam, new object[] {Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });
                    this.menu.SetDBMS(this.dbds, this.elds); // dbParamOrcl -sql server orcl 接続と error記録先DB設定
                    this.menu.SetContextSuccessionMenuStrip(this.dataGridView1);
                }
            }
            else
            {
                // Without bMenuGetDB, the named parameter sets "orcl_okitlhr" and "errorlog" are
                // used, and SetDBParam is called again for each set when passed to SetDBMS.
                if (dbsvex.SetDBParam(this, "orcl_okitlhr").DBtype > 0)
                {
                    //Dataset -- 引き継ぎ先の指定 一般-詳細-詳細
                    this.menu = new SuccessionMenu(mParam, new object[] {Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });
                    this.menu.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog")); // dbParamOrcl -sql server orcl 接続と error記録先DB設定
                    this.menu.SetContextSuccessionMenuStrip(this.dataGridView1);
                }
            }
        }

        private void Succession01_Load(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }
            // AccessLogOut comes from the ini section named after the product and defaults to true
            // when the key is missing.
            this.AccessLogOut = this.iniFile.GetIniBool(Application.ProductName, "AccessLogOut", true);
            this.CreateMenu();
            this.SetCellContentClick(this.dataGridView1, true);
            this.Set_SelectionChanged(this.dataGridView1, null);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only additions to the inherited layout are made here; timer2 is enabled with a 20000 ms
        /// (20 second) interval, and the context menu is attached to the grid in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 20000;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Size = new System.Drawing.Size(1084, 358);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // Succession01
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1084, 411);
            this.Name = "Succession01";
            this.Text = "Succession01";
            this.Load += new System.EventHandler(this.Succession01_Load);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
