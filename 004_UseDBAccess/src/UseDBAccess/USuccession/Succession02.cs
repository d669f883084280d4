/*
 * A data-grid view form that connects grid context menus to an application launcher and lets the
 * user save the combo box's selected query as a favorite. On Load, CreateMenu builds the
 * row/column-swap menu. Depending on bMenuGetDB and a DBtype check, it also builds a
 * SuccessionMenu bound either to the form's own connections or to the named "orcl_okitlhr" and
 * "errorlog" parameters. When a grid menu entry is clicked, OverrideGridMenu_Click reads its
 * settings from the grid menu table and may replace the target with grid data. It may ping the
 * target, gets a process id from UsePublic.GetProcessId and passes the process to the owner form's
 * ShowInForm. ShowFavoriteMenu adds a context-menu item whose handler inserts a dbb_favorite row
 * for the login user, with each string value escaped by SqlQuote.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

using SysKobo.Stdlib;
using SysKobo.Controls;
using SysKobo.Forms;
using SysKobo.DBService;

namespace UseDBAccess.USuccession
{
    public partial class Succession02 : formView2
    {
        /// <summary>
        /// Chooses the connections CreateMenu uses: true means the form's dbds and elds, false
        /// means the named "orcl_okitlhr" and "errorlog" parameters. CreateMenu runs from Load, so
        /// this must be set before the form loads; later changes have no effect.
        /// </summary>
        public bool bMenuGetDB;

        /// <summary>
        /// Built by CreateMenu only when the chosen connection has DBtype above 0. Otherwise it
        /// stays null, and the "*" expansions in OverrideGridMenu_Click then throw and end in that
        /// method's catch.
        /// </summary>
        private SuccessionMenu menu;
        /// <summary>
        /// Assigned on the first CreateMenu call and used as its run-once guard, even when menu
        /// itself was not created.
        /// </summary>
        private MenuItemEx menuEx;

        /// <summary>
        /// メインコンストラクタ
        /// </summary>
        public Succession02()
        {
            // デザイナのサポートに必要なメソッドです。
            this.InitializeComponent();

            // --------------------
            // デザイン・モード確認
            // --------------------
            if ( this.DesignMode == true ) return;

            // --------------------
            // ジャンプボタン設定
            // --------------------
            base.SetJumpButton(toolStrip1);
            // Right-clicks on the grid show contextMenuStrip1, which ShowFavoriteMenu later
            // extends with the favorite item.
            dataGridView1.ContextMenuStrip = this.contextMenuStrip1;

            // -----------------------
            // 共通グリッド・コントロール
            // -----------------------
            base.BaseGridView = dataGridView1;

            // -----------
            // ビュー名設定
            // -----------
            this.Text = Sta.strWinTitle;

            // ------------------
            // コンボボックスリサイズ
            // ------------------
            base.tsComboBoxResize(1.2);
        }

        #region - V2.3.2 -
        /// <summary>
        /// Gridへメニュー表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OverrideGridMenu_Click(object sender, EventArgs e)
        {
            // Every failure below ends in the catch at the end and is only written to the console.
            // Examples are a sender that is not a ToolStripMenuItem, a null Tag, a missing column
            // or an index past the end of columns.
            try
            {
                // ---------------
                // クリックされた項目
                // ---------------
                ToolStripMenuItem item = sender as ToolStripMenuItem;

                //--------------
                // メニューテーブル
                //--------------
                DataTable dt = this.gridMenu.mDataSet.Tables[0];
                // Setting sid as the primary key on each click lets Rows.Find look up the row by
                // the sid string stored in the clicked item's Tag.
                dt.PrimaryKey = new DataColumn[] { dt.Columns["sid"] };
                DataRow row = dt.Rows.Find(item.Tag.ToString());
                if (row != null)
                {
                    // Each field is a comma-separated list. Only wtitle[0] names the target, and a
                    // wtitle with more than one entry also turns on lowercasing further down.
                    string[] wtitle = row["wtitle"].ToString().Split(',');
                    string[] para = row["para"].ToString().Split(',');
                    string[] columns = row["columns"].ToString().Split(',');

                    // -------------------
                    // 起動するモジュール無し
                    // -------------------
                    if (string.IsNullOrEmpty(wtitle[0])) return;

                    // A "*" entry stands for every column of dataGridView1, with the names taken
                    // from menu.
                    if (para[0] == "*") para = this.menu.dataGridToColumnName(dataGridView1);
                    if (columns[0] == "*") columns = this.menu.dataGridToColumnName(dataGridView1);

                    // Matches wtitle[0] against para by position and swaps in the grid value of
                    // the column at the same index. Example: wtitle "host", para "id,host",
                    // columns "ID,HOST_NAME" gives i = 1, so wtitle[0] becomes the value
                    // ViewHelper returns for HOST_NAME. With no match, wtitle[0] is kept as
                    // written.
                    for (int i = 0; i < para.Length; i++)
                    {
                        if (para[i] == wtitle[0])
                        {
                            wtitle[0] = ViewHelper.dataGridToColumnData(dataGridView1, columns[i]);
                            break;
                        }
                    }

                    // A matched column that yields an empty value leaves nothing to start.
                    if (wtitle[0] == string.Empty) return;

                    errinfo.WarningLog( this, string.Format("OverrideGridMenu {0}, {1}", wtitle[0], row["ping"].ToString()), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // With ping set to "1", the target must first pass UsePublic.pingSender. A
                    // failed ping is logged and the click ends there.
                    if (row["ping"].ToString() == "1")
                    {
                        if (!UsePublic.pingSender(wtitle[0]))
                        {
                            errinfo.WarningLog( this, string.Format("OverrideGridMenu PingNg {0}, {1}", wtitle[0], row["ping"].ToString()), System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return;
                        }
                        Console.WriteLine("ping OK");
                    }

                    string title = row["title"].ToString();

                    // -----------------
                    // アプリケーション起動
                    // -----------------
                    int inform = Tool.atoi(row["inform"].ToString());
                    // inform and inloop are parsed from the row with Tool.atoi and passed to
                    // GetProcessId. inform is also the WaitForInputIdle timeout in milliseconds
                    // below.
                    int inloop = Tool.atoi(row["inloop"].ToString());

                    // Only a list with two or more entries lowercases the target, e.g. "Host01,x"
                    // gives "host01"; a single entry keeps its case.
                    if (wtitle.Length > 1) wtitle[0] = wtitle[0].ToLower();

                    //--------------
                    // プロセス起動
                    //--------------
                    int pid = UsePublic.GetProcessId(this, wtitle[0], inform, inloop, null);
                    // A negative id means no process, and the click ends without showing anything.
                    if (pid >= 0)
                    {
                        // -------------------------
                        // WindowForm にするかどうか
                        // -------------------------
                        Process p = Process.GetProcessById(pid);
                        // GetProcessById throws when no process has that id, which lands in the
                        // catch. A process that has already exited is skipped.
                        if (p != null && !p.HasExited )
                        {
                            // ---------------
                            // プロセスの起動待機
                            // ---------------
                            p.WaitForInputIdle(inform );

                            // ----------------
                            // 親ウィンドウに表示
                            // ----------------
                            System.Reflection.MethodInfo method
                                = thisOwnerForms.GetType().GetMethod("ShowInForm");
                            // ShowInForm is looked up by name through reflection, so any owner
                            // form type can receive the process; if the owner has no public method
                            // of that name, nothing is shown. It is passed the target name, the
                            // row's title and the process.
                            if (method != null)
                            {
                                method.Invoke(thisOwnerForms, new object[] { wtitle[0], title, p });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are not shown to the user; this console line is their only trace.
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #region - コンテキストメニューの構成 -
        /// <summary>
        /// 選択された grid の上でもメニューを作成する
        /// （このメソッドを省略すると main のコンテキストメニューは作成されない）
        /// </summary>
        private void CreateMenu()
        {
            // The guard tests menuEx, which is assigned before menu, so a later call does not
            // retry a menu that stayed null.
            if (menuEx != null) return; // 一度だけ行う
            // One MenuParam, built from the owner form, tab control, grid, status label and
            // Sta.MenuLevel, is shared by menuEx and menu.
            SysKobo.Controls.DataGridMenu.MenuParam p = new SysKobo.Controls.DataGridMenu.MenuParam(thisOwnerForms, tabCon, dataGridView1, BaseTSSL, Sta.MenuLevel, false);
            menuEx = new MenuItemEx(p
                , Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
            menuEx.SetSwapRowsAndColumns(dataGridView1);

            if (bMenuGetDB == true)
            {
                // A DBtype of 0 or less leaves menu null, and no succession menu is attached to
                // the grid.
                if (dbds.DBtype > 0)
                {
                    // -------------------
                    // お気に入りメニューの作成
                    // -------------------
                    menu = new SuccessionMenu(p
                        , Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
                    menu.SetDBMS(dbds, elds);
                    menu.SetContextSuccessionMenuStrip(dataGridView1);
                }
            }
            else
            {
                // ------------------------
                // 結果 カルテ - ｵｰﾀﾞ メニュー （Hキルト・レセコン連携）
                // ------------------------
                DBparam dsv = dbsvex.SetDBParam(this, "orcl_okitlhr");
                // The "orcl_okitlhr" parameters are read here to test DBtype and read again for
                // SetDBMS, with "errorlog" as the second argument.
                if (dsv.DBtype > 0)
                {
                    // -------------------
                    // お気に入りメニューの作成
                    // -------------------
                    menu = new SuccessionMenu(p
                        , Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
                    menu.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog"));
                    menu.SetContextSuccessionMenuStrip(dataGridView1);
                }
            }
        }
        #endregion

        /// <summary>
        /// フォームロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Succession02_Load(object sender, EventArgs e)
        {
            // Loads at design time skip all runtime setup, matching the constructor's check.
            if (this.DesignMode == true) return;

            // ------------
            // ログ保存
            // ------------
            base.AccessLogOut = iniFile.GetIniBool(Application.ProductName, "AccessLogOut", true);

            // -------------------
            // コンテキスト・メニュー
            // -------------------
            CreateMenu();

            // ------------
            // グリッドイベント
            // ------------
            base.SetCellContentClick(dataGridView1, true);
            base.Set_SelectionChanged(dataGridView1, null);
        }

        #region - View - 
        /// <summary>
        /// お気に入り機能を使用するかどうか？
        /// </summary>
        /// <param name="bShow"></param>
        public void ShowFavoriteMenu(bool bShow)
        {
            // Each call appends a new separator and a new item to contextMenuStrip1, so calling it
            // twice shows the favorite entry twice.
            ToolStripSeparator toolStripSeparator = new ToolStripSeparator();

            ToolStripMenuItem お気に入りに追加ToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            toolStripSeparator,
            お気に入りに追加ToolStripMenuItem});

            お気に入りに追加ToolStripMenuItem.Name = "お気に入りに追加ToolStripMenuItem";
            お気に入りに追加ToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            お気に入りに追加ToolStripMenuItem.Text = "お気に入りに追加";
            お気に入りに追加ToolStripMenuItem.Image = global::UseDBAccess.Properties.Resources.Add;
            // With bShow false, the item is still added and wired, only hidden.
            お気に入りに追加ToolStripMenuItem.Visible = bShow;
            お気に入りに追加ToolStripMenuItem.Click += new System.EventHandler(this.お気に入りに追加ToolStripMenuItem_Click);
        }
        /// <summary>
        /// お気に入りに追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void お気に入りに追加ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // SelectedItem must be a DataRowView; with nothing selected there is nothing to add.
            DataRowView drv = toolStripComboBox1.ComboBox.SelectedItem as DataRowView;
            if (drv == null) return;
            // The selected combo row must carry sid, sql_group and sql_name columns. A missing one
            // throws here, outside the try, so the exception is not caught in this method.
            string sid = drv.Row["sid"].ToString();
            string sql_group = drv.Row["sql_group"].ToString();
            string sql_name = drv.Row["sql_name"].ToString();

            // -------------
            // 検索してnullあり
            // -------------
            if (IsFavorite(sid) > 1)
            {
                // An IsFavorite result above 1 counts as already registered, so nothing is
                // inserted; 1 or less continues.
                errinfo.MsgShow(this, "すでに登録済みです");
                return;
            }

            // Only sqlText[0] is filled; the whole array is passed to ExecuteNonQuery.
            string[] sqlText = new string[2];

            
            webservice ua = SetSqlServer();
            // On a service error, the method returns before any SQL is built or run.
            if (dbsvex.IsServiceError(ua)) return;

            // -------------------
            // SQL
            // -------------------
            sqlText[0] = " insert INTO dbb_favorite ( user_id, sid, sql_group, sql_name, sql_term ) VALUES (";
            // Every value goes through SqlQuote before being placed between single quotes, so a
            // value like it's is sent as 'it''s'.
            sqlText[0] += " '" + SqlQuote(LoginID) + "'";
            sqlText[0] += ",'" + SqlQuote(sid) + "'";
            sqlText[0] += ",'" + SqlQuote(sql_group) + "'";
            sqlText[0] += ",'" + SqlQuote(sql_name) + "'";
            // sql_term is filled with the local machine's host name.
            sqlText[0] += ",'" + SqlQuote(Dns.GetHostName()) + "'";
            sqlText[0] += " ) ";

            try
            {
                // CCursor is held only while the insert runs and the result message is chosen.
                using ( CCursor cursor = new CCursor(this))
                {
                    ua.ExecuteNonQuery(sqlText);
                    if (dbsvex.IsServiceError(ua)) errinfo.MsgShow(this, ua);
                    else base.MessageInfo("お気に入りに登録しました");
                    // An exception from ExecuteNonQuery skips this line; finally disposes ua then.
                    ua.Dispose(); ua = null;
                }
            }
            catch (Exception ex)
            {
                errinfo.MsgShow(this, ex);
            }
            finally
            {
                // Disposes ua only when the try did not reach its own Dispose, so the service is
                // released once on every path past the service check.
                if (ua != null) ua.Dispose();
            }
        }

        /// <summary>
        /// SQL 文字列リテラル用のエスケープ
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlQuote(string value)
        {
            // A null value becomes an empty string, and each single quote is doubled, so "a'b"
            // becomes "a''b". This is only meaningful inside a single-quoted SQL literal.
            return (value ?? string.Empty).Replace("'", "''");
        }
        #endregion
    }
}
