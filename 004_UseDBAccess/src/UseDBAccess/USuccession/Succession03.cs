/*
 * Acts as the shared base form for grid screens such as formView6 and formView7. The constructor
 * attaches the context menu and sets the title, Load builds the menus once through CreateMenu, and
 * the remaining handlers run the actions chosen from those menus. Grid-menu entries are rows of a
 * data set keyed by sid: clicking one resolves a target name from the selected grid row,
 * optionally pings it, finds a process and passes it to the owner form. The import item copies
 * each row of the grid's DataTable into the table named by strInportTableName, sending one INSERT
 * per row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using SysKobo;
using SysKobo.Stdlib;
using SysKobo.Forms;
using SysKobo.DBService;

using SysKobo.Controls;
using SysKobo.Controls.DataGridMenu;


namespace UseDBAccess.USuccession
{
    public class Succession03 : formView3
    {

        #region kobo

        /// <summary>
        /// Created only when the chosen connection's DBtype is above zero, so it can remain null.
        /// </summary>
        SuccessionMenu menu;
        /// <summary>
        /// Once this is non-null, CreateMenu has already run and returns early.
        /// </summary>
        MenuItemEx menuEx;

        #endregion

        #region 宣言

        private System.ComponentModel.IContainer components;

        #endregion

        #region 変数
        /// <summary>
        /// Public and not set in this class; it only decides whether the edit-mode item shows each
        /// time the context menu opens.
        /// </summary>
        public bool bEditMode;
        /// <summary>
        /// When true, CreateMenu uses the form's existing dbds/elds connections; when false, it
        /// builds them from the orcl_rentanex and errorlog keys.
        /// </summary>
        public bool bMenuGetDB;
        #endregion

        #region 文字

        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem インポートToolStripMenuItem;
        private ToolStripMenuItem 編集モードToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;

        /// <summary>
        /// The part of the file name before the first '@' names the target table; a name without
        /// '@' hides the import item.
        /// </summary>
        public String strInportTableName = String.Empty;

        #endregion

        #region 作成者

        /// <summary>
        /// A derived form's InitializeComponent runs after this constructor and can overwrite the
        /// title set here; for example, formView7 ends up titled "Assembly".
        /// </summary>
        public Succession03()
        {
            InitializeComponent();

            if (DesignMode)
            {
                return;
            }

            SetJumpButton(toolStrip1);

            //グリッドにContextMenuStripを登録
            dataGridView1.ContextMenuStrip = contextMenuStrip1;

            BaseGridView = dataGridView1;

            this.Text = Sta.strWinTitle;
        }

        /// <summary>
        /// グリッドメニューのメニュー（メニューの機能はここへ）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        override public void OverrideGridMenu_Click(object sender, EventArgs e)
        {
            try
            {
                ToolStripMenuItem item = sender as ToolStripMenuItem;
                DataTable dt = gridMenu.mDataSet.Tables[0];
                // The primary key is set on every click so that Rows.Find can look up the row by
                // the sid held in the item's Tag.
                dt.PrimaryKey = new DataColumn[] { dt.Columns["sid"] };

                DataRow row = dt.Rows.Find(item.Tag.ToString());
                if (row != null)
                {
                    //関数追加
                    String[] wtitle = row["wtitle"].ToString().Split(',');
                    String[] para = row["para"].ToString().Split(',');
                    String[] column = row["columns"].ToString().Split(',');
                    if (String.IsNullOrEmpty(wtitle[0])) return;

                    // "*" replaces the list with every grid column name, so each column is paired
                    // with itself.
                    if (para[0] == "*") para = menu.dataGridToColumnName(dataGridView1);

                    if (column[0] == "*") column = menu.dataGridToColumnName(dataGridView1);

                    // Names pair by position and the first match wins. If no name matches, wtitle[0]
                    // keeps the literal title entry.
                    for (int i = 0; i < para.Length; i++)
                    {
                        if (para[i] == wtitle[0])
                        {
                            // Example: wtitle "host", para "id,host" and columns "ID,HOSTNAME"
                            // match at i = 1, so wtitle[0] becomes the HOSTNAME value that
                            // ViewHelper reads from the grid.
                            wtitle[0] = ViewHelper.dataGridToColumnData(dataGridView1, column[i]);
                            break;
                        }
                    }
                    // If the matched grid value is empty, the method stops before logging or
                    // pinging.
                    if (wtitle[0] == string.Empty) return;

                    errinfo.WarningLog(this, string.Format("OverrideGridMenu {0}, {1}", wtitle[0], row["ping"].ToString()), MethodBase.GetCurrentMethod().Name);
                    // A ping value of "1" requires the target to answer a ping before any process
                    // is looked up.
                    if (row["ping"].ToString() == "1")
                    {
                        if (!UsePublic.pingSender(wtitle[0]))
                        {
                            errinfo.WarningLog(this, string.Format("OverrideGridMenu PingNg {0}, {1}", wtitle[0], row["ping"].ToString()), MethodBase.GetCurrentMethod().Name);
                            return;
                        }
                        Console.WriteLine("ping OK");
                    }

                    String title = row["title"].ToString();
                    
                    // inform is passed to GetProcessId and is also used as the WaitForInputIdle
                    // timeout in milliseconds.
                    int inform = Tool.atoi(row["inform"].ToString());
                    int inloop = Tool.atoi(row["inloop"].ToString());
                    // The name is lowercased only when wtitle held more than one comma-separated
                    // entry.
                    if(wtitle.Length > 1) wtitle[0] = wtitle[0].ToLower();

                    // A negative pid means no process was found, and nothing is shown.
                    int pid = UsePublic.GetProcessId(this, wtitle[0], inform, inloop, null);
                    if (pid >= 0)
                    {
                        Process p = Process.GetProcessById(pid);
                        if (p != null && !p.HasExited)
                        {
                            p.WaitForInputIdle(inform);

                            // Calling through reflection lets any owner form type receive the
                            // process, as long as it exposes a public ShowInForm method; without
                            // one, nothing happens.
                            MethodInfo method = thisOwnerForms.GetType().GetMethod("ShowInForm");
                            if(method != null)
                            {
                                method.Invoke(thisOwnerForms, new Object[] { wtitle[0], title, p });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, such as GetProcessById failing for a process that has already
                // ended, goes only to the console.
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region 作成者ここで使用する関数

        /// <summary>
        /// Order matters: the menus are built before the grid's cell-click and selection handling
        /// is set up.
        /// </summary>
        private void Succession03_Load(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                Console.WriteLine("DesignMode {0}", DesignMode);
                return;
            }
            AccessLogOut = iniFile.GetIniBool(Application.ProductName, "AccessLogOut", true);
            CreateMenu();

            SetCellContentClick(dataGridView1, true);
            Set_SelectionChanged(dataGridView1, null);
        }

        private void CreateMenu()
        {
            // Assigned again here as well as in the constructor, before the early-return guard, so
            // the grid is set even on repeated calls.
            BaseGridView = dataGridView1;

            if (menuEx != null) return;

            // The same MenuParam is shared by menuEx and by menu.
            MenuParam p = new MenuParam(thisOwnerForms, tabCon, dataGridView1, BaseTSSL, Sta.MenuLevel, false);
            menuEx = new MenuItemEx(p, new object[] { Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });

            menuEx.SetSwapRowsAndColumns(dataGridView1);

            if (bMenuGetDB)
            {
                if (dbds.DBtype > 0)
                {
                    menu = new SuccessionMenu(p, new object[] { Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });
                    menu.SetDBMS(dbds, elds);
                    menu.SetContextSuccessionMenuStrip(dataGridView1);
                }
            }
            else
            {
                if (dbsvex.SetDBParam(this, "orcl_rentanex").DBtype > 0)
                {
                    menu = new SuccessionMenu(p, new object[] { Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });
                    menu.SetDBMS(dbsvex.SetDBParam(this, "orcl_rentanex"), dbsvex.SetDBParam(this, "errorlog"));
                    menu.SetContextSuccessionMenuStrip(dataGridView1);
                }
            }

            // The ini section is this.Text, the final window title, so each screen keeps its own
            // CellSummary setting; FormClosing writes it back.
            if (iniFile.GetIniBool(this.Text, "CellSummary", false))
            {
                ViewHelper.dataGridView_CellSummary(this.dataGridView1);
            }
        }


        private void Succession03_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stores whether the cell-painting event is currently registered on the grid, as a
            // bool's string, which CreateMenu reads on the next load.
            iniFile.WriteIniString(this.Text, "CellSummary", EventDatum.IsGetEventID(dataGridView1, "EVENT_DATAGRIDVIEWCELLPAINTING").ToString());
        }

        #endregion

        #region ContextMenuStrip イベント

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            インポートToolStripMenuItem.Visible = (Sta.nInport > 0);

            string[] nameParts = Path.GetFileNameWithoutExtension(strInportTableName).Split('@');
            if (nameParts.Length < 2) インポートToolStripMenuItem.Visible = false;

            編集モードToolStripMenuItem.Visible = bEditMode;
        }

        private void インポートToolStripMenuItem_Click(object sender, EventArgs e)
        {
            errinfo.Clear();
            try
            {
                string[] nameParts = Path.GetFileNameWithoutExtension(strInportTableName).Split('@');
                // Imports into the part before the first '@', which is "SALES.ORDERS" in the
                // example above.
                if (nameParts.Length > 0) DataInport(nameParts[0]);
            }
            catch (Exception ex)
            {
                // Shows the full exception text, including the stack trace.
                errinfo.MsgShow(this, ex.ToString());
            }
        }

        #endregion


        #region インポートの処理（入力した項目の順番で整理する）
        /// <summary>
        /// Reorders the grid columns to follow a comma-separated name list. Example: "\"B\",X,A"
        /// with no column X gives B index 0 and A index 1.
        /// </summary>
        public void DisplayIndex(String strParam)
        {
            if (String.IsNullOrEmpty(strParam)) return;

            String[] col = strParam.Replace("\"", "").Split(',');

            int i = 0;
            foreach (var sp in col)
            {
                if (dataGridView1.Columns.Contains(sp))
                {
                    // The counter advances only on a match, so unknown names leave no gaps.
                    dataGridView1.Columns[sp].DisplayIndex = i++;
                }
            }
        }

        /// <summary>
        /// Asks whether to delete the table's existing rows, then inserts every grid row and shows
        /// the row, import and error counts at the end.
        /// </summary>
        private void DataInport(String strTableName)
        {
            bool IsDelete = false;
            int RowCount = 0;
            int InportCount = 0;
            int ErrorCount = 0;
            
            UForm.waitprogressForm fw = null;

            try
            {
                using (CCursor cur = new CCursor(this))
                {
                    websqlcmd ws = dbsvex.SetDataServer(this, "orcl_rentanex", "");
                    if (dbsvex.IsServiceError(ws))
                    {
                        errinfo.MsgShow(this, ws);
                        return;
                    }

                    // Only a grid bound to a DataTable can be imported; otherwise the method
                    // returns and the finally block reports zero counts.
                    DataTable dt = dataGridView1.DataSource as DataTable;
                    if (dt == null) return;

                    RowCount = dt.Rows.Count;

                    String strTable = QuoteTableName(strTableName);

                    String strQuery = String.Empty;
                    // Answering No keeps the existing data, and the import can still go ahead.
                    if (MessageYesNo("データを削除します。よろしいいですか？") == DialogResult.Yes)
                    {
                        strQuery = " delete from " + strTable;
                        ws.ExecuteNonQuery1(strQuery);
                        if (dbsvex.IsServiceError(ws))
                        {
                            errinfo.MsgShow(this, ws);
                            return;
                        }
                        IsDelete = true;
                    }

                    // Declining here ends the method even after a delete, which leaves the table
                    // empty.
                    if (MessageYesNo("インポートを開始します。よろしいいですか？") != DialogResult.Yes)
                    {
                        return;
                    }

                    fw = new UForm.waitprogressForm();
                    // The bar advances only for successful rows, so it can stop short of Maximum
                    // when errors occur.
                    fw.progressBar1.Maximum = RowCount;
                    fw.progressBar1.Minimum = 0;
                    fw.progressBar1.Value = 0;
                    fw.Show(this);

                    strQuery = " insert into " + strTable + " ( ";
                    for (int i = 0; i < dt.Columns.Count - 1; i++)
                    {
                        strQuery += QuoteIdentifier(dt.Columns[i].ColumnName) + " , " ;
                    }
                    // Example: table "sales.orders" with columns name and born gives insert into
                    // "SALES"."ORDERS" ( "NAME" , "BORN" ) VALUES (.
                    strQuery += QuoteIdentifier(dt.Columns[dt.Columns.Count - 1].ColumnName) + " ) " + " VALUES ( ";

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        string strValue;
                        // Each row starts from a copy of the shared prefix so that values do not
                        // pile up across rows.
                        string rowQuery = strQuery;
                        for (int j = 0; j < dt.Columns.Count - 1; j++)
                        {
                            strValue = dr[j].ToString();
                            if (Tool.IsDate(strValue))
                            {
                                // Values that pass Tool.IsDate are written as yyyy/MM/dd, which
                                // drops any time part; every value is sent as a quoted string
                                // literal.
                                rowQuery += "'" + DateTime.Parse(strValue).ToString("yyyy/MM/dd") + "',";
                                continue;
                            }
                            // Apostrophes are doubled, so O'Neil becomes 'O''Neil'.
                            rowQuery += "'" + strValue.Replace("'", "''") + "',";
                        }
                        strValue = dr[dt.Columns.Count - 1].ToString();
                        if (Tool.IsDate(strValue))
                        {
                            rowQuery += "'" + DateTime.Parse(strValue).ToString("yyyy/MM/dd") + "' )";
                        }
                        else
                        {
                            rowQuery += "'" + strValue.Replace("'", "''") + "' )";
                        }
                        ws.ExecuteNonQuery1(rowQuery);

                        if (dbsvex.IsServiceError(ws))
                        {
                            ErrorCount++;
                            errinfo.WarningLog(this, ws, MethodBase.GetCurrentMethod().Name);
                            Console.WriteLine(ws.ws_errorMsg);

                            // After a delete, the first failing row stops the whole import;
                            // without a delete, the error is cleared and the next row is tried.
                            if (IsDelete) return;
                            errinfo.Clear(false);
                            continue;
                        }
                        fw.progressBar1.Value += 1;
                        InportCount++;
                        // DoEvents lets the progress form repaint while the loop runs on the UI
                        // thread.
                        Application.DoEvents();
                    }
                }
            }
            catch (Exception ex)
            {
                errinfo.MsgShow(this, ex);
            }
            finally
            {
                // The finally block runs on every exit, including the early returns, so the counts
                // message is always shown.
                if (fw != null) fw.Close();
                MessageInfo("データ件数 : " + RowCount.ToString() + "\r\nインポート件数 : " + InportCount.ToString() + "\r\nエラー件数 : " + ErrorCount.ToString());
            }

        }

        /// <summary>
        /// Quoted identifiers are matched exactly in standard SQL, so names are uppercased and any
        /// embedded double quotes are doubled; col"x becomes "COL""X".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + name.ToUpper().Replace("\"", "\"\"") + "\"";
        }

        private static string QuoteTableName(string name)
        {
            // Each dot-separated part is trimmed and quoted separately: "sales. orders" becomes
            // "SALES"."ORDERS".
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = QuoteIdentifier(parts[i].Trim());
            }
            return String.Join(".", parts);
        }

        #endregion

        private void 編集モードToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Edit mode makes the grid writable and allows adding, deleting and reordering
            // columns; turning it off reverses all four settings together.
            編集モードToolStripMenuItem.Checked = ! 編集モードToolStripMenuItem.Checked;
            dataGridView1.ReadOnly = !編集モードToolStripMenuItem.Checked;
            dataGridView1.AllowUserToAddRows = 編集モードToolStripMenuItem.Checked;
            dataGridView1.AllowUserToDeleteRows = 編集モードToolStripMenuItem.Checked;
            dataGridView1.AllowUserToOrderColumns = 編集モードToolStripMenuItem.Checked;
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Succession03));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.インポートToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.編集モードToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Size = new System.Drawing.Size(1084, 380);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.インポートToolStripMenuItem,
            this.編集モードToolStripMenuItem,
            this.toolStripSeparator4});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(124, 54);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // インポートToolStripMenuItem
            // 
            this.インポートToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("インポートToolStripMenuItem.Image")));
            this.インポートToolStripMenuItem.Name = "インポートToolStripMenuItem";
            this.インポートToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.インポートToolStripMenuItem.Text = "インポート";
            this.インポートToolStripMenuItem.Click += new System.EventHandler(this.インポートToolStripMenuItem_Click);
            // 
            // 編集モードToolStripMenuItem
            // 
            this.編集モードToolStripMenuItem.Name = "編集モードToolStripMenuItem";
            this.編集モードToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.編集モードToolStripMenuItem.Text = "編集モード";
            this.編集モードToolStripMenuItem.Click += new System.EventHandler(this.編集モードToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(120, 6);
            // 
            // Succession03
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1084, 411);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "Succession03";
            this.Text = "Succession03";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Succession03_FormClosing);
            this.Load += new System.EventHandler(this.Succession03_Load);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
