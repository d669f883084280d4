/*
 * Keeps process-wide static state for the application and the helpers that read or change it. That
 * state covers session and permission values, messages, printer names and a registered TabControl.
 * The tab helpers work on a TabControl passed in or, failing that, on the one given to
 * SetMainFormTab. The printer helpers compare against a name cached by SetDefaultPrinter, so that
 * call must come first. ActionMethod looks up rows in ActionSet, SetRunninngStatus fills the
 * permission fields from one data row, and the registry and WMI readers return DataTables of
 * installed software and updates. ExecutCommand starts processes and records the ones it does not
 * wait for, so that ShowAdviceClose can later stop them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Drawing.Printing;
using System.Management;
using Microsoft.Win32;

namespace UseDBAccess
{
	/// <summary>
	/// Every member is static, so all callers in the process share one copy of each value; the ps_
	/// fields read below come from the base class.
	/// </summary>
	public class Sta : SysKobo.DBService.Public
    {
        /// <summary>
        /// Relative folder that GetPDFHelpPath joins onto the application path.
        /// </summary>
        public const string strPDFHelpPath = @"Contents\PdfHelp";
        public const string strID = "@@ID@@";
        public const string strPASS = "@@PASS@@";
        /// <summary>
        /// This holds processes started by ExecutCommand when it does not wait for them to exit.
        /// ShowAdviceClose kills the ones still running, releases them and empties the list.
        /// </summary>
        private static System.Collections.Generic.List<object> startedProcesses = null;
        /// <summary>
        /// Filled only by SetDefaultPrinter; while it is still empty, IsDefaultPrinter("") returns
        /// true.
        /// </summary>
        private static string strDefaultPrinter = string.Empty;
        public static string strWinTitle = string.Empty;
        public static string strUninstAppName = string.Empty; //ｱﾝｲﾝｽﾄｰﾙ画面表示ｱﾌﾟﾘ名称(空欄は全て表示)
        public static bool no_dbb_term = false;
        public static bool no_dbb_user = false;
        public static bool RunGo = false;
        public static int RunMode = 0;
        public static int dbbrowser = 0;
        public static int MenuLevel = 0;
        public static int m_ugroup = 0;
        public static int utgroup = 0;
        public static int invalid = 0;
        public static int authentication = 0;
        public static int closetimer = 0;
        public static int nAdmin = 0;
        public static int g_DBNo = 0;
        public static int bDockPanel = 0; //ドッキングタイプ 0; FixedDialog マルチ 1; FixedDialog シングル 2; FixedToolWindow
        public static System.Data.DataSet ActionSet = null;
        /// <summary>
        /// Both strings start as runs of '0' characters and are replaced by the action1 and action2
        /// columns in SetRunninngStatus.
        /// </summary>
        public static string Action1 = "0000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000";
        public static string Action2 = "0000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000";
        public static int lincnt = 0;
        public static int nToseki = 0;
        public static int nSqlFree = 0;
        public static int nInport = 0;
        public static string sqlGroups = string.Empty;
        public static string m_GroupName = string.Empty;
        public static string sqlGroupName = string.Empty;

        public static string strTermIP = string.Empty;
        public static string strRootFolder = string.Empty;
        public static string strVersion = string.Empty;
        public static string strInfoMessgae = string.Empty; //処理後にメッセージを表示する。
        public static string strErrMessgae = string.Empty; //エラー時に表示するメッセージを VALUE2の代わりに表示する。
        public static string g_ACTION = string.Empty;
        public static string g_PATIENTNAME = string.Empty;
        public static string g_DEPTNAME = string.Empty;
        public static string g_PFNAME = string.Empty;
        public static string g_WARDNAME = string.Empty;
        public static string g_USRIDGEN = string.Empty;
        public static string g_CmdParam = string.Empty;
        public static string geneno = "0";
        public static string strIniUser = string.Empty;
        public static int PortalView = 0;
        public static string PortalURL = string.Empty;
        public static string PortalName = string.Empty;
        public static string strFeliCaKey = string.Empty; //FeliCa Key File 変更日
        public static string strFeliCaID = string.Empty; //FeliCa Card ID

        public static string LManu = string.Empty;
        public static string LImage = string.Empty;

        public static string[] AccessSQL = null;
        public static string[] g_CMD = null;
        public static string PrinterDuplex = string.Empty; //両面用 片面用
        public static string PrinterLabel = string.Empty;  //ラベル用
        public static string PrinterUser1 = string.Empty; //ユーザー１用 
        public static string PrinterUser2 = string.Empty; //ユーザー２用
        /// <summary>
        /// Fallback TabControl for the tab helpers when a caller passes none; it stays null until
        /// SetMainFormTab is called.
        /// </summary>
        private static TabControl tabControl = null;

        public static string ToString2()
        {
            // The values are joined with single spaces; with g_ACTION "A", user id "u1" and user
            // name "N" the result is "A u1 N".
            return string.Format("{0} {1} {2}", g_ACTION, ps_user_id, ps_user_name);
        }

        public static string ToStringParam2()
        {
            return string.Format("{0} {1} {2} {3} {4} {5}", ps_mainbranch, ps_professioncode, ps_user_id, geneno, ps_department, ps_wardcode);
        }

        public static bool IsDefaultPrinter(string printerName)
        {
            // This compares exactly, case included, against the cached name and does not query the
            // system.
            return (strDefaultPrinter == printerName) ? true : false;
        }

        public static string GetPDFHelpPath()
        {
            return Path.Combine(SysKobo.Stdlib.Tool.GetAppPath(), strPDFHelpPath);
        }

        /// <summary>
        /// One PrinterSettings object is reused: its PrinterName is set to each installed printer
        /// in turn, and the first one reporting IsDefaultPrinter is returned, or an empty string if
        /// none does.
        /// </summary>
        private static string GetDefaultPrinter()
        {
            PrinterSettings pdoc = new PrinterSettings();
            //現在のマシンにインストールされているプリンタを反復処理し、
            //既定のプリンタがあればその名前を返す
            foreach (string prn in PrinterSettings.InstalledPrinters)
            {
                pdoc.PrinterName = prn;
                if (pdoc.IsDefaultPrinter)
                {
                    return prn;
                }
            }
            return string.Empty;
        }

        public static string GetDefaultPrinterName()
        {
            return strDefaultPrinter;
        }

        /// <summary>
        /// 呼び元のフォーム名を指定して TabPage クラスを取得する。
        /// </summary>
        /// <param name="strrName"></param>
        /// <returns></returns>
        public static TabPage MainFormTabFind(string strrName, TabControl tabCon = null)
        {
            TabPage tabControlPage = null;
            if (tabCon != null)
            {
                foreach (TabPage tabPage in tabCon.TabPages)
                {
                    if (tabPage.Text == strrName)
                    {
                        tabCon.SelectedTab = tabPage;
                        tabControlPage = tabPage;
                        break;
                    }
                }
            }
            else if (tabControl != null)
            {
                foreach (TabPage tabPage in tabControl.TabPages)
                {
                    if (tabPage.Text == strrName)
                    {
                        tabControl.SelectedTab = tabPage;
                        tabControlPage = tabPage;
                        break;
                    }
                }
            }
            return tabControlPage;
        }

        /// <summary>
        /// 自分の tabControl を設定。
        /// </summary>
        /// <param name="tabCon"></param>
        public static void SetMainFormTab(TabControl tabCon)
        {
            tabControl = tabCon;
        }

        /// <summary>
        /// Main Form　に タブ項目追加
        /// </summary>
        public static void MainFormTabAdd(TabPage tabPage, TabControl tabCon = null, bool bAdd = true)
        {
            //indata 追加データ
            if (bAdd == false)
            {
                TabPage tabTmp = MainFormTabFind(tabPage.Text, tabCon);
                if (tabTmp != null)
                {
                    return;
                }
            }
            if (tabCon != null)
            {
                tabCon.Controls.Add(tabPage);
                tabCon.SelectedTab = tabPage;
            }
            else if (tabControl != null)
            {
                tabControl.Controls.Add(tabPage);
                tabControl.SelectedTab = tabPage;
            }
        }

        /// <summary>
        /// タブのテキストの編集 管理者で Vnc の場合は Vncのプロケス名＋テキストに。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public static string EditTabText(string name, Process p)
        {
            string strName = name;
            // The process-name fragment comes from the VProcess application setting.
            string VNCViewer = SysKobo.Stdlib.Tool.GetAppSettings("VProcess", "vnc", false);
            // The tab text changes only for nAdmin above 7 and for a process whose name contains
            // that fragment but is not the name itself. Because of short-circuiting, p is not read
            // at lower admin levels. For example, with nAdmin 8, fragment "vnc", process
            // "vncviewer" and name "T1", the result is "vncviewer T1".
            if (nAdmin > 7 && p.ProcessName.Contains(VNCViewer) && p.ProcessName != name)
            {
                strName = string.Format("{0} {1}", p.ProcessName, name);
            }
            return strName;
        }

        /// <summary>
        /// 既定のプリンタ設定
        /// </summary>
        /// <param name="printerName"></param>
        public static void SetDefaultPrinter(string printerName = "")
        {
            if (printerName == string.Empty)
            {
                //現在の全ての入力/出力 既定プリンターを検索
                strDefaultPrinter = GetDefaultPrinter();
            }
            else
            {
                strDefaultPrinter = printerName;
            }
        }

        /// <summary>
        /// 既定のプリンタを変更
        /// </summary>
        /// <param name="printerName"></param>
        /// 今のままでは、ローカルプリンタ（＝LPTやUSBにつながっているプリンタ）の規定のプリンタなるよう変更されるだけで、ネットワークプリンタは既定のプリンタに変更できない。
        public static void SetActivePrinter(string printerName = "", int nType = 0)
        {
            if (printerName == string.Empty)
            {
                printerName = strDefaultPrinter;
            }
            if (printerName == GetDefaultPrinter())
            {
                //既定のプリンタならなにもしない
                return;
            }
            try
            {
                if (nType == 0)
                {
                    // nType 0 goes through WMI Win32_Printer and calls SetDefaultPrinter on every
                    // printer whose Name matches exactly; a non-zero returnValue is turned into an
                    // exception.
                    ManagementObjectSearcher printMngr = new ManagementObjectSearcher("Select * from Win32_Printer");

                    ManagementObjectCollection prntCollection = printMngr.Get();

                    foreach (ManagementObject pCol in prntCollection)
                    {
                        if ((string)pCol["Name"] == printerName)
                        {
                            ManagementBaseObject retObj = pCol.InvokeMethod("SetDefaultPrinter", null, null);
                            if ((uint)retObj["returnValue"] != 0)
                                throw new Exception("失敗しました。");
                        }
                    }
                }
                else
                {
                    // ネットワークプリンターを既定のプリンターにする
                    Type t = Type.GetTypeFromProgID("WScript.Network");
                    // Any other nType uses the WScript.Network COM object through late binding to
                    // set the default by name.
                    object network = Activator.CreateInstance(t);
                    t.InvokeMember("SetDefaultPrinter", BindingFlags.InvokeMethod, null, network, new object[] { printerName });
                }
            }
            catch (Exception ex)
            {
                // Failures from either path only go to the console, so callers get no sign that
                // the change did not happen.
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// This expects the array from ActionMethod: an empty title at index 0 means no matching
        /// action, so the message at index 9 is shown and true tells the caller to stop.
        /// </summary>
        public static bool IsNoActionExit(Form f, string[] strMethod)
        {
            if (string.IsNullOrEmpty(strMethod[0]))
            {
                SysKobo.Stdlib.errinfo.MsgShow(f, strMethod[9]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇
        /// 機　能：ﾒｿｯﾄﾞ情報の取得
        /// 戻り値：ﾒｿｯﾄﾞ表題(image ﾌｧｲﾙ名、dll、class)
        /// 引　数：掲示ﾒｿｯﾄﾞ、ﾒｿｯﾄﾞｵﾌﾟｼｮﾝ
        /// 作成日：2022/05/16
        /// 更新日：2022/05/16
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        /// <returns>string[]</returns>
        public static string[] ActionMethod(string strMethod, string strOption)
        {
            // Index 9 always holds the no-permission message. Indexes 0 to 6 stay null unless a
            // row matches, and 7 and 8 are never set, which is what lets IsNoActionExit detect a
            // miss.
            string[] strSet = new string[10];
            strSet[9] = "権限がありません";
            if (ActionSet == null || ActionSet.Tables[0].Rows.Count < 1)
            {
                return strSet;
            }
            // Single quotes are doubled because the values are placed inside quoted literals of a
            // DataTable.Select filter expression.
            string method = (strMethod ?? string.Empty).Replace("'", "''");
            string option = (strOption ?? string.Empty).Replace("'", "''");
            string[] find = new string[2];
            // An exact method and options match is tried first; failing that, a row for the method
            // with a null options value is used. For method "M" and option "O", the filters are
            // method = 'M' and options = 'O', then method = 'M' and options is null.
            find[0] = string.Format("method = '{0}' and options = '{1}' ", method, option);
            find[1] = string.Format("method = '{0}' and options is null ", method);
            for (int i = 0; i < find.Length; i++)
            {
                System.Data.DataRow[] dr = ActionSet.Tables[0].Select(find[i]);
                if (dr.Length > 0)
                {
                    strSet[0] = dr[0]["title"].ToString();
                    strSet[1] = dr[0]["imageno"].ToString();
                    strSet[2] = dr[0]["class"].ToString();
                    strSet[3] = dr[0]["dllpath"].ToString();
                    // Index 4 holds the caller's option as passed, not the escaped copy, and it
                    // can be null.
                    strSet[4] = strOption;
                    strSet[5] = dr[0]["akbn"].ToString();
                    strSet[6] = dr[0]["idx"].ToString();
                    // The first filter that finds rows wins, and only its first row is used.
                    break;
                }
            }
            return strSet;
        }

        /// <summary>
        /// The row must have every column named here, or the DataRow indexer throws. SQL_GROUP
        /// feeds both m_ugroup and utgroup, and SQL_GROUP_NAME feeds both m_GroupName and
        /// sqlGroupName.
        /// </summary>
        public static void SetRunninngStatus(System.Data.DataRow dr)
        {
            invalid = SysKobo.Stdlib.Tool.atoi(dr["INVALID"].ToString());
            strRootFolder = dr["FOLDER"].ToString();
            Action1 = dr["action1"].ToString();
            Action2 = dr["action2"].ToString();
            dbbrowser = SysKobo.Stdlib.Tool.atoi(dr["DATAVIEW"].ToString());
            MenuLevel = SysKobo.Stdlib.Tool.atoi(dr["MLEVEL"].ToString());
            nAdmin = SysKobo.Stdlib.Tool.atoi(dr["ADMIN"].ToString());
            nSqlFree = SysKobo.Stdlib.Tool.atoi(dr["SQLFREE"].ToString());
            m_ugroup = SysKobo.Stdlib.Tool.atoi(dr["SQL_GROUP"].ToString());
            m_GroupName = dr["SQL_GROUP_NAME"].ToString();
            utgroup = SysKobo.Stdlib.Tool.atoi(dr["SQL_GROUP"].ToString());
            sqlGroupName = dr["SQL_GROUP_NAME"].ToString();
            sqlGroups = dr["SQL_GROUPS"].ToString();
            nInport = SysKobo.Stdlib.Tool.atoi(dr["INPORT"].ToString());
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：ﾃﾞｨﾚｸﾄﾘ からﾊﾟﾗﾒｰﾀ値1の取得。
        /// 戻り値：整数値
        /// 引　数：table
        /// 作成日：2023/11/30
        /// 更新日：2023/11/30
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        public static int dbb_param(System.Data.DataTable table)
        {
            if (table.Rows.Count < 1)
            {
                return -1;
            }
            return SysKobo.Stdlib.Tool.atoi(table.Rows[0]["VALUE1"].ToString());
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：ﾃﾞｨﾚｸﾄﾘ からﾊﾟﾗﾒｰﾀ値2,ERROR MESSAGEの取得。
        /// 戻り値：文字列値
        /// 引　数：table、value2なら true,bError = true(ERROR MESSAGEを返す、VALUE2優先)
        /// 作成日：2023/11/30
        /// 更新日：2023/11/30
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        public static string dbb_param(System.Data.DataTable table, bool bValue, bool bError)
        {
            if (table.Rows.Count < 1)
            {
                return (bError == false) ? strInfoMessgae : strErrMessgae;
            }
            if (bValue)
            {
                return table.Rows[0]["VALUE2"].ToString();
            }
            if (bError)
            {
                if (strErrMessgae != string.Empty)
                {
                    return strErrMessgae;
                }
            }
            else if (strInfoMessgae != string.Empty)
            {
                return strInfoMessgae;
            }
            if (!string.IsNullOrEmpty(table.Rows[0]["ERRMSG"].ToString()))
            {
                return table.Rows[0]["ERRMSG"].ToString();
            }
            return table.Rows[0]["VALUE2"].ToString();
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：アンインストール可能か、表示項目データに格納
        /// 戻り値：datatable
        /// 引　数：parent,TermName(ターミナル名)
        /// 作成日：2023/11/30
        /// 更新日：2023/11/30
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        public static System.Data.DataTable GetUninstallApp(object sender, string TermName = "")
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("アプリケーション名称");
            dt.Columns.Add("バージョン");
            dt.Columns.Add("発行元");
            dt.Columns.Add("インストール日");
            dt.Columns.Add("RegPath");
            dt.Columns.Add("subKey");
            // The WOW6432Node path is where 32-bit programs register their uninstall entries on
            // 64-bit Windows.
            string[] UninstKey = new string[] {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",     //64Bit
                @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall" }; //64Bit上のｽｺｰﾌﾟ用　

            string appName = string.Empty;
            string appVersion = string.Empty;
            string appPublisher = string.Empty;
            string appInstDate = string.Empty;
            string bit64 = string.Empty;
            foreach (string subKeyName2 in UninstKey)
            {
                // An empty TermName reads the local HKLM and HKCU. Otherwise HKLM and HKEY_USERS
                // (the remote registry has no current user) are opened on that remote machine,
                // which throws if that machine cannot be reached.
                if (TermName == string.Empty)
                {
                    using (RegistryKey key2 = Registry.LocalMachine.OpenSubKey(subKeyName2, false))
                    {
                        if (key2 != null)
                        {
                            string[] subKeyNames = key2.GetSubKeyNames();
                            foreach (string subKey in subKeyNames)
                            {
                                using (RegistryKey appkey = Registry.LocalMachine.OpenSubKey(subKeyName2 + "\\" + subKey, false))
                                {
                                    // SetAppName overwrites all four ref values on every call, so
                                    // a row never carries values left over from an earlier subkey.
                                    if (!SetAppName(appkey, subKey, ref appName, ref appVersion, ref appPublisher, ref appInstDate))
                                    {
                                        dt.Rows.Add(new object[] { appName, appVersion, appPublisher, appInstDate, bit64, subKey });
                                    }
                                }
                            }
                        }
                    }
                    using (RegistryKey key2 = Registry.CurrentUser.OpenSubKey(subKeyName2, false))
                    {
                        if (key2 != null)
                        {
                            string[] subKeyNames = key2.GetSubKeyNames();
                            foreach (string subKey in subKeyNames)
                            {
                                using (RegistryKey appkey = Registry.CurrentUser.OpenSubKey(subKeyName2 + "\\" + subKey, false))
                                {
                                    if (!SetAppName(appkey, subKey, ref appName, ref appVersion, ref appPublisher, ref appInstDate))
                                    {
                                        dt.Rows.Add(new object[] { appName, appVersion, appPublisher, appInstDate, bit64, subKey });
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    using (RegistryKey RK = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, TermName))
                    {
                        if (RK != null)
                        {
                            using (RegistryKey key2 = RK.OpenSubKey(subKeyName2, false))
                            {
                                if (key2 != null)
                                {
                                    string[] subKeyNames = key2.GetSubKeyNames();
                                    foreach (string subKey in subKeyNames)
                                    {
                                        using (RegistryKey appkey = RK.OpenSubKey(subKeyName2 + "\\" + subKey, false))
                                        {
                                            if (!SetAppName(appkey, subKey, ref appName, ref appVersion, ref appPublisher, ref appInstDate))
                                            {
                                                dt.Rows.Add(new object[] { appName, appVersion, appPublisher, appInstDate, bit64, subKey });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    using (RegistryKey RK = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, TermName))
                    {
                        if (RK != null)
                        {
                            using (RegistryKey key2 = RK.OpenSubKey(subKeyName2, false))
                            {
                                if (key2 != null)
                                {
                                    string[] subKeyNames = key2.GetSubKeyNames();
                                    foreach (string subKey in subKeyNames)
                                    {
                                        using (RegistryKey appkey = RK.OpenSubKey(subKeyName2 + "\\" + subKey, false))
                                        {
                                            if (!SetAppName(appkey, subKey, ref appName, ref appVersion, ref appPublisher, ref appInstDate))
                                            {
                                                dt.Rows.Add(new object[] { appName, appVersion, appPublisher, appInstDate, bit64, subKey });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // This is set only after the first path has been read, so only the second path's
                // rows are tagged.
                bit64 = "WOW64";
            }
            return dt;
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：レジストリからアプリケーション名称取得、値を返す
        /// 戻り値：bool(true無視)
        /// 引　数：レジストリのパス、キーワード、アプリケーション名称、アプリケーションバージョン、アプリケーション発行元、インストール日
        /// 作成日：2023/11/30
        /// 更新日：2023/11/30
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        private static bool SetAppName(Microsoft.Win32.RegistryKey appkey, string subKey,
                                        ref string appName, ref string appVersion, ref string appPublisher, ref string appInstDate)
        {
            appName = subKey;
            appVersion = string.Empty;
            appPublisher = string.Empty;
            appInstDate = string.Empty;
            //【DisplayName】プログラムの名前
            if (appkey.GetValue("DisplayName") != null)
            {
                appName = appkey.GetValue("DisplayName").ToString();
            }
            //【DisplayVersion】プログラムのバージョン
            if (appkey.GetValue("DisplayVersion") != null)
            {
                appVersion = appkey.GetValue("DisplayVersion").ToString();
            }
            //【Publisher】プログラムの発行元
            if (appkey.GetValue("Publisher") != null)
            {
                appPublisher = appkey.GetValue("Publisher").ToString();
            }
            //【InstallDate】プログラムのインストール日
            if (appkey.GetValue("InstallDate") != null)
            {
                appInstDate = appkey.GetValue("InstallDate").ToString();
            }
            return is_ignored_app(subKey, appName);
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：インストールされているWindowsUpdateを取得
        /// 戻り値：DataTable
        /// 引　数：parent
        /// 作成日：2023/11/30
        /// 更新日：2023/11/30
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        public static System.Data.DataTable GetHotFixIDApp(object sender)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("アプリケーション名称");
            dt.Columns.Add("バージョン");
            dt.Columns.Add("発行元");
            // 管理スコープ
            var scope = new ManagementScope(@"root/cimv2");
            // 検索クエリ
            var query = new WqlObjectQuery("Select * from Win32_QuickFixEngineering");
            // 検索実行
            var searcher = new ManagementObjectSearcher(scope, query);
            // 検索結果コレクション
            var collection = searcher.Get();
            // 検索結果取得
            foreach (ManagementObject mgmtObject in collection)
            {
                // A missing HotFixID, Description or ServicePackInEffect stays empty. The columns
                // hold the hotfix ID, description and service pack, despite their headers.
                dt.Rows.Add(new object[] { mgmtObject["HotFixID"]?.ToString(), mgmtObject["Description"]?.ToString(), mgmtObject["ServicePackInEffect"]?.ToString() });
            }
            return dt;
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：アンインストールを可能にするかの判別、表示したいアプリに個所
        /// 戻り値：bool
        /// 引　数：subKey,appName
        /// 作成日：2023/11/30
        /// 更新日：2023/11/30
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        private static bool is_ignored_app(string subKey, string appName)
        {
            if (subKey.StartsWith("KB"))
            {
                //"KB"で始まるアンインストール情報は表示する
                return false;
            }
            if (appName.StartsWith("{") && appName.IndexOf("}", 2) > 2)
            {
                //{341CB24F-A97C-45E8-A7D7-53C1364650ED}-900x53
                return true;
            }
            return false;
        }

        /// <summary>
        /// 機　能：apiの実行
        /// 戻り値：Process
        /// 引　数：
        /// 作成日：2011/07/14
        /// 更新日：2023/12/12,SysKobo.Win32Api.SetActiveWindow add
        /// </summary>
        public static System.Diagnostics.Process ExecutCommand(System.Diagnostics.ProcessStartInfo hPsInfo, bool bWaitExit = false, 
            bool bTopMost = true)
        {
            Process hProcess = Process.Start(hPsInfo);

            if (hProcess != null)
            {
                if (bWaitExit)
                {
                    hProcess.WaitForExit();
                }
                else
                {
                    hProcess.WaitForInputIdle();
                    SysKobo.Win32Api.SetActiveWindow(hProcess.MainWindowHandle, bTopMost);
                    if (startedProcesses == null)
                    {
                        startedProcesses = new System.Collections.Generic.List<object>();
                    }
                    startedProcesses.Add(hProcess);
                }
            }
            return hProcess;
        }
        /// <summary>
        /// This relaunches the running executable with the given arguments; ErrorDialog asks the
        /// system to show its own dialog if the start fails.
        /// </summary>
        public static System.Diagnostics.Process ExecutCommand(string Arguments, bool bWaitExit = false, bool bTopMost = true)
        {
            System.Diagnostics.ProcessStartInfo hPsInfo = new System.Diagnostics.ProcessStartInfo
            {
                FileName = System.Windows.Forms.Application.ExecutablePath,
                Arguments = Arguments,
                ErrorDialog = true,
            };
            return ExecutCommand(hPsInfo, bWaitExit, bTopMost);
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：PDF表示 bAdvice true ADVICE false PDF file
        /// 戻り値：Process
        /// 引　数：PDF File
        /// 作成日：2023/12/13
        /// 更新日：2023/12/13
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        public static System.Diagnostics.Process ShowAdvice(string strPdfFile, bool bAdvice, bool bTopMost = true)
        {
            System.Diagnostics.ProcessStartInfo hPsInfo = new System.Diagnostics.ProcessStartInfo();
            if (bAdvice)
            {
                hPsInfo.FileName = System.Windows.Forms.Application.ExecutablePath;
                hPsInfo.Arguments = string.Format("ADVICE {0} {1} DUMMY A B C \"{2}\"", Sta.ps_user_id, Sta.ps_department, strPdfFile);
            }
            else
            {
                hPsInfo.FileName = strPdfFile;
            }
            hPsInfo.ErrorDialog = true;
            return ExecutCommand(hPsInfo, false, bTopMost);
        }

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：advice pdf を close
        /// 戻り値：void
        /// 引　数：void
        /// 作成日：2023/12/13
        /// 更新日：2023/12/13
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        public static void ShowAdviceClose()
        {
            // The list is created on first use by ExecutCommand, so there is nothing to close
            // before then.
            if (startedProcesses == null)
            {
                return;
            }
            // This kills every tracked process that is still running, then releases them all.
            foreach (System.Diagnostics.Process prc in startedProcesses)
            {
                if (prc.HasExited == false)
                {
                    prc.Kill();
                }
                prc.Dispose();
            }
            // The list is emptied only after the loop, because changing it inside the foreach
            // would throw; it is kept for later ExecutCommand calls.
            startedProcesses.Clear();
        }
    }
}
