/*
 * A data-grid view form, tagged at construction with strFavorite as its sqlGroup, that connects
 * grid context menus to an application launcher and lets the user remove the combo box's selected
 * query from favorites. On Load, CreateMenu sets the base grid and builds the row/column-swap
 * menu. Depending on bMenuGetDB and a DBtype check, it also builds a SuccessionMenu bound to the
 * form's connections or to the named "orcl_okitlhr" and "errorlog" parameters.
 * OverrideGridMenu_Click resolves a clicked entry into a target from the menu table and the grid,
 * may ping it, gets a process id and passes the process to the owner form's ShowInForm.
 * ShowFavoriteMenu adds the remove item, whose handler checks IsFavorite, asks for confirmation
 * and deletes the login user's dbb_favorite row for that sid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;

using SysKobo.Stdlib;
using SysKobo.Controls;
using SysKobo.Forms;
using SysKobo.DBService;

namespace UseDBAccess.USuccession
{
    public partial class Succession04 : formView2
    {
        /// <summary>
        /// Chooses CreateMenu's connections: true means dbds and elds, false means the named
        /// "orcl_okitlhr" and "errorlog" parameters. It must be set before Load, because CreateMenu
        /// reads it only then.
        /// </summary>
        public bool bMenuGetDB;

        /// <summary>
        /// Stays null unless the chosen connection has DBtype above 0; the "*" expansions in
        /// OverrideGridMenu_Click rely on it.
        /// </summary>
        private SuccessionMenu menu;
        /// <summary>
        /// Its first assignment in CreateMenu makes every later CreateMenu call return at once.
        /// </summary>
        private MenuItemEx menuEx;

        /// <summary>
        /// メインコンストラクタ
        /// </summary>
        public Succession04()
        {
            // デザイナのサポートに必要なメソッドです。
            this.InitializeComponent();

            // --------------------
            // デザイン・モード確認
            // --------------------
            if (this.DesignMode == true) return;

            // ------------------
            // お気に入り用タグを付加
            // ------------------
            sqlGroup = strFavorite;

            // --------------------
            // ジャンプボタン設定
            // --------------------
            base.SetJumpButton(toolStrip1);
            // Right-clicks on the grid open contextMenuStrip1, to which ShowFavoriteMenu appends
            // the remove item.
            dataGridView1.ContextMenuStrip = this.contextMenuStrip1;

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
            // A non-menu sender, a null Tag, a missing column or an index beyond columns all throw
            // into the catch at the end, which only writes to the console.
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
                // sid becomes the key on every click so that Rows.Find can match the sid string
                // kept in the item's Tag.
                dt.PrimaryKey = new DataColumn[] { dt.Columns["sid"] };
                DataRow row = dt.Rows.Find(item.Tag.ToString());
                if (row != null)
                {
                    // All three fields are comma lists. wtitle[0] is the target, and more than one
                    // wtitle entry enables lowercasing later.
                    string[] wtitle = row["wtitle"].ToString().Split(',');
                    string[] para = row["para"].ToString().Split(',');
                    string[] columns = row["columns"].ToString().Split(',');

                    // -------------------
                    // 起動するモジュール無し
                    // -------------------
                    if (string.IsNullOrEmpty(wtitle[0])) return;

                    // "*" expands to all column names of dataGridView1, taken from menu.
                    if (para[0] == "*") para = this.menu.dataGridToColumnName(dataGridView1);
                    if (columns[0] == "*") columns = this.menu.dataGridToColumnName(dataGridView1);

                    // Finds the para entry equal to wtitle[0] and replaces the target with grid
                    // data from the column at the same position. Example: para "id,host", columns
                    // "ID,HOST_NAME", wtitle "host" matches at i = 1, so wtitle[0] becomes
                    // ViewHelper's value for HOST_NAME. Without a match the text is kept.
                    for (int i = 0; i < para.Length; i++)
                    {
                        if (para[i] == wtitle[0])
                        {
                            wtitle[0] = ViewHelper.dataGridToColumnData(dataGridView1, columns[i]);
                            break;
                        }
                    }

                    // An empty value from the matched column means there is nothing to launch.
                    if (wtitle[0] == string.Empty) return;

                    errinfo.WarningLog(this, string.Format("OverrideGridMenu {0}, {1}", wtitle[0], row["ping"].ToString()), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // When ping is "1", a failed UsePublic.pingSender is logged and ends the
                    // click.
                    if (row["ping"].ToString() == "1")
                    {
                        if (!UsePublic.pingSender(wtitle[0]))
                        {
                            errinfo.WarningLog(this, string.Format("OverrideGridMenu PingNg {0}, {1}", wtitle[0], row["ping"].ToString()), System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return;
                        }
                        Console.WriteLine("ping OK");
                    }

                    string title = row["title"].ToString();

                    // -----------------
                    // アプリケーション起動
                    // -----------------
                    int inform = Tool.atoi(row["inform"].ToString());
                    // inform is also the WaitForInputIdle timeout in milliseconds; both values go
                    // to GetProcessId.
                    int inloop = Tool.atoi(row["inloop"].ToString());

                    // Lowercasing only happens for multi-entry lists: "App01,x" gives "app01".
                    if (wtitle.Length > 1) wtitle[0] = wtitle[0].ToLower();

                    //--------------
                    // プロセス起動
                    //--------------
                    int pid = UsePublic.GetProcessId(this, wtitle[0], inform, inloop, null);
                    // A negative id stops the click without showing anything.
                    if (pid >= 0)
                    {
                        // -------------------------
                        // WindowForm にするかどうか
                        // -------------------------
                        Process p = Process.GetProcessById(pid);
                        // An unknown id makes GetProcessById throw into the catch; an already
                        // exited process is skipped.
                        if (p != null && !p.HasExited)
                        {
                            // ---------------
                            // プロセスの起動待機
                            // ---------------
                            p.WaitForInputIdle(inform);

                            // ----------------
                            // 親ウィンドウに表示
                            // ----------------
                            System.Reflection.MethodInfo method
                                = thisOwnerForms.GetType().GetMethod("ShowInForm");
                            // The owner's public ShowInForm is found by reflection and receives
                            // the target, the row's title and the process; an owner without it
                            // shows nothing.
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
                // Failures reach the user only as this console line.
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
            // menuEx is assigned before menu, so this guard also stops any retry after menu stayed
            // null.
            if (menuEx != null) return; // 一度だけ行う
            // The base grid is assigned here rather than in the constructor, so it is set only
            // once Load runs CreateMenu for the first time.
            base.BaseGridView = dataGridView1;
            // menuEx and menu share this MenuParam, built from the owner form, tab control, grid,
            // status label and Sta.MenuLevel.
            SysKobo.Controls.DataGridMenu.MenuParam p = new SysKobo.Controls.DataGridMenu.MenuParam(thisOwnerForms, tabCon, dataGridView1, BaseTSSL, Sta.MenuLevel, false);
            menuEx = new MenuItemEx(p
                , Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
            menuEx.SetSwapRowsAndColumns(dataGridView1);

            if (bMenuGetDB == true)
            {
                // With DBtype 0 or less, menu stays null and no succession menu is attached.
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
                // "orcl_okitlhr" is read once for this DBtype test and again, with "errorlog", for
                // SetDBMS.
                if (dsv.DBtype > 0)
                {
                    // -------------------
                    // お気に入りメニューの作成
                    // -------------------
                    menu = new SuccessionMenu(p
                        , Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
                    menu.SetDBMS( dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog"));
                    menu.SetContextSuccessionMenuStrip(dataGridView1);
                }
            }
        }
        #endregion

        private void Succession04_Load(object sender, EventArgs e)
        {
            // Loads at design time skip the runtime setup, as the constructor does.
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
            // Each call adds another separator and remove item to contextMenuStrip1.
            ToolStripSeparator toolStripSeparator = new ToolStripSeparator();

            ToolStripMenuItem お気に入りから削除ToolStripMenuItem = new ToolStripMenuItem();
            
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {toolStripSeparator, お気に入りから削除ToolStripMenuItem});

            お気に入りから削除ToolStripMenuItem.Name = "お気に入りから削除ToolStripMenuItem";
            お気に入りから削除ToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            お気に入りから削除ToolStripMenuItem.Text = "お気に入りから削除";
            お気に入りから削除ToolStripMenuItem.Image = global::UseDBAccess.Properties.Resources.Delete;
            // With bShow false, the item is still added and wired, just hidden.
            お気に入りから削除ToolStripMenuItem.Visible = bShow;
            お気に入りから削除ToolStripMenuItem.Click += new System.EventHandler(this.お気に入りから削除ToolStripMenuItem_Click);
        }
        /// <summary>
        /// お気に入りから削除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void お気に入りから削除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With nothing selected in the combo box, there is nothing to remove.
            DataRowView drv = toolStripComboBox1.ComboBox.SelectedItem as DataRowView;
            if (drv == null) return;
            // These column reads run outside the try, so a missing column throws out of the
            // handler.
            string sid = drv.Row["sid"].ToString();
            string sql_group = drv.Row["sql_group"].ToString();
            string sql_name = drv.Row["sql_name"].ToString();

            // -------------
            // 検索してnullなし
            // -------------
            if (IsFavorite(sid) < 2)
            {
                // An IsFavorite result below 2 is treated as not registered, so no delete runs; 2
                // or more continues.
                errinfo.MsgShow(this, "すでに削除済みです");
                return;
            }

            // Only sqlText[0] is set before the array is passed to ExecuteNonQuery.
            string[] sqlText = new string[2];

            webservice ua = SetSqlServer();
            // A service error ends the method before any SQL is built.
            if (dbsvex.IsServiceError(ua)) return;

            // -------------------
            // SQL
            // -------------------
            sqlText[0] = " delete from dbb_favorite ";
            // Only user_id and sid restrict the delete, so every row for that user and sid is
            // removed, whatever its sql_group or sql_name.
            sqlText[0] += " where user_id = '" + SqlQuote(LoginID) + "'";
            // Values pass through SqlQuote, so a sid like a'b is sent as 'a''b'.
            sqlText[0] += " and   sid  = '" + SqlQuote(sid) + "'";

            try
            {
                // The confirmation comes after the service is created; finally disposes ua
                // on every path.
                if (MessageDelYesNo() != System.Windows.Forms.DialogResult.Yes) return;

                // CCursor is held only while the delete runs and its result message is shown.
                using ( CCursor cursor = new CCursor(this))
                {
                    ua.ExecuteNonQuery(sqlText);
                    if (dbsvex.IsServiceError(ua)) errinfo.MsgShow(this, ua);
                    else base.MessageInfo("お気に入りから削除しました。" + Environment.NewLine + "アプリケーションの再起動を行ってください。");
                    // Setting ua to null keeps finally from disposing it a second time.
                    ua.Dispose(); ua = null;
                }
            }
            catch (Exception ex)
            {
                errinfo.MsgShow(this, ex);
            }
            finally
            {
                // Covers the paths that skip the Dispose above: a declined confirmation or an
                // exception.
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
            // A null value becomes an empty string and each single quote is doubled, so "a'b"
            // becomes "a''b". This is only meaningful inside a single-quoted SQL literal.
            return (value ?? string.Empty).Replace("'", "''");
        }
        #endregion
    }
}
