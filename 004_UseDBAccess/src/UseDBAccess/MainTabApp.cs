/*
 * Holds menu handlers that each take a MenuParam and either show a tool as a modal dialog through
 * mp.ShowDialog or embed a borderless form in a new TabPage returned to the caller. The tab
 * builders mostly share one sequence: Sta.ActionMethod, given the handler's own name and
 * strOptions, yields a command array whose [0] is the tab name and text and whose [1] is the image
 * index; unless mp.bForced is set, Sta.IsNoActionExit may cancel, and Sta.MainFormTabFind stops a
 * second tab with the same name. Each form is form_Init'd with the owner's INI file name before
 * use. Some handlers read or change static values in Public.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using SysKobo.Controls.DataGridMenu;
using SysKobo.DBService;
using SysKobo.Stdlib;
using UseDBAccess.UForm;

namespace UseDBAccess
{
    class MainTabApp
    {
        /// <summary>
        /// Takes its arguments from the global Sta.g_CMD, which needs at least five entries: [1]
        /// app, [2] table, [3] window caption, [4] SQL order; [0] is not read. Too few entries
        /// means nothing is shown.
        /// </summary>
        public void DBEdit(MenuParam mp)
        {
            if (Sta.g_CMD == null)
                return;
            if (Sta.g_CMD.Length < 5)
                return;

            using (var pup = new FormDBEdit())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                pup.db_app = Sta.g_CMD[1];
                pup.db_table = Sta.g_CMD[2];
                pup.SetSQLOrder(Sta.g_CMD[4]);
                pup.Text = Sta.g_CMD[3];
                mp.ShowDialog(pup);
            }
        }

        /// <summary>
        /// Same layout as DBEdit but taken from strOptions split on '^'; e.g. "x^a^b^c^d" splits
        /// into five parts. Shorter option strings are written to the console and ignored.
        /// </summary>
        public void DBEdit2(MenuParam mp)
        {
            string[] sCmd = mp.strOptions.Split('^');
            if (sCmd.Length < 5)
            {
                Console.WriteLine(mp.strOptions);
                return;
            }

            FormDBEdit pup = new FormDBEdit();
            try
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                pup.db_app = sCmd[1];
                pup.db_table = sCmd[2];
                pup.SetSQLOrder(sCmd[4]);
                pup.Text = sCmd[3];
                mp.ShowDialog(pup);
            }
            finally
            {
                if (pup != null)
                    pup.Dispose();
            }
        }

        /// <summary>
        /// Shows the selected grid rows transposed: one table row per visible, non-binary grid
        /// column, holding a running number, the column name and one "データn" column per selected
        /// row, in a separate non-modal window.
        /// </summary>
        public void Swap_Rows_and_Columns(MenuParam mp)
        {
            int n = mp.dgv.SelectedRows.Count;
            if (n < 1)
            {
                errinfo.MsgShow(mp.fOwner, "行を選択してください。");
                return;
            }
            // More than 200 selected rows is refused, which caps the number of data columns.
            if (n > 200)
            {
                errinfo.MsgShow(mp.fOwner, "選択行が多すぎます。");
                return;
            }

            DataTable t = new DataTable();
            t.Columns.Add("NO", typeof(int));
            t.Columns.Add("項目名");
            // n is reused as the data-column counter starting at 1, so three selected rows give
            // データ1 to データ3.
            n = 1;
            foreach (DataGridViewRow dr in mp.dgv.SelectedRows)
            {
                t.Columns.Add(string.Format("データ{0}", n++));
            }

            int nNo = 0;
            for (int i = 0; i < mp.dgv.ColumnCount; i++)
            {
                DataRow r = t.NewRow();
                // Hidden and Byte[] columns are skipped, and nNo counts only kept columns, so NO
                // stays consecutive; visible A, hidden B, visible C give NO 1 and 2.
                if ((mp.dgv.Columns[i].Visible) && (mp.dgv.Columns[i].ValueType.Name != "Byte[]"))
                {
                    r["NO"] = (nNo+1).ToString();
                    r["項目名"] = mp.dgv.Columns[i].Name;

                    for (int j = 0; j < mp.dgv.SelectedRows.Count; j++)
                    {
                        // Selected row j fills column データ{j+1}, matching the columns created
                        // above.
                        r[string.Format("データ{0}", j + 1)] = mp.dgv.SelectedRows[j].Cells[i].Value.ToString();
                    }
                    t.Rows.Add(r);
                    nNo++;
                }
            }
            //パネルを表示します。
            string sTitle = (string)mp.dgv.Tag + " - " + mp.strTitle;
            USuccession.Succession03 sg = new USuccession.Succession03();
            sg.form_Init(mp.fOwner.iniFile.iniFileName, true);
            sg.SetOwner(mp.fOwner, mp.tabCon);
            sg.MenuLevel = Sta.MenuLevel;
            sg.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog"));
            sg.SetReplaceParams(Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
            sg.DTable = t;
            sg.strInportTableName = string.Empty;
            sg.Text = sTitle;
            sg.dataGridView1.Tag = sg.Text;
            sg.strAppName = sTitle;
            sg.FormBorderStyle = FormBorderStyle.Sizable;
            sg.TopLevel = true;
            // Show rather than ShowDialog leaves the window open on its own after this method
            // returns.
            sg.Show();
        }

        public void WordPad_Load(MenuParam mp)
        {
            using (var pup = new WordPad.WordForm1())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                // Sets the shared patient number to "DUMMY" before the dialog opens; it is not
                // restored afterwards.
                Public.ps_patientno = "DUMMY";

                mp.ShowDialog(pup);
            }
        }
        /// <summary>
        /// SQLiteファイル作成
        /// </summary>
        public void Oracle2SQLite(MenuParam mp)
        {
            using (var pup = new FormOra2Lite())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                mp.ShowDialog(pup);
            }
        }

        public TabPage Get_Assembly(MenuParam mp)
        {
            string[] sCmd = Sta.ActionMethod((System.Reflection.MethodBase.GetCurrentMethod()).Name, mp.strOptions);
            if (!mp.bForced)
                if (Sta.IsNoActionExit(mp.fOwner, sCmd))
                    return null;

            // Returns null if a tab with this name already exists.
            if (Sta.MainFormTabFind(sCmd[0], mp.tabCon) != null)
                return null;


            TabPage t;
            using (CCursor c = new CCursor(mp.fOwner))
            {
                var pup = new formView7();
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                pup.SetOwner(mp.fOwner, mp.tabCon);
                pup.Dock = DockStyle.Fill;
                pup.FormBorderStyle = FormBorderStyle.None;
                // A form must have TopLevel false before it can be added to a TabPage; WinForms
                // refuses to add a top-level form to a control.
                pup.TopLevel = false;
                pup.Show();

                t = new TabPage();
                t.Controls.Add(pup);
                t.Name = sCmd[0];
                t.ImageIndex = Tool.atoi(sCmd[1]);
                t.Text = sCmd[0];
            }
            return t;
        }
      
        /// <summary>
        /// Opens the INI settings dialog, with restart enabled when strParam contains "RESTART" in
        /// any letter case.
        /// </summary>
        public void HRINI_Load(MenuParam mp)
        {
            DialogResult ans = DialogResult.None;
            bool bRestart = false;
            if (!string.IsNullOrEmpty(mp.strParam))
                bRestart = mp.strParam.ToUpper().Contains("RESTART");

            using (var pup = new INI.IniSetForm())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);

                string sMainBranch = Public.ps_mainbranch;
                pup.bRestart = bRestart;
                // Public.ps_mainbranch is swapped for strOptions only while the dialog is open and
                // put back right after it closes.
                if (Tool.IsNoEmpty(mp.strOptions))
                    Public.ps_mainbranch = mp.strOptions;

                if (Tool.IsNoEmpty(mp.strTitle))
                    pup.Text = mp.strTitle;

                ans = mp.ShowDialog(pup);
                Public.ps_mainbranch = sMainBranch;
            }
            // A new instance is launched and this one exits only when the dialog returned Yes and
            // restart was requested.
            if (ans == DialogResult.Yes)
                if (bRestart)
                {
                    Process.Start(Application.ExecutablePath);
                    Application.Exit();
                }
        }

        /// <summary>
        /// Runs the conversion dialog first; Cancel gives null and no tab. Otherwise its table is
        /// shown in an embedded grid tab titled with the menu title and the dialog's find text.
        /// There is no duplicate-tab check here.
        /// </summary>
        public TabPage Office2Txt(MenuParam mp)
        {
            using (var pup = new Office2Txt())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                if (mp.ShowDialog(pup) == DialogResult.Cancel) return null;
                using (CCursor c = new CCursor(mp.fOwner))
                {
                    var p = new USuccession.Succession03();
                    p.form_Init(mp.fOwner.iniFile.iniFileName, true);
                    p.SetOwner(mp.fOwner, mp.tabCon);
                    p.MenuLevel = Sta.MenuLevel;
                    p.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "errorlog"));
                    p.SetReplaceParams(Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno);
                    // The copy gives the tab its own table, independent of the dialog that is
                    // disposed when the using block ends.
                    p.DTable = pup.dTable.Copy();
                    p.strInportTableName = mp.strTitle;
                    p.BaseTSSL = mp.toolLabe;
                    p.FormBorderStyle = FormBorderStyle.None;
                    p.TopLevel = false;
                    p.Dock = DockStyle.Fill;
                    p.HideStatusBar(true, false, p.CloseButtonText);
                    p.Show();

                    return (new TabPage()
                    {
                        Controls = { p },
                        Name = mp.strTitle,
                        ImageIndex = mp.nImageNo,
                        Text = string.Format("{0} ({1})", mp.strTitle, pup.dFindTxt)
                    });
                }
            }
        }

        public void Report_Load(MenuParam mp)
        {
            using (var pup = new UForm.fReport())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                pup.SetParam("", "", "", mp.strOptions);
                // Blank printing is on only when strParam is exactly "True".
                pup.SetBlankPrinting(mp.strParam == "True");
                pup.SetOwner(mp.fOwner, mp.tabCon);
                mp.ShowDialog(pup);
            }
        }
        /// <summary>
        /// Same tab sequence as Get_Assembly, but the hosted form is not form_Init'd; it gets the
        /// owner through both Owner and formOwner.
        /// </summary>
        public TabPage BBSQL_Load(MenuParam mp)
        {
            string[] sCmd = Sta.ActionMethod((System.Reflection.MethodBase.GetCurrentMethod()).Name, mp.strOptions);
            if (!mp.bForced)
                if (Sta.IsNoActionExit(mp.fOwner, sCmd))
                    return null;

            if (Sta.MainFormTabFind(sCmd[0], mp.tabCon) != null)
                return null;

            TabPage t;
            using (CCursor c = new CCursor(mp.fOwner))
            {
                var pup = new BBSQL_CHK_for.NET2.frmMain();
                pup.Owner = mp.fOwner;
                pup.formOwner = mp.fOwner;
                pup.Dock = System.Windows.Forms.DockStyle.Fill;
                pup.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                pup.TopLevel = false;
                pup.Show();

                t = new TabPage();
                t.Controls.Add(pup);
                t.Name = sCmd[0];
                t.ImageIndex = Tool.atoi(sCmd[1]);
                t.Text = sCmd[0];
            }
            return t;
        }
        /// <summary>
        /// 暗号変換のフォームを開きます。
        /// </summary>
        private TabPage Cryptography_Load(MenuParam mp)
        {

            TabPage r = new TabPage();


            var pup = new Cryptography.frmMain();
            pup.Owner = mp.fOwner;
            pup.Dock = System.Windows.Forms.DockStyle.Fill;
            pup.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            pup.TopLevel = false;
            pup.Show();



            r.Controls.Add(pup);
            r.Name = "tabPage1";
            r.ImageIndex = 13;
            r.Text = "暗号変換";

            return r;
        }
        public void PictureResize(MenuParam mp)
        {
            using (var pup = new PictureResize())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                pup.ComFileName = "SecondaryUseで圧縮";
                mp.ShowDialog(pup);
            }
        }
        /// <summary>
        /// Unlike the other tab builders this skips Sta.MainFormTabFind, so repeated calls can add
        /// several tabs with the same name.
        /// </summary>
        public TabPage Image_LAUNCHER(MenuParam mp)
        {
            string[] sCmd = Sta.ActionMethod((System.Reflection.MethodBase.GetCurrentMethod()).Name, mp.strOptions);
            if (!mp.bForced)
                if (Sta.IsNoActionExit(mp.fOwner, sCmd))
                    return null;

            TabPage r;
            using (CCursor c = new CCursor(mp.fOwner))
            {
                var pup = new ViewPictureBox();
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                pup.SetOwner(mp.fOwner, mp.tabCon);
                pup.Dock = DockStyle.Fill;
                pup.FormBorderStyle = FormBorderStyle.None;
                pup.TopLevel = false;
                pup.Show();

                r = new TabPage();
                r.Controls.Add(pup);
                r.Name =sCmd[0];
                r.ImageIndex =Tool.atoi(sCmd[1]);
                r.Text =sCmd[0];
            }
            return r;
        }
        /// <summary>
        /// Lists this machine's printers from T_PRINTERINFO in a modal grid dialog. A connection
        /// error, query error or exception shows a message or log entry and returns without opening
        /// the dialog.
        /// </summary>
        public void Set_DefPrint(MenuParam mp)
        {
            using (var pup = new formView6())
            {
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);

                DataSet dsWk = null;
                string strAppName = "通常使うプリンタの設定";

                using (var db = dbsvex.SetDataServer(this, "orcl_okitlhr", ""))
                {
                    using (var c = new CCursor(mp.fOwner))
                    {
                        if (dbsvex.IsServiceError(db))
                        {
                            errinfo.MsgShow(mp.fOwner, db);
                            return;
                        }

                        // The query is built as a one-element array because db.fill takes an array
                        // of statements.
                        string[] cmd = { " select  " };
                        cmd[0] += "  PNAME プリンタ名称 ";
                        cmd[0] += "  ,DEFPRINT 通常使うプリンタ ";
                        cmd[0] += "  ,SOURCENAME 用紙トレイ ";
                        cmd[0] += "  ,PAPERNAME 用紙サイズ ";
                        cmd[0] += "  ,LANDSCAPE 原稿の向き ";
                        cmd[0] += "  ,PORTNAME ポート ";
                        cmd[0] += "  ,DUPLEX 両面 ";
                        cmd[0] += "  ,DRIVERNAME モデル ";
                        cmd[0] += "  ,STATUS 状態 ";
                        cmd[0] += "  from T_PRINTERINFO ";
                        // Matches rows by this computer's DNS host name, doubling any single quote
                        // so the name stays inside the SQL literal.
                        cmd[0] += "  where TERMNAME = '" + System.Net.Dns.GetHostName().Replace("'", "''") + "'";
                        cmd[0] += "  order by PNAME ";
                        try
                        {
                            dsWk = db.fill(cmd);
                            if (dbsvex.IsServiceError(db))
                            {
                                errinfo.MsgShow(mp.fOwner, db);
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            errinfo.WarningLog(mp.fOwner, ex, (System.Reflection.MethodBase.GetCurrentMethod()).Name);
                            return;
                        }
                    }
                }

                pup.Text = strAppName;
                pup.strAppName = strAppName;
                pup.SetOwner(mp.fOwner, mp.tabCon);
                // Only the first result table of the fill is shown.
                pup.DTable = dsWk.Tables[0];
                pup.SetDBMS(dbsvex.SetDBParam(this, "orcl_okitlhr"), dbsvex.SetDBParam(this, "orcl_okitlhr"));
                pup.dataGridView1.Tag = strAppName;

                mp.ShowDialog(pup);
            }
        }
        public TabPage doc_Load(MenuParam mp)
        {
            string[] sCmd = Sta.ActionMethod((System.Reflection.MethodBase.GetCurrentMethod()).Name, mp.strOptions);
            if (!mp.bForced)
                if (Sta.IsNoActionExit(mp.fOwner, sCmd))
                    return null;

            if (Sta.MainFormTabFind(sCmd[0], mp.tabCon) != null)
                return null;
            // The empty-options check runs after the action and duplicate-tab checks, and
            // strOptions is then passed to the control as strAppDB.
            if (string.IsNullOrEmpty(mp.strOptions))
            {
                errinfo.MsgShow(mp.fOwner, "オプションパラメータが未入力です。");
                return null;
            }

            TabPage t;
            using (CCursor c = new CCursor(mp.fOwner))
            {
                var pup = new UControl.UserControl11();
                pup.form_Init(mp.fOwner.iniFile.iniFileName, true);
                pup.strAppDB = mp.strOptions;

                pup.SetOwner(mp.fOwner, mp.tabCon);
                pup.Dock = DockStyle.Fill;
                pup.FormBorderStyle = FormBorderStyle.None;
                pup.TopLevel = false;
                pup.Show();

                t = new TabPage();
                t.Controls.Add(pup);
                t.Name = sCmd[0];
                t.ImageIndex = Tool.atoi(sCmd[1]);
                t.Text = sCmd[0];
            }
            return t;
        }

        /// <summary>
        /// Asks for a message and sends it with msg.exe to all sessions on the server named in
        /// strOptions. An empty reply, which is also what InputBox returns on Cancel, sends
        /// nothing.
        /// </summary>
        public void MessageSend(MenuParam mp)
        {
            string sPrompt = string.Format("{0} に送信するメッセージ", mp.strOptions);
            var sMessage = Microsoft.VisualBasic.Interaction.InputBox(sPrompt, mp.strTitle, "", -1, -1);
            if (sMessage == string.Empty) return;

            ProcessStartInfo pi = new ProcessStartInfo();
            pi.FileName = "msg.exe";
            var sArguments = string.Empty;
            if (string.IsNullOrEmpty(mp.strParam))
            {
                sArguments = string.Format("* /server:{0} /v {1}", mp.strOptions, sMessage);
            }
            else
            {
                // A non-empty strParam is put in front of the message, separated by "：".
                sArguments = string.Format("* /server:{0} /v {1} ： {2}", mp.strOptions, mp.strParam, sMessage);
            }
            pi.Arguments = sArguments;
            pi.CreateNoWindow = true;
            pi.UseShellExecute = false;
            pi.ErrorDialog = true;
            pi.RedirectStandardOutput = true;

            // The caller blocks until msg.exe has exited.
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(pi))
                p.WaitForExit();
        }
    }
}
