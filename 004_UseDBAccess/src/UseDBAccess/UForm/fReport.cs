/*
 * Builds a print menu from menu-table rows plus rows read from ini files, lets the user pick
 * entries, runs each entry's extraction SQL into the grid and then hands the entry's SID to the
 * succession menu to print it. Callers set patient, ward, department and group through SetParam,
 * and optionally blank printing, before the form loads, because Load reads those fields. gSqlSet
 * is shared state: table 0 holds the menu rows bound to the list, and its last table holds the DB
 * connection definitions used to open data servers. The default printer is captured at load and
 * restored when the form closes after printing.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;
using SysKobo.Controls;
using SysKobo.Controls.DataGridMenu;
using System.IO;
using System.Drawing.Printing;
using UseDBAccess.USuccession;
using System.ComponentModel;
using UseDBAccess.Properties;

namespace UseDBAccess.UForm
{
    public partial class fReport : SysKobo.Forms.formViewBase
    {
        /// <summary>
        /// Ward code, used as a query parameter and added to the menu filter only when non-empty;
        /// set through SetParam.
        /// </summary>
        protected string strWard = string.Empty;
        protected string strDep = string.Empty;
        protected string strGroup = string.Empty;
        /// <summary>
        /// Patient number; when it is non-empty and numeric, IsPtNo sends runs through
        /// PrintOut_SelectGo1 instead of PrintOut_SelectGo2.
        /// </summary>
        protected string strPtNo = string.Empty;
        /// <summary>
        /// System default printer name captured in Load, so that closing paths can put the default
        /// back if it was changed.
        /// </summary>
        protected string strDefPrintName = string.Empty;
        /// <summary>
        /// When non-null, ChekString2 fills &lt;p&gt; placeholders from these values without
        /// showing the parameter dialog.
        /// </summary>
        public string[] AutoParam;
        /// <summary>
        /// Written as the first value of each access-log entry.
        /// </summary>
        protected int bAutoPrint = 0;
        private bool bBlankPrinting = false;
        /// <summary>
        /// Built in Load only when the connection's DBtype is above zero; the print paths pass the
        /// chosen entry's SID to menu.
        /// </summary>
        private MenuParam mmp;
        private SuccessionMenu menu;

        /// <summary>
        /// Filled by PrintOut_SelectList: table 0 is the menu list, and the last table holds the
        /// DBB_DBMS rows that SetDataServer looks up by DB_NO.
        /// </summary>
        private DataSet gSqlSet;
        /// <summary>
        /// Ini key holding the titles of the last fully printed selection, joined by commas, which
        /// are selected again on the next load.
        /// </summary>
        private string SelReport = "SelReport";
        /// <summary>
        /// Copied from the entry's SLIST column before a run; in PrintOut_SelectGo1, 0 selects only
        /// the first grid row and any other value selects every row.
        /// </summary>
        private int nSlist = 1;
        private int nPrintDB = 0;
        private string strPrintDB = string.Empty;
        /// <summary>
        /// RUNSQL value that exempts a row from the APP file check and does not trigger the
        /// invalid-command message.
        /// </summary>
        private string strZZZZ = "ZZZZ";
        /// <summary>
        /// True puts the list in MultiSimple mode; persisted under the ini key SelectMode.
        /// </summary>
        private bool bSelectMode = false;
        
        #region === init ==================================================

        /// <summary>
        /// Must be called before Load, which passes the flag on to the succession menu once it is
        /// created.
        /// </summary>
        public void SetBlankPrinting(bool b)
        {
            bBlankPrinting = b;
        }

        /// <summary>
        /// Stores the run parameters; call it before the form loads, because Load builds the menu
        /// filter and the title text from these fields.
        /// </summary>
        public void SetParam(string pPtno, string pWard, string pDep, string pGroup)
        {
            strPtNo = pPtno;
            strWard = pWard;
            strDep = pDep;
            strGroup = pGroup;
        }

        public fReport()
        {
            InitializeComponent();
            if (this.DesignMode)
                return;

            // Clears the designer placeholder text so that empty labels show until Load writes the
            // parameters.
            toolStripStatusLabel9.Text = string.Empty;
            toolStripStatusLabel1.Text = string.Empty;
        }

        private void fReport_Load(object sender, EventArgs e)
        {
            if (this.DesignMode)
                return;
            
            // nPrintDB indexes the semicolon-separated strPrintDB setting; for example "A;B" with
            // nPrintDB 1 gives "B". An index past the last part throws IndexOutOfRangeException
            // here.
            nPrintDB = SysKobo.Stdlib.Tool.atoi(Tool.GetAppSettings("nPrintDB","0",false));
            strPrintDB = Tool.GetAppSettings("strPrintDB", "DBB_PMENU", false).Split(';')[nPrintDB];
            // Restores the always-on-top state that the context menu saves.
            this.TopMost = iniFile.GetIniBool(this.Name, "TopMost", false);

            // The succession menu is wired only when this connection reports a DBtype above zero.
            if (this.SetDBParam("orcl_okitlhr").DBtype > 0)
            {
                mmp = new MenuParam(this, this.tabCon, dataGridView1, BaseTSSL, Sta.MenuLevel, false);
                menu = new SuccessionMenu(mmp, new object[] { 
                    Public.ps_user_id,
                    Public.ps_user_pass,
                    Public.ps_department,
                    Public.ps_professioncode,
                    Public.ps_patientno
                });
                menu.SetDBMS(this.SetDBParam("orcl_okitlhr"), this.SetDBParam("errorlog"));
                menu.SetContextSuccessionMenuStrip(dataGridView1);
                menu.SetBlankPrinting(bBlankPrinting);
            }
            ViewHelper = new SysKobo.Controls.DataGridViewHelper(this, null, GetImageList());
            ViewHelper.dataGridView_SetContextMenuStrip(dataGridView1);
            ViewHelper.dataGridView_RowPost(dataGridView1);
            // The grid panel is collapsed before the list is bound, so selection changes raised
            // while binding and restoring selections don't run any query in
            // listBox1_SelectedIndexChanged.
            splitContainer1.Panel2Collapsed = true;
            bSelectMode = iniFile.GetIniBool(this.Name, "SelectMode", false);
            // The selection mode must be set before PrintOut_SelectList restores several saved
            // selections; in single mode each SetSelected(n, true) replaces the previous one.
            SetSelectionMode();
            PrintOut_SelectList(strGroup);
            if (IsPtNo())
                this.Text += string.Format("  ({0}) {1}", strPtNo, Sta.g_PATIENTNAME);
            // Captured after the menu setup, as the printer to restore when the form closes after
            // printing.
            strDefPrintName = GetDefaultPrinter();
            toolStripStatusLabel9.Text = string.Format("{0} {1} {2} {3}", strPtNo, strWard, strDep, strGroup);
        }

        /// <summary>
        /// Both checks are needed: for example "00123" selects the patient path, while "" or "A12"
        /// selects the SQL-table path.
        /// </summary>
        private bool IsPtNo()
        {
            if (Tool.IsNoEmpty(strPtNo) && Tool.IsNumeric(strPtNo))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a quoted SQL literal; for example
        /// O'Neil becomes O''Neil. Null gives an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            if (value == null)
                return string.Empty;
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns the joining word followed by a parenthesized OR filter. A menu row passes when
        /// all five code columns are null, which is the only way coalesce yields null, or when any
        /// code column contains the current branch, profession, user, department or ward value.
        /// PostgreSQL gets strpos and other DBMSs get instr, each returning 0 when the value is not
        /// found.
        /// </summary>
        private string SelectMenu_Where(websqlcmd wSrv, string strSetuzoku)
        {
            string strSelect = strSetuzoku + " (";

            if (wSrv.DBType == DBparam.DBT.PostgreSQL)
            {
                strSelect += " coalesce( hpcode , pcode , ucode , depcode , wardcode ) is null ";
                strSelect += string.Format(" or strpos( hpcode,  '{0}') > 0", SqlText(Public.ps_mainbranch));
                strSelect += string.Format(" or strpos( pcode,   '{0}') > 0", SqlText(Public.ps_professioncode));
                strSelect += string.Format(" or strpos( ucode,   '{0}') > 0", SqlText(Public.ps_user_id));

                // Department and ward tests are added only when set, so an empty parameter never
                // matches rows through those columns.
                if (Tool.IsNoEmpty(strDep))
                    strSelect += string.Format(" or strpos( depcode, '{0}') > 0", SqlText(strDep));
                if (Tool.IsNoEmpty(strWard))
                    strSelect += string.Format(" or strpos( wardcode,'{0}') > 0", SqlText(strWard));
            }
            else
            {
                strSelect += " coalesce( hpcode , pcode , ucode , depcode , wardcode ) is null ";
                strSelect += string.Format(" or instr( hpcode,  '{0}') > 0", SqlText(Public.ps_mainbranch));
                strSelect += string.Format(" or instr( pcode,   '{0}') > 0", SqlText(Public.ps_professioncode));
                strSelect += string.Format(" or instr( ucode,   '{0}') > 0", SqlText(Public.ps_user_id));

                if (Tool.IsNoEmpty(strDep))
                    strSelect += string.Format(" or instr( depcode, '{0}') > 0", SqlText(strDep));
                if (Tool.IsNoEmpty(strWard))
                    strSelect += string.Format(" or instr( wardcode,'{0}') > 0", SqlText(strWard));
            }

            strSelect += " ) ";

            return strSelect;
        }

        /// <summary>
        /// Queries the visible menu rows and the DBMS definitions in one fill, adds rows from ini
        /// files, drops rows whose APP file is absent, then binds the list and reselects the saved
        /// titles. Errors are shown in a message and leave the list as it was.
        /// </summary>
        private void PrintOut_SelectList(string sGroup)
        {
            string[] strCmd = new string[2];

            using (new CCursor(this))
            {
                using (websqlcmd wSrv2 = this.SetDataServer("orcl_okitlhr", ""))
                {
                    if (wSrv2.IsServiceError())
                    {
                        errinfo.MsgShow(this, wSrv2);
                        return;
                    }

                    try
                    {
                        strCmd[0] = " select * from DBB_PMENU ";

                        // An empty group or one longer than 10 characters lists only rows with no
                        // GROUPS value; otherwise GROUPS must contain the group text, so "A" also
                        // matches "AB".
                        if (string.IsNullOrEmpty(sGroup) || sGroup.Length > 10)
                            strCmd[0] += " where GROUPS is null ";
                        else
                            strCmd[0] += " where GROUPS like '%" + SqlText(sGroup) + "%' ";

                        strCmd[0] += SelectMenu_Where(wSrv2, "and");
                        strCmd[0] += " and MLEVEL <= " + Sta.MenuLevel.ToString();
                        strCmd[0] += " and UMUFLG > 0 ";
                        strCmd[0] += " and RUNSQL is not null ";
                        strCmd[0] += " and TITLE is not null ";
                        strCmd[0] += " order by SID ";

                        // Second command, returned as gSqlSet's last table; the suffix from
                        // GetDBKbn picks which DBMS definition table is read.
                        strCmd[1] = string.Format(" select * from DBB_DBMS{0} ", dbsvex.GetDBKbn());
                        gSqlSet = wSrv2.fill(strCmd);
                        if (wSrv2.IsServiceError())
                        {
                            errinfo.MsgShow(this, wSrv2);
                            return;
                        }

                        // Ini rows are added after the SQL filters, so the group, level and flag
                        // conditions above don't apply to them; the APP check below does.
                        GetIniMenu("pMenu");

                        // Walks backwards so that removing a row does not shift the rows still to
                        // be visited.
                        for (int i = gSqlSet.Tables[0].Rows.Count - 1; i >= 0; i--)
                        {
                            System.Data.DataRow dr = gSqlSet.Tables[0].Rows[i];
                            if (string.IsNullOrEmpty(dr["APP"].ToString()) == false &&
                                dr["RUNSQL"].ToString() != strZZZZ)
                            {
                                string strApp = dr["APP"].ToString();
                                strApp = Tool.PathReplace(strApp);
                                // Rows whose resolved APP path does not exist are removed from the
                                // list; rows with an empty APP or the strZZZZ RUNSQL value are
                                // kept.
                                if (!File.Exists(strApp))
                                {
                                    gSqlSet.Tables[0].Rows.Remove(dr);
                                    continue;
                                }
                            }
                        }

                        if (gSqlSet.Tables[0].Rows.Count > 0)
                        {
                            // Items follow the DataTable's row order, and the print and preview
                            // handlers rely on that by reading Rows[i] for list index i.
                            listBox1.DataSource = gSqlSet.Tables[0];
                            listBox1.DisplayMember = "TITLE";
                            listBox1.ValueMember = "RUNSQL";
                            // Clears the first item, which binding selects by default, so that
                            // only saved titles end up selected.
                            listBox1.SetSelected(0, false);

                            // The saved value starts with a comma, for example ",A,B", and the
                            // empty first part is skipped. FindString selects the first item whose
                            // text starts with the saved title, ignoring case.
                            string[] sSelitem = iniFile.GetIniString(this.Name, SelReport, "").Split(',');
                            foreach (string s in sSelitem)
                            {
                                if (string.IsNullOrEmpty(s) == false)
                                {
                                    int n = listBox1.FindString(s);
                                    if (n >= 0)
                                        listBox1.SetSelected(n, true);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errinfo.MsgShow(this, ex);
                    }
                }
            }
        }

        //メニューの登録項目を　iniファイルから追加する。
        private void GetIniMenu(string menudir)
        {
            // Scans the INI folder under the personal path, subfolders included; a missing folder
            // throws DirectoryNotFoundException, which the caller's catch reports.
            string path = Path.Combine(Tool.GetPersonalPath(), "INI");
            var dirs = new DirectoryInfo(path);
            var ff = dirs.GetFiles($"{menudir}*.ini", SearchOption.AllDirectories);
            IniFileHandler IF;
            foreach (var f in ff)
            {
                IF = new IniFileHandler(f.FullName);
                // Each file lists section names in Keys, separated by semicolons; each named
                // section describes one menu row, with ini keys matching column names.
                var keys = IF.GetIniString(menudir + "Item", "Keys", "").Split(';');

                foreach (var k in keys)
                {
                    Console.WriteLine(k);
                    DataRow dr = gSqlSet.Tables[0].NewRow();
                    int itemcnt = 0;
                    foreach (DataColumn dc in dr.Table.Columns)
                    {
                        // Only ini keys that match a column of the menu table are read; other keys
                        // in the section are ignored.
                        string value = IF.GetIniString(k, dc.ColumnName, "");
                        if (string.IsNullOrEmpty(value) == false)
                        {
                            dr[dc.ColumnName] = value;
                            itemcnt += 1;
                            Console.WriteLine("{0} = {1}", dc.ColumnName, value);
                        }
                    }
                    // A row is kept only when more than three of its columns were filled; for
                    // example TITLE, RUNSQL, SID and APP make four and the row is added, while
                    // three values drop it.
                    if (itemcnt > 3)
                        gSqlSet.Tables[0].Rows.Add(dr);
                }
            }
        }
        private void PrintOut_SelectList2(string sGroup)
        {
            string[] strCmd = new string[2];

            using (new CCursor(this))
            {
                using (websqlcmd wSrv2 = this.SetDataServer("orcl_okitlhr", ""))
                {
                    if (wSrv2.IsServiceError())
                    {
                        errinfo.MsgShow(this, wSrv2);
                        return;
                    }

                    try
                    {
                        strCmd[0] = " select * from DBB_PMENU ";

                        if (string.IsNullOrEmpty(sGroup) || sGroup.Length > 10)
                            strCmd[0] += " where GROUPS is null ";
                        else
                            strCmd[0] += " where GROUPS like '%" + SqlText(sGroup) + "%' ";

                        strCmd[0] += SelectMenu_Where(wSrv2, "and");
                        strCmd[0] += " and MLEVEL <= " + Sta.MenuLevel.ToString();
                        strCmd[0] += " and UMUFLG > 0 and SLIST > 0 ";
                        strCmd[0] += " and RUNSQL is not null ";
                        if (wSrv2.DBType != DBparam.DBT.MongoDB)
                            strCmd[0] += " and RUNSQL <> '' ";
                        strCmd[0] += " order by SID ";

                        strCmd[1] = string.Format(" select * from DBB_DBMS{0} ", dbsvex.GetDBKbn());
                        gSqlSet = wSrv2.fill(strCmd);
                        if (wSrv2.IsServiceError())
                        {
                            errinfo.MsgShow(this, wSrv2);
                            return;
                        }

                        GetIniMenu("pMenu");

                        for (int i = gSqlSet.Tables[0].Rows.Count - 1; i >= 0; i--)
                        {
                            System.Data.DataRow dr = gSqlSet.Tables[0].Rows[i];
                            if (string.IsNullOrEmpty(dr["APP"].ToString()) == false &&
                                dr["RUNSQL"].ToString() != strZZZZ)
                            {
                                string strApp = dr["APP"].ToString();
                                strApp = Tool.PathReplace(strApp);
                                if (!File.Exists(strApp))
                                {
                                    gSqlSet.Tables[0].Rows.Remove(dr);
                                    continue;
                                }
                            }
                        }

                        if (gSqlSet.Tables[0].Rows.Count > 0)
                        {
                            listBox1.DataSource = gSqlSet.Tables[0];
                            listBox1.DisplayMember = "TITLE";
                            listBox1.ValueMember = "RUNSQL";
                            listBox1.SetSelected(0, false);

                            string[] sSelitem = iniFile.GetIniString(this.Name, SelReport, "").Split(',');
                            foreach (string s in sSelitem)
                            {
                                if (string.IsNullOrEmpty(s) == false)
                                {
                                    int n = listBox1.FindString(s);
                                    if (n >= 0)
                                        listBox1.SetSelected(n, true);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errinfo.MsgShow(this, ex);
                    }
                }
            }
        }
        #endregion

        #region === button process ========================================

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Puts back the default printer captured in Load if the current default differs from
            // it.
            if (strDefPrintName != GetDefaultPrinter())
                SetDefaultPrinter(strDefPrintName);
            this.Close();
        }

        /// <summary>
        /// A new PrintDocument starts on the system default printer, so its PrinterName is the
        /// current default.
        /// </summary>
        private string GetDefaultPrinter()
        {
            PrintDocument pd = new PrintDocument();
            return pd.PrinterSettings.PrinterName;
        }

        public void SetDefaultPrinter(string printerName)
        {
            // Late-bound COM call through the WScript.Network ProgID; if that ProgID is not
            // registered, the type is null and CreateInstance throws.
            Type wshType = Type.GetTypeFromProgID("WScript.Network");
            object wshObj = Activator.CreateInstance(wshType);

            wshType.InvokeMember("SetDefaultPrinter", System.Reflection.BindingFlags.InvokeMethod,
                     null, wshObj, new object[] { printerName });
        }

        /// <summary>
        /// 印刷ボタン押下
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            int nPrintOut = 0;
            string strPrintOut = string.Empty;
            if (listBox1.SelectedItems.Count < 1)
            {
                MessageInfo("帳表名を選択してください。");
                return;
            }

            // The fReport app setting holds comma-separated process names; printing is refused
            // while any of them is running, and the message names the first match.
            string[] checkApp = Tool.GetAppSettings("fReport", "",false).Split(',');

            foreach (string item in checkApp)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    Process[] ps = Process.GetProcessesByName(item);
                    if (ps.Length > 0)
                    {
                        string s = $"{ps[0].ProcessName} を終了してから再度実行してください。";
                        MessageInfo(s);
                        return;
                    }
                }
            }

            // Each selected index is mapped to the bound table row with the same index;
            // listBox1.Tag is set first because ChekString2 and the run methods read the title
            // from it.
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                if (listBox1.GetSelected(i))
                {
                    DataRow drv = ((DataTable)listBox1.DataSource).Rows[i];
                    // Builds a list with a leading comma, for example ",A,B", which becomes the
                    // saved selection.
                    strPrintOut = strPrintOut + "," + drv["TITLE"].ToString();
                    listBox1.Tag = drv["TITLE"].ToString();

                    if (PrintOut(sender, e, drv))
                        nPrintOut++;
                }
            }

            // Cleanup runs only when every selected entry printed; if any entry failed or was
            // cancelled, the printer is not restored, the selection is not saved and the form
            // stays open.
            if (listBox1.SelectedItems.Count == nPrintOut)
            {
                if (strDefPrintName != GetDefaultPrinter())
                    SetDefaultPrinter(strDefPrintName);
                iniFile.WriteIniString(this.Name, SelReport, strPrintOut);
                ToolStripButton tsb = sender as ToolStripButton;
                // The designer routes toolStripButton5, the print-and-close button, to this
                // handler too, so only that sender closes the form.
                if(tsb.Name == "toolStripButton5")
                this.Close();
            }
        }

        /// <summary>
        /// 中身の表示
        /// </summary>
        private bool PrintOut(object sender, EventArgs e, DataRow dr)
        {
            bool bRet = false;
            // RUNSQL holds two comma-separated parts; for example "12,5" gives ["12","5"]. The
            // patient path treats part 0 as a numeric SQL id and part 1 as a data-server name; the
            // other path treats them as SQL_GROUP and SQL_NAME.
            string[] strRunSQL = dr["RUNSQL"].ToString().Split(',');

            if (strRunSQL.Length < 2)
            {
                // A single-part RUNSQL is reported as an invalid command unless it is the strZZZZ
                // value, which returns false silently.
                if (strRunSQL[0] != strZZZZ)
                    MessageInfo("抽出コマンドが不正です");
                return false;
            }

            // Set here because PrintOut_SelectGo1 reads nSlist to decide which grid rows to
            // select.
            nSlist = SysKobo.Stdlib.Tool.atoi(dr["SLIST"].ToString());

            if (IsPtNo())
                bRet = PrintOut_SelectGo1(sender, e, strRunSQL, true);
            else
                bRet = PrintOut_SelectGo2(sender, e, strRunSQL, true);
    
            return bRet;
        }

        /// <summary>
        /// Patient path: builds the SQL through DBAccess from the numeric SQL id and the four
        /// parameters, lets ChekString2 resolve placeholders, fills the grid, and when bPrint is
        /// true asks the succession menu to print the entry whose title is in listBox1.Tag. Returns
        /// true only after that hand-off.
        /// </summary>
        private bool PrintOut_SelectGo1(object sender, EventArgs e, string[] strRunSQL, bool bPrint = false)
        {
            bool bRet = false;

            websqlcmd wSrv2Env = this.SetDataServer("orcl_okitlhr", "");
            if (wSrv2Env.IsServiceError())
            {
                errinfo.MsgShow(this, wSrv2Env);
                return false;
            }

            // Part 1 of RUNSQL names the data server that the extraction SQL runs against.
            websqlcmd wSrv2Data = this.SetDataServer(strRunSQL[1], "");
            if (wSrv2Data.IsServiceError())
            {
                errinfo.MsgShow(this, wSrv2Data);
                return false;
            }

            using (wSrv2Env)
            using (wSrv2Data)
            using (new CCursor(this))
            {
                using (websqlcmd wSrv3 = this.SetDataServer("errorlog", ""))
                {
                    try
                    {
                        DBAccess dbacs = new DBAccess(this, wSrv2Env, wSrv2Data);
                        string dbSql = dbacs.wBrowserSQLData2(this, Tool.atoi(strRunSQL[0]), new string[] { strPtNo, strWard, strDep, strGroup });
                        string t = ChekString2(dbSql, listBox1.Tag.ToString());
                        // An empty string means the parameter dialog was cancelled, so nothing is
                        // queried or printed.
                        if (t == string.Empty)
                            return false;

                        dbSql = t;

                        Application.DoEvents();

                        // Called with the final SQL before the fill, ahead of the grid being set.
                        ViewHelper.ColumnsHideSQLCommand(dataGridView1, dbSql);
                        DataSet dset = wSrv2Data.fillParam(dbSql, strPtNo, strWard, strDep, strGroup);
                        if (wSrv2Data.IsServiceError())
                        {
                            errinfo.MsgShow(this, wSrv2Data);
                            return false;
                        }

                        if (dset.Tables[0].Rows.Count > 0)
                        {
                            ViewHelper.SetDataGridView(dataGridView1, dset.Tables[0].Copy(), string.Empty, true);

                            // Makes the first cell current before the selection rows are applied.
                            dataGridView1.CurrentCell = dataGridView1[0, 0];
                            if (nSlist == 0)
                                dataGridView1.Rows[0].Selected = true;
                            else
                            {
                                // choice 全部選択
                                for (int j = 0; j < dataGridView1.Rows.Count; j++)
                                    dataGridView1.Rows[j].Selected = true;
                            }

                            if (bPrint)
                            {
                                DataTable dt = gSqlSet.Tables[0];
                                // Keying the menu table by TITLE lets Find locate the entry;
                                // duplicate titles make this assignment throw, and the catch below
                                // shows the error.
                                dt.PrimaryKey = new DataColumn[] { dt.Columns["TITLE"] };

                                DataRow dr = dt.Rows.Find(listBox1.Tag.ToString());

                                if (dr != null)
                                {
                                    // A throwaway menu item carrying the entry's SID as Tag is
                                    // passed to the succession menu's click handler as if that
                                    // menu item had been clicked.
                                    ToolStripMenuItem tsmi = new ToolStripMenuItem();
                                    tsmi.Tag = dr["SID"].ToString();
                                    menu.tsmiAppUser_Click(tsmi, e);

                                    bRet = true;
                                    AccessLog(wSrv3,
                                        bAutoPrint.ToString(),
                                        "0",
                                        strRunSQL[0],
                                        dr["RUNSQL"].ToString() + " " + strPtNo,
                                        strRunSQL[0] + " " + listBox1.Tag.ToString(),
                                        Public.ps_user_id);
                                }
                            }
                        }
                        else
                            errinfo.MsgShow(this, "該当データなし");
                    }
                    catch (System.Exception ex)
                    {
                        errinfo.MsgShow(this, ex);
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Non-patient path: reads the stored SQL from DBB_SQL by group and name, opens the data
        /// server named by SQL_NAME's first character, resolves parameters and user tokens, logs
        /// the command, fills the grid and, when bPrint is true, hands the entry's SID to the
        /// succession menu.
        /// </summary>
        private bool PrintOut_SelectGo2(object sender, EventArgs e, string[] strRunSQL, bool bPrint = false)
        {
            bool bRet = false;
            string[] strCmd = new string[1];

            using (new CCursor(this))
            {
                using (websqlcmd wSrv = this.SetDataServer("orcl_okitlhr", ""))
                {
                    using (websqlcmd wSrv3 = this.SetDataServer("errorlog", ""))
                    {
                        try
                        {
                            strCmd[0] = " select * from DBB_SQL where SQL_GROUP = '" + SqlText(strRunSQL[0]) + "' ";
                            strCmd[0] += " and  SQL_NAME = '" + SqlText(strRunSQL[1]) + "' ";
                            strCmd[0] += " and  SQL_DEL = 0 ";

                            DataSet dset = wSrv.fill(strCmd);
                            if (wSrv.IsServiceError())
                            {
                                errinfo.MsgShow(this, wSrv);
                                return false;
                            }

                            // No active row for this group and name is written to the trace log
                            // and shown to the user.
                            if (dset.Tables[0].Rows.Count < 1)
                            {
                                string sTag = "SQLの取得に失敗しました";
                                wSrv3.OutTraceLog(System.Reflection.MethodBase.GetCurrentMethod().Name, sTag);
                                errinfo.MsgShow(this, sTag);
                                return false;
                            }

                            DataRow dr = dset.Tables[0].Rows[0];
                            webservice wSrv2Data = SetDataServer(dr["SQL_NAME"].ToString());
                            if (wSrv2Data == null)
                            {
                                errinfo.MsgShow(this, wSrv2Data);
                                return false;
                            }
                            else if (wSrv2Data.IsServiceError())
                            {
                                errinfo.MsgShow(this, wSrv2Data);
                                return false;
                            }

                            // The stored command is split over three columns; each part goes
                            // through ToEDString and the parts are joined with newlines.
                            strCmd[0] = Tool.ToEDString(dr["SQL_CMD"].ToString()) + Environment.NewLine +
                                Tool.ToEDString(dr["SQL_CMD2"].ToString()) + Environment.NewLine +
                                Tool.ToEDString(dr["SQL_CMD3"].ToString());

                            string t = ChekString2(strCmd[0], listBox1.Tag.ToString());
                            if (t == string.Empty)
                                return false;
                            strCmd[0] = Tool.UserReplace(t);

                            // The access log entry is written before the query runs, so it records
                            // attempts whose fill fails.
                            AccessLog(wSrv3,
                                bAutoPrint.ToString(),
                                "0",
                                strRunSQL[0],
                                strCmd[0],
                                strRunSQL[0] + " " + listBox1.Tag.ToString(),
                                Public.ps_user_id);

                            Application.DoEvents();

                            ViewHelper.ColumnsHideSQLCommand(dataGridView1, strCmd[0]);

                            DataSet dsetdata = wSrv2Data.fill(strCmd);

                            if (wSrv2Data.IsServiceError())
                            {
                                errinfo.MsgShow(this, wSrv2Data);
                                return false;
                            }

                            // Unlike the patient path, the grid is replaced even when the result
                            // is empty, so an empty result clears the previous preview before the
                            // no-data message.
                            ViewHelper.SetDataGridView(dataGridView1, dsetdata.Tables[0].Copy(), dr["SQL_NAME"].ToString(), true);
                            int n = dsetdata.Tables[0].Rows.Count;
                            if (n > 0)
                            {
                                dataGridView1.CurrentCell = dataGridView1[0, 0];
                                // The first row is selected only when exactly one row came back;
                                // nSlist plays no part on this path.
                                if (n < 2)
                                    dataGridView1.Rows[0].Selected = true;

                                if (bPrint)
                                {
                                    DataTable dt = gSqlSet.Tables[0];
                                    dt.PrimaryKey = new DataColumn[] { dt.Columns["TITLE"] };

                                    DataRow dr2 = dt.Rows.Find(listBox1.Tag.ToString());

                                    if (dr2 != null)
                                    {
                                        ToolStripMenuItem tsmi = new ToolStripMenuItem();
                                        tsmi.Tag = dr2["SID"].ToString();
                                        menu.tsmiAppUser_Click(tsmi, e);

                                        bRet = true;
                                    }
                                }
                            }
                            else
                                errinfo.MsgShow(this, "該当データなし");
                        }
                        catch (Exception ex)
                        {
                            wSrv3.OutTraceLog(System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                            errinfo.MsgShow(this, ex);
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Builds a data server from the DBMS definition table, which is gSqlSet's last table. The
        /// key is the first character of sqlNo, so "3ABC" looks up DB_NO "3". An empty sqlNo makes
        /// Substring throw, and an unmatched key returns null.
        /// </summary>
        private webservice SetDataServer(string sqlNo)
        {
            errinfo.Clear(false);
            if (gSqlSet.Tables.Count > 0)
            {
                int t = gSqlSet.Tables.Count - 1;
                DataTable dt = gSqlSet.Tables[t];
                dt.PrimaryKey = new DataColumn[] { dt.Columns["DB_NO"] };

                DataRow dr = dt.Rows.Find(sqlNo.Substring(0, 1));

                if (dr != null)
                {
                    DBparam DP = new DBparam(0, "", "", "", "", "");
                    DP.DBtype = Tool.atoi(dr["DB_TYPE"].ToString());
                    DP.ConnectType = Tool.atoi(dr["DB_CONNECT"].ToString());
                    DP.Driver = dr["DB_DRIVER"].ToString();

                    DP.Server = dr["DB_HOST"].ToString();
                    DP.Database = dr["DB_NAME"].ToString();
                    DP.Database = Tool.PathReplace(DP.Database);
                    DP.Uid = dr["DB_UID"].ToString();
                    DP.Pwd = dr["DB_PWD"].ToString();
                    // For SQLite connections the stored password is passed through ChangeParam
                    // before use.
                    if (dbsvex.IsSQLite(DP))
                    {
                        DP.Pwd = dbsvex.ChangeParam(DP.Pwd, true, false);
                    }
                    DP.TimeOut = Tool.atoi(dr["db_timeout"].ToString());
                    DP.Url = webservice.SetDefaultUrlFile(dr["DB_URL"].ToString(), 1);

                    return new webservice(this, DP, elds);
                }
            }
            return null;
        }
        /// <summary>
        /// Applies ReplaceSqlParam, then, if the SQL contains &lt;p&gt;...&lt;/p&gt; placeholders,
        /// resolves them through formViewParam: interactively when AutoParam is null, otherwise
        /// from AutoParam without a dialog. Returns string.Empty when the dialog is not confirmed,
        /// which callers treat as a stop.
        /// </summary>
        public string ChekString2(string sql, string title)
        {
            string tSql = ReplaceSqlParam(sql);
            if (ChekString(tSql, "<p>", "</p>"))
            {
                using (formViewParam dlg = new formViewParam())
                {
                    dlg.form_Init(iniFile.iniFileName, true);
                    // Key data is prepared and the form's settings are copied into the dialog
                    // before the SQL and title are handed to it.
                    CreateKeyData(1);
                    ThisToForm(dlg);

                    dlg.sql = tSql;
                    dlg.idx = 0;
                    dlg.idstring = title;
                    if (AutoParam == null)
                    {
                        if (dlg.ShowDialog(this) != DialogResult.OK)
                            return string.Empty;
                    }
                    else
                    {
                        dlg.SetArrayParam();
                        dlg.SetAutoParam(AutoParam);
                        dlg.ReplaceSql(true);
                    }
                    tSql = dlg.sql;
                }
            }
            return tSql;
        }
        #endregion

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens Explorer on a folder under the personal path; if that folder does not
                // exist, the PrinterList app setting supplies the target, and that setting
                // defaults to the same path.
                string strWk = Tool.GetPersonalPath() + "\\プリンター.{2227A280-3AEA-1069-A2DE-08002B30309D}";
                if (!Directory.Exists(strWk))
                    strWk = Tool.GetAppSettings("PrinterList", strWk,false);
                Process.Start("explorer.exe", strWk);
            }
            catch (Exception ex)
            {
                errinfo.MsgShow(this, ex);
            }
        }

        private void 最上位表示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles always-on-top and saves it under TopMost, which Load reads back.
            this.TopMost = !this.TopMost;
            iniFile.WriteIniString(this.Name, "TopMost", this.TopMost.ToString());
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // The check marks are refreshed just before the menu opens, so they match the current
            // state.
            最上位表示ToolStripMenuItem.Checked = this.TopMost;
            一覧表示ToolStripMenuItem.Checked = !splitContainer1.Panel2Collapsed;
            複数選択ToolStripMenuItem.Checked = bSelectMode;
        }

        private void 一覧表示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shows or hides the preview grid. Showing it forces single selection, because a list
            // selection then runs a preview, but the SelectMode ini value is not rewritten.
            splitContainer1.Panel2Collapsed = !splitContainer1.Panel2Collapsed;
            if (!splitContainer1.Panel2Collapsed)
            {
                bSelectMode = false;
                SetSelectionMode();
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Previews only while the grid panel is visible; otherwise selecting an item just
            // marks it for printing.
            if (!splitContainer1.Panel2Collapsed)
            {
                if (listBox1.SelectedItems.Count < 1)
                {
                    MessageInfo("選択内容が不正です");
                    return;
                }

                string[] strRunSQL = null;
                for (int i = 0; i < listBox1.Items.Count; i++)
                {
                    if (listBox1.GetSelected(i))
                    {
                        DataRow drv = ((DataTable)listBox1.DataSource).Rows[i];
                        strRunSQL = drv["RUNSQL"].ToString().Split(',');
                        // A selected entry whose RUNSQL has fewer than two parts ends the handler
                        // without a preview.
                        if (strRunSQL.Length < 2)
                            return;

                        listBox1.Tag = drv["TITLE"].ToString();
                    }
                }

                // bPrint keeps its default of false here, so the entry is only shown in the grid
                // and not sent to the printer.
                if (IsPtNo())
                    PrintOut_SelectGo1(sender, e, strRunSQL);
                else
                    PrintOut_SelectGo2(sender, e, strRunSQL);
            }
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            using (formCustom dlg = new formCustom())
            {
                dlg.form_Init(iniFile.iniFileName, true);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // After the dialog is confirmed, the saved colors are applied to the form and
                    // the status strip is given the same background.
                    SysKobo.Stdlib.ColorInfo.SetFormColor(this, iniFile, false);
                    statusStrip1.BackColor = this.BackColor;
                }
            }
        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            bool bRunSql = false;
            string[] strRunSQL;
            if (listBox1.SelectedItems.Count > 0)
            {
                strRunSQL = listBox1.SelectedValue.ToString().Split(',');
                int nn = listBox1.SelectedIndex;
                nSlist = SysKobo.Stdlib.Tool.atoi(((DataTable)listBox1.DataSource).Rows[nn]["SLIST"].ToString());
            }
            else
            {
                MessageInfo("選択内容が不正です");
                return;
            }

            if (IsPtNo())
                bRunSql = PrintOut_SelectGo1(sender, e, strRunSQL, true);
            else
                bRunSql = PrintOut_SelectGo2(sender, e, strRunSQL, true);
            
            if (bRunSql)
            {
                if (strDefPrintName != GetDefaultPrinter())
                    SetDefaultPrinter(strDefPrintName);
                this.Close();
            }
        }

        /// <summary>
        /// MultiSimple lets each click toggle an item; One allows a single selection.
        /// </summary>
        private void SetSelectionMode()
        {
            if (bSelectMode)
                listBox1.SelectionMode = SelectionMode.MultiSimple;
            else
                listBox1.SelectionMode = SelectionMode.One;
        }

        private void 複数選択ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles multi-select and saves it under SelectMode, which Load reads back.
            bSelectMode = !bSelectMode;
            SetSelectionMode();
            iniFile.WriteIniString(this.Name, "SelectMode", bSelectMode.ToString());
        }
    }
}
