/*
 * Builds what the main window's menu commands open. Each method creates a form, prepares it from
 * the owner's ini file and the MenuParam data, and then either embeds it in a new tab page or
 * shows it as a dialog. Embedding follows one order: form_Init, SetOwner, remove the border, clear
 * TopLevel, dock to fill, Show, then pass the form to mp.CreateTabPage. A method returns null
 * instead of a tab page when the connect dialog is cancelled, the CSV import yields nothing, or
 * the form was only shown modally. InportExcel returns a DataSet rather than a tab page.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.Controls.DataGridMenu;


namespace DBBrowser
{
    class MainTabApp : IDisposable
    {
        /// <summary>
        /// The class holds no resources, so Dispose does nothing; implementing IDisposable only
        /// lets callers wrap an instance in a using block.
        /// </summary>
        public void Dispose() { }
        /// <summary>
        /// DBBrowser
        /// </summary>
        /// <param name="mp"></param>
        public TabPage DBBrowser(MenuParam mp)
        {
            TabPage resultTp = null;
            // The connect dialog is disposed when this block ends, so its dbParam is handed to
            // frmParent and read for the tab text inside the block.
            using (UForm.FormConnect form = new UForm.FormConnect())
            {
                form.form_Init(mp.fOwner.iniFile.iniFileName, true);
                if (form.ShowDialog(mp.fOwner) != DialogResult.OK)
                {
                    // Cancelling or closing the dialog leaves resultTp null, so the caller adds no
                    // tab.
                    return resultTp;
                }

                UForm.FormDockPanel frmParent = new UForm.FormDockPanel();
                frmParent.form_Init(mp.fOwner.iniFile.iniFileName, true);
                //親フォームにOwner情報をセット
                frmParent.SetOwner(mp.fOwner, mp.tabCon);

                frmParent.FormBorderStyle = FormBorderStyle.None;
                // A Form must have TopLevel false before it can be placed inside another control
                // such as a tab page; WinForms throws if a top-level form is added as a child.
                frmParent.TopLevel = false;
                frmParent.Dock = DockStyle.Fill;

                frmParent.dbParam.SetDBparam(form.dbParam);

                frmParent.Text = mp.strTitle;
                frmParent.Set_SelectionChanged(mp.toolLabe);

                frmParent.Show();

                // The form is already shown and docked when it is passed in, so the new page
                // displays it filling the whole tab.
                resultTp = mp.CreateTabPage(frmParent);
                //TabPageにユーザID+DB名を表示する。
                resultTp.Text = Tool.IsString(form.dbParam.Uid, form.dbParam.Database);
            }
            return resultTp;
        }

        /// <summary>
        /// FormCtrlTest
        /// </summary>
        /// <param name="mp"></param>
        public TabPage FormCtrlTestTabPage(MenuParam mp)
        {
            UForm.FormCtrlTest frmSub = new UForm.FormCtrlTest();

            frmSub.form_Init(mp.fOwner.iniFile.iniFileName, true);
            frmSub.SetOwner(mp.fOwner, mp.tabCon);

            frmSub.FormBorderStyle = FormBorderStyle.None;
            frmSub.Dock = DockStyle.Fill;  //フォームがタブページ全体を使用するように表示。
            frmSub.TopLevel = false;
            frmSub.Show();

            // Here Init_Load runs after Show, once the form is visible and docked.
            frmSub.Init_Load();

            //TabPageにフォームを追加
            return mp.CreateTabPage(frmSub);
        }

        /// <summary>
        /// FormCtrlTest
        /// </summary>
        /// <param name="mp"></param>
        public TabPage FormCtrlTest(MenuParam mp)
        {
            UForm.FormCtrlTest frmSub = new UForm.FormCtrlTest();
            using (frmSub)
            {
                frmSub.form_Init(mp.fOwner.iniFile.iniFileName, true);
                // The form is shown modally and disposed when the using block ends. The method
                // returns null, so no tab page is created.
                mp.ShowDialog(frmSub);
            }

            return null;
        }


        /// <summary>
        /// OpenCsvFile
        /// </summary>
        /// <param name="mp"></param>
        public TabPage OpenCsvFile(MenuParam mp)
        {
            //dataGridView親オブジェクト。
            formBase fBase = mp.fOwner;
                    
            //CSV読み込み
            mp.dSet = fBase.InportCsv(mp.fOwner,string.Empty, "", "");
                       
            //nullチェック
            if (mp.dSet == null) { return null; }

            //0件チェック
            if (mp.dSet.Tables[0].Rows.Count < 1) { return null; }

            // The first table's Namespace becomes the tab title. Only Tables[0] was checked for
            // rows above, while the grid shows Tables[mp.nDBNo].
            mp.strTitle = mp.dSet.Tables[0].Namespace;
            formView3 frmSub = new formView3();
            frmSub.form_Init(mp.fOwner.iniFile.iniFileName, true);
            //親フォームにOwner情報をセット
            frmSub.SetOwner(mp.fOwner, mp.tabCon);

            frmSub.MenuLevel = mp.MenuLevel;
            // The same mp.dbpara is passed as both connection arguments.
            frmSub.SetDBMS( mp.dbpara, mp.dbpara);  //当該フォームで使用する接続情報の設定
            frmSub.DTable = mp.dSet.Tables[mp.nDBNo];
            frmSub.BaseGridView = frmSub.dataGridView1;
            frmSub.BaseTSSL = mp.toolLabe;
            
            frmSub.FormBorderStyle = FormBorderStyle.None;
            frmSub.TopLevel = false;
            frmSub.Dock = DockStyle.Fill;  //フォームがタブページ全体を使用するように表示。
            frmSub.HideStatusBar(false, false, "");
            frmSub.Show();

            return mp.CreateTabPage(frmSub);
        }


        /// <summary>
        /// OpenCsvFileNoHead
        /// </summary>
        /// <param name="mp"></param>
        public TabPage OpenCsvFileNoHead(MenuParam mp)
        {
            // Same flow as OpenCsvFile, except the import goes through InportCsvNoHead. A null
            // DataSet or an empty first table ends with null and no tab.
            formBase fBase = mp.fOwner;
                    
            //CSV読み込み
            mp.dSet = fBase.InportCsvNoHead(mp.fOwner,string.Empty, "", "");
            
            
            //nullチェック
            if (mp.dSet == null) { return null; }

            //0件チェック
            if (mp.dSet.Tables[0].Rows.Count < 1) { return null; }

            mp.strTitle = mp.dSet.Tables[0].Namespace;
            formView3 frmSub = new formView3();
            // fBase is mp.fOwner, so this reads the same ini file name as the other methods.
            frmSub.form_Init(fBase.iniFile.iniFileName, true);
            //親フォームにOwner情報をセット
            frmSub.SetOwner(mp.fOwner, mp.tabCon);
            
            frmSub.MenuLevel = mp.MenuLevel;
            frmSub.SetDBMS(mp.dbpara, mp.dbpara);  //当該フォームで使用する接続情報の設定
            frmSub.DTable = mp.dSet.Tables[mp.nDBNo];
            frmSub.BaseGridView = frmSub.dataGridView1;
            frmSub.BaseTSSL = mp.toolLabe;
            
            frmSub.FormBorderStyle = FormBorderStyle.None;
            frmSub.TopLevel = false;
            frmSub.Dock = DockStyle.Fill;  //フォームがタブページ全体を使用するように表示。
            frmSub.HideStatusBar(false, false, "");
            frmSub.Show();

            //メインフォームへセット
            return mp.CreateTabPage(frmSub);

        }

        /// <summary>
        /// InportExcel(CSVのエクセルVer)
        /// </summary>
        /// <param name="mp"></param>
        public DataSet InportExcel(MenuParam mp)
        {
            using (InportExcelClass imp = new InportExcelClass())
            {
                // The DataSet is returned from inside the using block, and the import helper is
                // disposed as the method exits.
                return imp.InportExcel(mp.fOwner, mp.strOptions, mp.strParam);
            }
        }
    }
}
