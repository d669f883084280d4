/*
 * Builds a right-click menu for a DataGridView from rows of the DBB_PMENU table, and runs the
 * chosen entry against the grid's current or selected rows. SetContextSuccessionMenuStrip loads
 * the menu rows into gdSet, creates hidden items that carry each row's sid, and hooks the Opening
 * handler. On every open, that handler shows only the items whose level and required columns fit
 * the grid. A click looks the row up again by sid, resolves a template file and has MenuToOffice
 * set up the print settings from the row. It then either hands off to Word or Excel output, or
 * starts an external program with values taken from the grid. gdSet, _printInfo and mp are shared
 * by all these steps, so the menu must be built before an open or a click can do anything.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using OfficeWorker;

using DataGridMenu = SysKobo.Controls.DataGridMenu;
using SysKobo.DBService;
using SysKobo.Stdlib;

namespace UseDBAccess.USuccession
{
    /// <summary>
    /// 引き継ぎ用データ作成メニュー
    /// </summary>
    public partial class SuccessionMenu : DataGridMenu.DataGridMenu
    {
        /// <summary>
        /// Reads ini settings: the four report printer names at construction, the per-entry default
        /// printer on each click, and the TmpFileDel switch when binary cells are written to files.
        /// </summary>
        IniFileHandler iniFile;
        /// <summary>
        /// Supplies the print settings and the Word and Excel helpers; its SetGlobalParam is called
        /// with the chosen menu row before every output.
        /// </summary>
        MenuToOffice _menuToOffice;
        WordControl _wordControl;
        ExcelControl _excelControl;

        /// <summary>
        /// Print settings read throughout: nMatome, nGList and nSList pick the Word or Excel output
        /// routine, nPrint selects duplex and the printer reset after Word output, and OptionsSplit
        /// and ListRowSplit drive the Excel list layout.
        /// </summary>
        PrintInfo _printInfo;

        /// <summary>
        /// Column caption read from the app settings in the constructor.
        /// </summary>
        string PatientNoColumnsName = string.Empty;

        /// <summary>
        /// Patient number last computed by SetPatientNo or GetPatientno.
        /// </summary>
        string g_PATIENTNO = string.Empty;

        /// <summary>
        /// メニュー初期化処理
        /// </summary>
        /// <param name="imp">メニューモードパラメータ</param>
        /// <param name="args">オプション引数配列</param>
        /// <returns>なし</returns>
        public SuccessionMenu(DataGridMenu.MenuParam imp, params Object[] args)
        {
            // The menu parameters carry the owner form, the grid, the menu level and the string
            // parameter that every handler below reads.
            this.mp = imp;
            iniFile = new IniFileHandler();

            //---------------------------------
            // パラメータ取得
            //
            strParams = new string[args.Length];
            // Each option argument is turned into text with ToString, so a null argument throws
            // here. strParams is later used for the @@PARAMS3@@ and other user replacements, and
            // its length decides which Tool.UserReplace overload runs.
            for (int i = 0; i < args.Length; i++) {
                strParams[i] = args[i].ToString();
            }

            // The four report printer names come from the ini section named by
            // MenuToOffice.strUNAME, with an empty string when a key is missing.
            Sta.PrinterDuplex = iniFile.GetIniString(MenuToOffice.strUNAME, MenuToOffice.strPrinterRep1, "");
            Sta.PrinterLabel = iniFile.GetIniString(MenuToOffice.strUNAME, MenuToOffice.strPrinterRep2, "");
            Sta.PrinterUser1 = iniFile.GetIniString(MenuToOffice.strUNAME, MenuToOffice.strPrinterRep3, "");
            Sta.PrinterUser2 = iniFile.GetIniString(MenuToOffice.strUNAME, MenuToOffice.strPrinterRep4, "");

            // The print settings and the Word and Excel helpers are taken from this MenuToOffice
            // instance, so the output routines use the objects it holds.
            _menuToOffice = new MenuToOffice(imp.fOwner);
            _printInfo = _menuToOffice._printInfo;
            _wordControl = _menuToOffice._wordControl;
            _excelControl = _menuToOffice._excelControl;

            // Falls back to a built-in caption when the app setting is absent. SetPatientNo then
            // starts with an empty parameter, so g_PATIENTNO is derived from the option arguments.
            PatientNoColumnsName = Tool.GetAppSettings("PatientNoColumnsName", "患者番号", false);
            SetPatientNo(string.Empty);
        }

        public void SetPatientNo(string str)
        {
            // mp.strParam takes the given value. Tool.IsString receives it together with the
            // @@PARAMS3@@ text replaced from strParams, and its result becomes g_PATIENTNO;
            // GetPatientno uses the same rule when the grid has no patient column.
            mp.strParam = str;
            g_PATIENTNO = Tool.IsString(mp.strParam, Tool.UserReplace("@@PARAMS3@@", strParams));
        }

        public void SetBlankPrinting(bool b)
        {
            // Written into the print settings obtained from MenuToOffice, so it applies to output
            // started through that object.
            _printInfo.bBlankPrinting = b;
        }

        /// <summary>
        /// メニューのデータ取得
        /// </summary>
        /// <param name="wSrv">SQLサーバインスタンス</param>
        /// <returns>取得データセット</returns>
        private DataSet GetsMenuData(webservice wSrv)
        {
            // Two queries in one fill. Table 0 holds every menu entry ordered by group and sid;
            // table 1 holds each distinct non-empty group with its entry count. The Opening
            // handler and both click handlers rely on this table order.
            string[] strSQLs = new string[2];

            // SQL Server keeps nulls in gtitle and title, so this branch tests for null, while the
            // other branch compares against empty strings. In the first SQL Server query an entry
            // with a null group is kept and is later placed at the top level of the menu.
            if (wSrv.DBType == DBparam.DBT.SQLServer)
            {
                strSQLs[0] = "select * from DBB_PMENU ";
                // Every clause appended after the where text begins with "and", so
                // GetMenuData_Where must end with a condition.
                strSQLs[0] += GetMenuData_Where(wSrv);
                strSQLs[0] += " and ( gtitle is null or gtitle <> 'DUMMY' ) ";
                strSQLs[0] += " and  title is not null ";
                strSQLs[0] += " order by gtitle , sid";

                strSQLs[1] = "select gtitle, count(*) cc from DBB_PMENU ";
                strSQLs[1] += GetMenuData_Where(wSrv);
                strSQLs[1] += " and  title is not null ";
                strSQLs[1] += " and gtitle is not null ";
                strSQLs[1] += " and gtitle <> 'DUMMY' ";
                strSQLs[1] += " group by gtitle ";
                strSQLs[1] += " order by gtitle ";
            }
            else
            {
                strSQLs[0] = "select * from DBB_PMENU ";
                strSQLs[0] += GetMenuData_Where(wSrv);
                strSQLs[0] += " and  title <> '' ";
                strSQLs[0] += " and gtitle <> 'DUMMY' ";
                strSQLs[0] += " order by gtitle , sid";

                strSQLs[1] = "select gtitle, count(*) cc from DBB_PMENU ";
                strSQLs[1] += GetMenuData_Where(wSrv);
                strSQLs[1] += " and  title <> '' ";
                strSQLs[1] += " and gtitle <> '' ";
                strSQLs[1] += " and gtitle <> 'DUMMY' ";
                strSQLs[1] += " group by gtitle ";
                strSQLs[1] += " order by gtitle ";
            }
            // A service error is shown to the user, but the dataset is still returned; the caller
            // checks the service state again.
            DataSet ds = wSrv.fill(strSQLs);

            if (dbsvex.IsServiceError(wSrv)) {
                errinfo.MsgShow(mp.fOwner, wSrv);
            }

            return ds;
        }

        /// <summary>
        /// メニューのイベントを解除します。
        /// </summary>
        /// <param name="control">コントロール</param>
        /// <returns>なし</returns>
        public void DelContextSuccessionMenuStrip(Control control)
        {
            // Only the Opening handler is detached; the items stay in the strip. The control must
            // still have a context menu, or this throws.
            var scm = control.ContextMenuStrip;

            scm.Opening -= new CancelEventHandler(ContextMenu_SuccessionMenu_Opening);

        }
        /// <summary>
        /// メニューを開きます。
        /// </summary>
        /// <param name="control">コントロール</param>
        /// <returns>なし</returns>
        public void SetContextSuccessionMenuStrip(Control control)
        {
            // An existing context menu is extended rather than replaced, so items placed there by
            // other code stay in place.
            ContextMenuStrip cms = null;

            try
            {
                if (control.ContextMenuStrip == null)
                {
                    cms = new ContextMenuStrip();
                    cms.Name = "MilalioReportMenuStrip";
                    cms.AutoSize = true;
                }
                else
                {
                    cms = control.ContextMenuStrip;
                }

                //-----------------------------------------
                // DB接続
                using (webservice wSrv = SetSqlServer())
                {
                    // On a connection or query error the method returns early, but the finally
                    // block still attaches a newly created, possibly empty strip to the control.
                    if (dbsvex.IsServiceError(wSrv)) {
                        return;
                    }

                    // gdSet is kept as a field because the Opening handler and both click handlers
                    // read it later.
                    gdSet = GetsMenuData(wSrv);

                    if (dbsvex.IsServiceError(wSrv)) {
                        return;
                    }

                    //-------------------------------
                    // Menu 用 ini ファイル取得
                    //
                    GetIniMenu("pMenu");

                    // With no entries, nothing is added and no Opening handler is attached.
                    if (gdSet.Tables[0].Rows.Count > 0)
                    {
                        // One top-level item per group, named by gtitle so the Opening handler can
                        // find it by key. A group is only added when at least one entry of table 0
                        // belongs to it. Each call of this method adds the items and the handler
                        // again.
                        foreach (DataRow dr in gdSet.Tables[1].Rows)
                        {
                            ToolStripMenuItem tmi = new ToolStripMenuItem(dr["gtitle"].ToString());
                            tmi.Name = dr["gtitle"].ToString();

                            bool bSv = false;
                            foreach (DataRow dro in gdSet.Tables[0].Rows)
                            {
                                if (dr["gtitle"].ToString() == dro["gtitle"].ToString())
                                {
                                    ToolStripMenuItem sub = new ToolStripMenuItem(dro["title"].ToString());
                                    sub.Name = dro["title"].ToString();
                                    // The sid in Tag is the key the click handlers use to find
                                    // this entry's row again. Every item starts hidden; only the
                                    // Opening handler makes it visible.
                                    sub.Tag = dro["sid"].ToString();
                                    sub.Visible = false;
                                    sub.Click += new System.EventHandler(tsmiAppUser_Click);
                                    tmi.DropDownItems.Add(sub);
                                    bSv = true;
                                }
                            }
                            if (bSv)
                            {
                                cms.Items.Add(tmi);
                            }
                        }

                        // Entries without a group go straight onto the strip under their title.
                        foreach (DataRow dro in gdSet.Tables[0].Rows)
                        {
                            if (dro["gtitle"].ToString() == String.Empty)
                            {
                                ToolStripMenuItem sub = new ToolStripMenuItem(dro["title"].ToString());
                                sub.Name = dro["title"].ToString();
                                sub.Tag = dro["sid"].ToString();
                                sub.Visible = false;
                                sub.Click += new System.EventHandler(tsmiAppUser_Click);
                                cms.Items.Add(sub);
                            }
                        }

                        cms.Opening += new CancelEventHandler(ContextMenu_SuccessionMenu_Opening);
                    }
                }
            }
            catch (System.Exception e) {
                errinfo.MsgSet(e);
                return;
            }
            finally
            {
                // Runs on every path, including early returns and exceptions.
                if (control.ContextMenuStrip == null) {
                    control.ContextMenuStrip = cms;
                }
            }
        }

        /// <summary>
        /// ボタンメニューが開く時に選択肢の制限を行います。
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        /// <returns>なし</returns>
        private void ContextMenu_SuccessionMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs each time the strip opens, because which entries apply depends on the grid's
            // current columns and Tag.
            ContextMenuStrip cm = sender as ContextMenuStrip;
            if (cm == null) {
                return;
            }
            if (gdSet == null) {
                return;
            }

            try
            {
                ToolStripMenuItem tm = null;

                // An entry whose gtitle names a top-level item is looked up by title inside that
                // item's drop-down; otherwise it is looked up by title at the top level. An empty
                // gtitle finds no item by key, so ungrouped entries take the second path. Entries
                // that match no item are skipped.
                foreach (DataRow dr in gdSet.Tables[0].Rows)
                {
                    tm = cm.Items[dr["gtitle"].ToString()] as ToolStripMenuItem;
                    if (tm == null) {
                        tm = cm.Items[dr["TITLE"].ToString()] as ToolStripMenuItem;
                        if (tm == null) {
                            continue;
                        }
                    }
                    else
                    {
                        tm = (tm.DropDownItems[dr["TITLE"].ToString()] as ToolStripMenuItem);
                        if (tm == null) {
                            continue;
                        }
                    }

                    // Every matched item is first hidden and disabled, so no item stays visible
                    // from a previous open.
                    tm.Enabled = false;
                    tm.Visible = false;

                    // The entry's mlevel must not exceed the menu level; for example, mlevel 2
                    // shows at MenuLevel 2 or 3 but not at 1.
                    if (Tool.atoi(dr["mlevel"].ToString()) <= mp.MenuLevel)
                    {
                        string[] sList = dr["columns"].ToString().Split(',');
                        // A columns value of the form *,name ties the entry to a grid whose Tag
                        // text equals name; for example, *,Orders shows only when the grid Tag is
                        // Orders. Any other value lists column headers that must all be found.
                        if ((sList.Length > 1) && (sList[0] == "*") && (mp.dgv.Tag != null))
                        {
                            if (sList[1] == mp.dgv.Tag.ToString()) {
                                tm.Enabled = true;
                                tm.Visible = true;
                            }
                        }
                        else 
                        {
                            // The entry shows only when the count returned by IsHeaderText equals
                            // the number of listed columns; with columns a,b and a count of 1, it
                            // stays hidden.
                            int sCnt = IsHeaderText(mp.dgv, sList);
                            if (sCnt == sList.Length) {
                                tm.Enabled = true;
                                tm.Visible = true;
                            }
                            if (bWarningLogMenu) {
                                errinfo.WarningLog(this, string.Format("- {0} {1} {2} {3} {4}", tm.Text, sList.Length, sCnt, tm.Enabled, tm.Visible), "");
                            }
                        }
                    }
                }

                //
                // 検証終了の際に、アイテムの無いドロップダウンメニューは非表示にする
                HideDropDownItems(cm, gdSet.Tables[1]);
            }
            catch (Exception ex) {
                // Errors during the check are shown to the user. The opening is not cancelled, so
                // the items keep whatever state they had reached.
                errinfo.MsgShow(mp.fOwner, ex);
            }
        }

        /// <summary>
        /// ボタンメニューが開いた状態で 任意のアイテムが選択されたときの処理を行います。
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        /// <returns>なし</returns>
        public void tsmiAppUser_Click(Object sender, System.EventArgs e)
        {
            // Nothing happens on an empty grid or when no cell is current, because both click
            // paths read the current or selected rows.
            if ((mp.dgv.RowCount < 1) || (mp.dgv.CurrentCell == null)) {
                return;
            }

            // A single selected cell runs the entry for the current cell's row.
            if (mp.dgv.SelectedCells.Count == 1) {
                tsmiAppUser_Click1(sender, e);
                return;
            }

            // Otherwise the distinct row indices of the selected cells are collected, skipping
            // cells with negative indices. For cells in rows 7, 3 and 7, the sorted list is 3, 7,
            // and the entry runs with row 3 as its focus row.
            ArrayList alColumns = new ArrayList(300);
            ArrayList alRows = new ArrayList(300);
            foreach (DataGridViewCell cell in mp.dgv.SelectedCells)
            {
                if ((cell.ColumnIndex >= 0) && (cell.RowIndex >= 0))
                {
                    if (alColumns.Contains(cell.ColumnIndex) == false) {
                        alColumns.Add(cell.ColumnIndex);
                    }
                    if (alRows.Contains(cell.RowIndex) == false) {
                        alRows.Add(cell.RowIndex);
                    }
                }
            }

            int[] ColumnList = (int[])alColumns.ToArray(typeof(int));
            int[] RowList = (int[])alRows.ToArray(typeof(int));
            Array.Sort(ColumnList);
            Array.Sort(RowList);

            // The list can be empty when only cells with negative indices were selected.
            if (RowList.Length < 1) {
                return;
            }

            tsmiAppUser_Click2(sender, e, RowList);
        }

        /// <summary>
        /// テンプレートオフィスファイル名取得
        /// </summary>
        /// <param name="dr">データレコード</param>
        /// <returns>オフィスファイル名</returns>
        private string GetTemplateOfficeFileName(DataRow dr)
        {
            string strFileName = string.Empty;
            string templatepath = string.Empty;

            // ロード時テンプレートファイル確認
            strFileName = Tool.PathReplace(dr["app0"].ToString());

            // app0 is tried first, then app. Each name is checked as given, then with the base
            // folder prefixed by plain concatenation, which only works when the folder or the name
            // supplies the separator, then joined with Path.Combine, which adds a separator but
            // returns the name unchanged when it is rooted.
            if (Tool.IsNoEmpty(strFileName))
            {
                // Console trace of the candidate paths.
                Console.WriteLine("TempLate app0: {0} {1} {2}", strFileName, Tool.GetPersonalPath(), Path.Combine(Tool.GetPersonalPath(), strFileName));

                if (File.Exists(strFileName)) {
                    return strFileName;
                }

                templatepath = Tool.GetPersonalPath() + strFileName;
                if (File.Exists(templatepath)) {
                    return templatepath;
                }

                templatepath = Path.Combine(Tool.GetPersonalPath(), strFileName);
                if (File.Exists(templatepath)) {
                    return templatepath;
                }
            }

            // app is searched the same way against the program folder.
            strFileName = Tool.PathReplace(dr["app"].ToString());
            Console.WriteLine("TempLate app : {0} {1} {2}", strFileName, Tool.GetAppPath(), Path.Combine(Tool.GetAppPath(), strFileName));

            if (File.Exists(strFileName)) {
                return strFileName;
            }

            templatepath = Tool.GetAppPath() + strFileName;
            if (File.Exists(templatepath)) {
                return templatepath;
            }

            templatepath = Path.Combine(Tool.GetAppPath(), strFileName);
            if (File.Exists(templatepath)) {
                return templatepath;
            }

            // When no candidate exists, the unresolved app path is returned, and the caller treats
            // it as a Word, Excel or program path as it stands.
            return strFileName;
        }

        /// <summary>
        /// テンプレートオフィスファイルチェック
        /// </summary>
        /// <param name="strFile">ファイル名</param>
        /// <param name="bSelectedRows">ロードしたレコード全てか選択したレコード</param>
        /// <returns>フルパスファイル名またはNull</returns>
        public Object IsTemplateFile(string strFile, bool bSelectedRows = true)
        {
            // Uses the same search order as GetTemplateOfficeFileName for a single name: as given,
            // the personal folder concatenated and then combined, and the program folder
            // concatenated and then combined.
            bool bNotFound = false;
            Object oFile = strFile;

            // ロード時テンプレートファイル確認
            if (!File.Exists(strFile))
            {
                // 個人のドキュメント　カレント
                if (File.Exists(Tool.GetPersonalPath() + strFile)) {
                    oFile = Tool.GetPersonalPath() + strFile;
                }
                // 個人のドキュメント　Combine
                else if (File.Exists(Path.Combine(Tool.GetPersonalPath(), strFile))) {
                    oFile = Path.Combine(Tool.GetPersonalPath(), strFile);
                }
                // プログラムフォルダ　カレント
                else if (File.Exists(Tool.GetAppPath() + strFile)) {
                    oFile = Tool.GetAppPath() + strFile;
                }
                // プログラムフォルダ　Combine
                else if (File.Exists(Path.Combine(Tool.GetAppPath(), strFile))) {
                    oFile = Path.Combine(Tool.GetAppPath(), strFile);
                }
                else {
                    bNotFound = true;
                }
            }

            // Returns null for a missing template after telling the user, so callers must test for
            // null before using the result.
            if (bNotFound) {
                errinfo.MsgShow(mp.fOwner, strFile + "\r\nテンプレートファイルがありません。");
                return null;
            }

            // bSelectedRows true requires at least one selected row; false only requires the grid
            // to have rows.
            if (bSelectedRows) {
                if (mp.dgv.SelectedRows.Count < 1)
                {
                    errinfo.MsgShow(mp.fOwner, "行を選択してください。");
                    return null;
                }
            }
            else {
                if (mp.dgv.Rows.Count < 1)
                {
                    errinfo.MsgShow(mp.fOwner, "出力データがありません。");
                    return null;
                }
            }

            // The resolved path is written to the warning log before it is returned.
            errinfo.WarningLog(mp.fOwner, "IsTemplateFile:" + oFile.ToString(),
                System.Reflection.MethodBase.GetCurrentMethod().Name);

            return oFile;
        }

        /// <summary>
        /// ボタンメニューが開いた状態で 任意のアイテムが選択されたときの処理を行います。
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        /// <returns>なし</returns>
        private void tsmiAppUser_Click1(Object sender, System.EventArgs e)
        {
            //********************************************
            // WordかExcelが前面に出ない為、 TopMost = false;
            //
            bool bTopMost = mp.fOwner.TopMost;
            // Saved beforehand and restored in finally, so the owner form gets its TopMost setting
            // back even after an error or after the early return for an empty clipboard value.
            mp.fOwner.TopMost = false;

            try
            {
                //---------------------------------
                // メニューのパラメータ取得
                //
                ToolStripMenuItem tmi = sender as ToolStripMenuItem;

                // The clicked item's text is stored as mp.strTitle.
                mp.strTitle = tmi.Text;

                int iBin = -1;

                DataTable dtM = gdSet.Tables[0];
                // Making sid the primary key lets Rows.Find locate the entry by the text stored in
                // the item Tag; if no row matches, nothing is done.
                dtM.PrimaryKey = new DataColumn[] { dtM.Columns["sid"] };
                DataRow dr = dtM.Rows.Find(tmi.Tag.ToString());

                if (dr != null)
                {
                    //---------------------------------
                    // テンプレート処理
                    //
                    int CurrentCellRowIndex = mp.dgv.CurrentCell.RowIndex;

                    // The file is resolved from app0 or app even when the entry starts an external
                    // program rather than an Office file.
                    string strFile = GetTemplateOfficeFileName(dr);
                    errinfo.WarningLog(mp.fOwner, "GetTemplateOfficeFileName:" + strFile, System.Reflection.MethodBase.GetCurrentMethod().Name);

                    // para lists the tokens to replace and columns lists the grid columns that
                    // supply their values, paired by position. A leading * replaces either list
                    // with the grid's column names. columns needs at least as many entries as
                    // para, because the value loop indexes it by para position.
                    string[] ParaList = dr["para"].ToString().Split(',');
                    string[] CellList = dr["columns"].ToString().Split(',');

                    if (ParaList[0] == "*") {
                        ParaList = dataGridToColumnName(mp.dgv);
                    }
                    if (CellList[0] == "*") {
                        CellList = dataGridToColumnName(mp.dgv);
                    }
                    string[] ValueList = new string[ParaList.Length];

                    //
                    // プリンター名はIni指定
                    //
                    _printInfo.strPName = iniFile.GetIniString("DefaultPrinter", tmi.Tag.ToString(), "");

                    //
                    // オフィスファイルフォーマット 作成
                    //      ページ設定
                    //      印刷部数
                    //
                    _menuToOffice.SetGlobalParam(dr);
                    // The printer comes from the DefaultPrinter ini section, keyed by the entry's
                    // sid. SetGlobalParam is called with the entry before the branches below read
                    // nMatome, nGList, nSList and nPrint.
                    Printing(_printInfo.strPName);

                    errinfo.WarningLog(this, string.Format("{0} {1}", strFile, dr["columns"].ToString()), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    // Word templates: nMatome 1 picks WordOut1; otherwise nGList 0 picks WordOut2
                    // and any other value picks WordOut3.
                    if (_wordControl.IsWord(strFile))
                    {
                        if (_printInfo.nMatome == 1) {
                            WordOut1(strFile, ParaList, CellList);
                        }
                        else if (_printInfo.nGList == 0) {
                            WordOut2(strFile, ParaList, CellList);
                        }
                        else {
                            WordOut3(strFile, ParaList, CellList);
                        }

                        // When nPrint is above 0 and Tool.KeyIsShiftCtrl(true) is false, pending
                        // window messages are processed first, then Sta.SetActivePrinter is called
                        // with an empty name and zero.
                        if ((_printInfo.nPrint > 0) && (Tool.KeyIsShiftCtrl(true) == false))
                        {
                            Application.DoEvents();
                            Sta.SetActivePrinter("", 0);
                        }
                    }
                    else if (_excelControl.IsExcel(strFile))
                    {
                        // Excel templates: nSList 0 picks ExcelOut1; otherwise nGList 0 picks
                        // ExcelOut2 and any other value picks ExcelOut3.
                        if (_printInfo.nSList == 0) {
                            ExcelOut1(strFile, ParaList, CellList);
                        }
                        else if (_printInfo.nGList == 0) {
                            ExcelOut2(strFile, ParaList, CellList);
                        }
                        else {
                            ExcelOut3(strFile, ParaList, CellList);
                        }
                    }
                    else
                    {
                        // Any other file is started as a program. Values come from the current
                        // cell's row. A byte array cell is not turned into text but remembered in
                        // iBin, and when several are present the last one wins. A null cell value
                        // throws here.
                        for (int i = 0; i < ParaList.Length; i++)
                        {
                            Type cellType = mp.dgv.Rows[CurrentCellRowIndex].Cells[CellList[i]].Value.GetType();
                            if (cellType.Name == "Byte[]") {
                                iBin = i;
                            }
                            else {
                                ValueList[i] = mp.dgv.Rows[CurrentCellRowIndex].Cells[CellList[i]].Value.ToString();
                            }
                        }
                        string strApps = dr["options"].ToString();
                        string clipboard = dr["clipboard"].ToString();

                        // With fewer than three option arguments, the replacement runs without
                        // them.
                        if (strParams.Length < 3)
                        {
                            strFile = Tool.UserReplace(strFile);
                            strApps = Tool.UserReplace(strApps);
                        }
                        else
                        {
                            strFile = Tool.UserReplace(strFile, strParams);
                            strApps = Tool.UserReplace(strApps, strParams);
                        }

                        // Tokens are replaced in list order by plain string replacement; for
                        // example, para %1 with cell value 123 turns the options /open %1 into
                        // /open 123. A token whose value is a byte array stays in the text.
                        for (int p = 0; p < ParaList.Length; p++)
                        {
                            if (ValueList[p] != null)
                            {
                                strFile = strFile.Replace(ParaList[p], ValueList[p]);
                                strApps = strApps.Replace(ParaList[p], ValueList[p]);
                            }
                        }

                        Console.WriteLine("★1 " + strFile);
                        Console.WriteLine("★1 " + strApps);

                        // When the resolved file exists, its folder becomes the process's current
                        // directory before the start.
                        if (File.Exists(strFile))
                        {
                            string Path_File = Path.GetDirectoryName(strFile);

                            if (Path_File != String.Empty)
                            {
                                Directory.SetCurrentDirectory(Path_File);
                            }
                        }

                        // A byte array column is written out and opened by dataGridToFiles instead
                        // of starting the file with the options.
                        if (iBin >= 0)  // バイナリーデータをデータグリッドから抜き出す
                        {
                            dataGridToFiles(strFile, CurrentCellRowIndex, CellList[iBin]);
                        }
                        else
                        {
                            errinfo.WarningLog(mp.fOwner,
                                strFile + " " + strApps,
                                System.Reflection.MethodBase.GetCurrentMethod().Name);

                            Process.Start(strFile, strApps);
                        }

                        // The entry's clipboard text, when present, is placed on the clipboard
                        // after the start.
                        if (string.IsNullOrEmpty(clipboard)) {
                            return;
                        }

                        Clipboard.SetText(clipboard);
                    }
                }
            }
            catch (Exception ex) {
                // Any failure, such as a missing cell or a program that cannot be started, is
                // shown to the user.
                errinfo.MsgShow(mp.fOwner, ex);
            }
            finally {
                mp.fOwner.TopMost = bTopMost;
            }
        }

        /// <summary>
        /// ボタンメニューが開いた状態で 任意のアイテムが選択されたときの処理を行います。
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント</param>
        /// <returns>なし</returns>
        private void tsmiAppUser_Click2(Object sender, System.EventArgs e, int[] _RowList)
        {
            //********************************************
            // WordかExcelが前面に出ない為、 TopMost = false;
            bool bTopMost = mp.fOwner.TopMost;
            // Works like the single-cell path, but for a multi-cell selection: values come from
            // the first row of the sorted row list, and a byte array column is written for every
            // listed row.
            mp.fOwner.TopMost = false;

            try
            {
                //---------------------------------
                // メニューのパラメータ取得
                //
                ToolStripMenuItem tmi = sender as ToolStripMenuItem;

                mp.strTitle = tmi.Text;

                int iBin = -1;

                DataTable dtM = gdSet.Tables[0];
                // As in the single-cell path, the entry is found by the sid held in the item Tag.
                dtM.PrimaryKey = new DataColumn[] { dtM.Columns["sid"] };
                DataRow dr = dtM.Rows.Find(tmi.Tag.ToString());

                if (dr != null)
                {
                    // The lowest selected row index serves as the focus row for the values and the
                    // cell type check.
                    int nFocusRow = _RowList[0];         // 選択行のスタート

                    string strFile = GetTemplateOfficeFileName(dr);
                    errinfo.WarningLog(mp.fOwner, "GetTemplateOfficeFileName:" + strFile, System.Reflection.MethodBase.GetCurrentMethod().Name);

                    string[] ParaList = dr["para"].ToString().Split(',');
                    string[] CellList = dr["columns"].ToString().Split(',');

                    if (ParaList[0] == "*") {
                        ParaList = dataGridToColumnName(mp.dgv);
                    }
                    if (CellList[0] == "*") {
                        CellList = dataGridToColumnName(mp.dgv);
                    }
                    string[] ValueList = new string[ParaList.Length];

                    //
                    // プリンター名はIni指定
                    //
                    _printInfo.strPName = iniFile.GetIniString("DefaultPrinter", tmi.Tag.ToString(), "");

                    //
                    // オフィスファイルフォーマット 作成
                    //      ページ設定
                    //      印刷部数
                    //
                    _menuToOffice.SetGlobalParam(dr);
                    Printing(_printInfo.strPName);

                    errinfo.WarningLog(this, string.Format("{0} {1}", strFile, dr["columns"].ToString()), System.Reflection.MethodBase.GetCurrentMethod().Name);
                    if (_wordControl.IsWord(strFile))
                    {
                        if (_printInfo.nMatome == 1) {
                            WordOut1(strFile, ParaList, CellList);
                        }
                        else if (_printInfo.nGList == 0) {
                            WordOut2(strFile, ParaList, CellList);
                        }
                        else {
                            WordOut3(strFile, ParaList, CellList);
                        }

                        if ((_printInfo.nPrint > 0) && (Tool.KeyIsShiftCtrl(true) == false))
                        {
                            Application.DoEvents();
                            Sta.SetActivePrinter("", 0);
                        }
                    }
                    else if (_excelControl.IsExcel(strFile))
                    {
                        if (_printInfo.nSList == 0)
                            ExcelOut1(strFile, ParaList, CellList);
                        else if (_printInfo.nGList == 0)
                            ExcelOut2(strFile, ParaList, CellList);
                        else
                            ExcelOut3(strFile, ParaList, CellList);
                    }
                    else
                    {
                        //---------------------------------
                        // テンプレート処理
                        //
                        for (int i = 0; i < ParaList.Length; i++)
                        {
                            // Values are read from the focus row only, not from the other selected
                            // rows.
                            Type cellType = mp.dgv.Rows[nFocusRow].Cells[CellList[i]].Value.GetType();
                            if (cellType.Name == "Byte[]") {
                                iBin = i;
                            }
                            else {
                                ValueList[i] = mp.dgv.Rows[nFocusRow].Cells[CellList[i]].Value.ToString();
                            }
                        }
                        string strApps = dr["options"].ToString();
                        string clipboard = dr["clipboard"].ToString();

                        if (strParams.Length < 3)
                        {
                            strFile = Tool.UserReplace(strFile);
                            strApps = Tool.UserReplace(strApps);
                        }
                        else
                        {
                            strFile = Tool.UserReplace(strFile, strParams);
                            strApps = Tool.UserReplace(strApps, strParams);
                        }

                        for (int p = 0; p < ParaList.Length; p++)
                        {
                            if (ValueList[p] != null)
                            {
                                strFile = strFile.Replace(ParaList[p], ValueList[p]);
                                strApps = strApps.Replace(ParaList[p], ValueList[p]);
                            }
                        }

                        Console.WriteLine("★2 " + strFile);
                        Console.WriteLine("★2 " + strApps);

                        if (File.Exists(strFile))
                        {
                            string Path_File = Path.GetDirectoryName(strFile);

                            if (Path_File != String.Empty) {
                                Directory.SetCurrentDirectory(Path_File);
                            }
                        }

                        if (iBin >= 0) {  // バイナリーデータをデータグリッドから抜き出す
                            // Every listed row gets its own file, and only the first one is
                            // opened.
                            dataGridToFiles2(strFile, nFocusRow, CellList[iBin], _RowList);
                        }
                        else
                        {
                            errinfo.WarningLog(mp.fOwner,
                                strFile + " " + strApps,
                                System.Reflection.MethodBase.GetCurrentMethod().Name);

                            Process.Start(strFile, strApps);
                        }

                        if (string.IsNullOrEmpty(clipboard)) {
                            return;
                        }

                        Clipboard.SetText(clipboard);
                    }
                }
            }
            catch (Exception ex) {
                errinfo.MsgShow(mp.fOwner, ex);
            }
            finally {
                mp.fOwner.TopMost = bTopMost;
            }
        }

        public void dataGridToFiles2(string strFileName, int RowIndex, string Column, int[] _RowList)
        {
            // Only the given row's cell type is checked. Every other listed row's value is cast to
            // a byte array, so those cells must hold byte arrays too.
            Type t = mp.dgv.Rows[RowIndex].Cells[Column].Value.GetType();

            if (t.Name == "Byte[]")
            {
                // The target folder is created when it does not exist.
                if (!Directory.Exists(Path.GetDirectoryName(strFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strFileName));
                }
                // With TmpFileDel true, which is the default, every file already in that folder is
                // deleted first, so only this selection's files remain.
                if (iniFile.GetIniBool("DataGridMenu", "TmpFileDel", true))
                {
                    foreach (string strKill in Directory.GetFiles(Path.GetDirectoryName(strFileName)))
                    {
                        DeleteFile(strKill);
                    }
                }

                for (int i = 0; i < _RowList.Length; i++)
                {
                    MemoryStream ms = new MemoryStream((byte[])mp.dgv.Rows[_RowList[i]].Cells[Column].Value);
                    // The row index is inserted before the extension: for C:\tmp\scan.pdf and row
                    // 4 the file is C:\tmp\scan.4.pdf. FileMode.Create overwrites an existing
                    // file.
                    FileStream fs1 = new FileStream(Path.ChangeExtension(strFileName, _RowList[i] + Path.GetExtension(strFileName)), FileMode.Create, FileAccess.Write);
                    fs1.Write(ms.ToArray(), 0, (int)ms.Length);
                    fs1.Close();
                }

                // The file of the first listed row is opened with its associated program.
                Process.Start(Path.ChangeExtension(strFileName, _RowList[0] + Path.GetExtension(strFileName)));
            }
        }

        /// <summary>
        /// 患者番号取得
        /// </summary>
        /// <param name="r"></param>
        /// <param name="strColumn"></param>
        /// <returns></returns>
        private string GetPatientno(DataGridViewRow r, string strColumn)
        {
            // Without the column, the patient number falls back to the same value SetPatientNo
            // computes; with the column, the cell value is used, and a null value throws. The
            // result is also stored in g_PATIENTNO.
            string PatientNo = Tool.IsString(mp.strParam, Tool.UserReplace("@@PARAMS3@@", strParams));
            if (r.DataGridView.Columns.Contains(strColumn)) {
                PatientNo = r.Cells[strColumn].Value.ToString();
            }
            g_PATIENTNO = PatientNo;
            return PatientNo;
        }

        /* ------------------------------------------ */
        /* 選択行を順に取得します */
        /* ------------------------------------------ */
        public int NextSelected(int n)
        {
            // Returns the index of the first selected row at or after n, or -1 when n is at or
            // past the row count or no later row is selected. Calling it again with the previous
            // result plus one walks the selection in grid order.
            int rtn = -1;

            if (n >= mp.dgv.Rows.Count) {
                return -1;
            }

            for (int i = n; i < mp.dgv.Rows.Count; i++)
            {
                if (mp.dgv.Rows[i].Selected)
                {
                    rtn = i;
                    break;
                }
            }
            return rtn;
        }

        /*---------------------------------------------------*/
        /* Excelアクティベートを行います                     */
        /* AppActivate("winword")　か　AppActivate("excel") */
        /*---------------------------------------------------*/
        public void AppActivate(bool bApp = false)
        {
            try
            {
                // true targets winword, false targets excel.
                string strApp = bApp ? "winword" : "excel";

                //---------------------
                // コンテキストノード取得
                //
                System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName(strApp);

                //--------------------
                // ウィンドウアクティベート
                //
                if (0 < ps.Length) {
                    // Only the first process found is activated. With no such process nothing
                    // happens, and errors are logged as warnings rather than shown.
                    Microsoft.VisualBasic.Interaction.AppActivate(ps[0].Id);
                }
            }
            catch (Exception ex) {
                errinfo.WarningLog(mp.fOwner, ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /* ------------------------------------------ */
        /* Excel Output */
        /* ------------------------------------------ */
        private void OutputExcel_Meisai1(int nPage, Microsoft.Office.Interop.Excel._Worksheet objSheet)
        {
            //======================================
            // OptionsSplit

            string[] strOption = _printInfo.OptionsSplit();
            // ListRowSplit supplies rows per page, the page stride in sheet rows, and the first
            // sheet row. For values 20, 25 and 3 with nPage 2, grid rows 40 to 59 are written
            // starting at sheet row 25*2+3 = 53.
            string[] strSplit = _printInfo.ListRowSplit();
            int wList1 = Tool.atoi(strSplit[0]) * nPage;
            int rStart = Tool.atoi(strSplit[0]) * nPage;
            int Top_Row = Tool.atoi(strSplit[1]) * nPage + Tool.atoi(strSplit[2]);
            object[,] objValues = null;
            bool bwList1 = false;
            int vTop = 0;

            // nSList above 1 adds a header row of column names, with the number column titled No,
            // so the block is one row taller.
            if (_printInfo.nSList > 1)  // Excel出力
            {
                vTop = 1;
                objValues = new object[Tool.atoi(strSplit[0]) + vTop, strOption.Length];
                for (int i = 0; i < strOption.Length; i++)  // Header
                {
                    if (strOption[i] == string.Empty) {
                        continue;
                    }

                    objValues[0, i] = strOption[i] == MenuToOffice.strNO ? "No" : strOption[i];
                }
            }
            else {
                objValues = new object[Tool.atoi(strSplit[0]), strOption.Length];
            }

            // Positions past the end of the grid leave their array row empty. The block is only
            // written when at least one row was filled.
            for (int i = 0; i < Tool.atoi(strSplit[0]); i++)
            {
                if (rStart < mp.dgv.RowCount)
                {
                    for (int j = 0; j < strOption.Length; j++)
                    {
                        if (strOption[j] == string.Empty) {
                            continue;
                        }

                        // The number column holds the running item number across pages; with 20
                        // rows per page, page 2 starts at 41.
                        if (strOption[j] == MenuToOffice.strNO) {
                            objValues[i + vTop, j] = (wList1 + i + 1).ToString();
                        }
                        else {
                            objValues[i + vTop, j] = mp.dgv.Rows[rStart].Cells[strOption[j]].Value.ToString();
                        }
                    }
                    bwList1 = true;
                }
                rStart++;
            }

            if (bwList1)
            {
                // The whole block is assigned in one Value2 call, starting at the column in
                // strTopAdrs and the computed row, and both Range objects are released right
                // after.
                Microsoft.Office.Interop.Excel.Range oRng1 = objSheet.Range[_printInfo.strTopAdrs + Top_Row.ToString(), Type.Missing];
                Microsoft.Office.Interop.Excel.Range oRng2 = oRng1.Resize[Tool.atoi(strSplit[0]) + vTop, strOption.Length];
                oRng2.Value2 = objValues;
                if (System.Runtime.InteropServices.Marshal.IsComObject(oRng2)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oRng2);
                if (System.Runtime.InteropServices.Marshal.IsComObject(oRng1)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oRng1);
            }
        }

        /* ------------------------------------------ */
        /* Excel Output */
        /* ------------------------------------------ */
        private void OutputExcel_Meisai2(int nPage, Microsoft.Office.Interop.Excel._Worksheet objSheet)
        {
            //======================================
            // OptionsSplit

            string[] strOption = _printInfo.OptionsSplit();
            // Uses the same layout as OutputExcel_Meisai1, but rows come from the grid's selected
            // rows in grid order instead of from all rows.
            string[] strSplit = _printInfo.ListRowSplit();
            int wList1 = Tool.atoi(strSplit[0]) * nPage;
            int rStart = Tool.atoi(strSplit[0]) * nPage;
            int Top_Row = Tool.atoi(strSplit[1]) * nPage + Tool.atoi(strSplit[2]);
            object[,] objValues = null;

            bool bwList1 = false;
            int vNo = 0;
            int vTop = 0;

            if (_printInfo.nSList > 1)  // Excel出力
            {
                vTop = 1;
                objValues = new object[Tool.atoi(strSplit[0]) + vTop, strOption.Length];
                for (int i = 0; i < strOption.Length; i++)  // Header
                {
                    if (strOption[i] == string.Empty) {
                        continue;
                    }

                    objValues[0, i] = strOption[i] == MenuToOffice.strNO ? "No" : strOption[i];
                }
            }
            else {
                objValues = new object[Tool.atoi(strSplit[0]), strOption.Length];
            }

            for (int i = 0; i < Tool.atoi(strSplit[0]); i++)
            {
                // rStart counts selected rows, so the page stops once the selection is used up.
                if (rStart >= mp.dgv.SelectedRows.Count) {
                    break;
                }

                vNo = 0;
                // Maps the rStart-th selected row to its grid index. With rows 2, 5 and 9 selected
                // and rStart 1, row 2 is counted as number 0 and skipped, and row 5 is found as
                // number 1.
                for (int iI = 0; iI < mp.dgv.Rows.Count; iI++)
                {
                    if (mp.dgv.Rows[iI].Selected)
                    {
                        if (rStart == vNo)
                        {
                            vNo = iI;
                            break;
                        }
                        vNo++;
                    }
                }

                for (int j = 0; j < strOption.Length; j++)
                {
                    if (strOption[j] == string.Empty) {
                        continue;
                    }

                    if (strOption[j] == MenuToOffice.strNO) {
                        objValues[i + vTop, j] = (wList1 + i + 1).ToString();
                    }
                    else {
                        objValues[i + vTop, j] = mp.dgv.Rows[vNo].Cells[strOption[j]].Value.ToString();
                    }
                }
                bwList1 = true;
                rStart++;
            }

            if (bwList1)
            {
                Microsoft.Office.Interop.Excel.Range oRng1 = objSheet.Range[_printInfo.strTopAdrs + Top_Row.ToString(), Type.Missing];
                Microsoft.Office.Interop.Excel.Range oRng2 = oRng1.Resize[Tool.atoi(strSplit[0]) + vTop, strOption.Length];
                oRng2.Value2 = objValues;
                if (System.Runtime.InteropServices.Marshal.IsComObject(oRng2)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oRng2);
                if (System.Runtime.InteropServices.Marshal.IsComObject(oRng1)) System.Runtime.InteropServices.Marshal.ReleaseComObject(oRng1);
            }
        }

        /*--------------------------------*/
        /* プリンター初期化               */
        /*--------------------------------*/
        /// <summary>
        /// プリンター選択
        /// </summary>
        public void Printing(string printer)
        {
            // Builds a print document that uses the ini printer when one is named and a duplex
            // mode chosen by nPrint. An invalid printer is only reported on the console.
            PrintDocument pd = new PrintDocument();
            pd.QueryPageSettings += new QueryPageSettingsEventHandler(pd_QueryPageSettings);
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);

            // プリンター名
            if (Tool.IsNoEmpty(printer)) {
                pd.PrinterSettings.PrinterName = printer;
            }

            // nPrint above 1 selects vertical duplex; any other value selects the printer default.
            if (_printInfo.nPrint > 1) { // 再印刷モード及び作成カルテ用
                pd.PrinterSettings.Duplex = Duplex.Vertical;
            } else {
                pd.PrinterSettings.Duplex = Duplex.Default;
            }

            if (!pd.PrinterSettings.IsValid) {
                Console.WriteLine("Printer is invalid.");
            }
            return;
        }

        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Applies the same nPrint duplex rule to each page as it is printed.
            if (_printInfo.nPrint > 1) { // 再印刷モード及び作成カルテ用
                e.PageSettings.PrinterSettings.Duplex = Duplex.Vertical;
            } else {
                e.PageSettings.PrinterSettings.Duplex = Duplex.Default;
            }
        }

        private void pd_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            // Applies the same rule when page settings are queried before each page.
            if (_printInfo.nPrint > 1) { // 再印刷モード及び作成カルテ用
                e.PageSettings.PrinterSettings.Duplex = Duplex.Vertical;
            } else {
                e.PageSettings.PrinterSettings.Duplex = Duplex.Default;
            }
        }
    }
}
