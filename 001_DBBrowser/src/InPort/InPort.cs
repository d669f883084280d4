/*
 * Lets the user pick an Excel or CSV file, creates a table for it through TableOperation and then
 * hands the rows to a modal InsertForm2, which inserts them in batches. InPortData picks the file
 * kind from nType and opens a file dialog; if the dialog is cancelled the name is empty and the
 * import ends with false. The CSV path takes the table name from the file name and the column
 * names from the header row. The Excel path takes both from the first DataTable that
 * InportExcelClass returns. The count reported afterwards is read from the form's inscnt.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Collections;

using SysKobo.Stdlib;
using SysKobo.Forms;
using SysKobo.DBService;

namespace DBBrowser.InPort
{
    /// <summary>
    /// CSVでファイルからのデータ取込
    /// Excelファイルからのデータ取込
    /// </summary>
    public class InPort : IDisposable
    {
        /// <summary>
        /// FileOpenダイアログのフィルター文
        /// </summary>
        const string openFileDialogFilter1 = "CSVﾌｧｲﾙ(*.csv;*.txt)|*.csv;*.txt|All Files (*.*)|*.*";
        const string openFileDialogFilter2 = "Excelﾌｧｲﾙ(*.xls;*.xlsx;*.xlsm)|*.xls;*.xlsx;*.xlsm|All Files (*.*)|*.*";

        /// <summary>
        /// Holds the result of the last openFileDialog call: the chosen path, or strDefFile when
        /// the dialog was not confirmed.
        /// </summary>
        private string strFileName = string.Empty;

        /// <summary>
        /// Sequelite用
        /// DBにVarcharが存在しない場合に
        /// 独自でDB作成する場合の文字列
        /// </summary>
        string _strVARCHAR = string.Empty;
        /// <summary>
        /// Copied into TableOperation.strVARCHAR before a table is created, but only when
        /// Tool.IsNoEmpty accepts it; otherwise TableOperation keeps its own value.
        /// </summary>
        public string strVARCHAR
        {
            get { return _strVARCHAR; }
            set { _strVARCHAR = value; }
        }

        /// <summary>
        /// Nothing is held that needs releasing, so disposal does no work.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// CSVファイル/Excelファイルからのデータベース取込する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="wSrv">接続先</param>
        /// <param name="nType">
        ///  0:Excelファイルのみ
        ///  1:CSVファイル
        /// </param>
        /// <returns></returns>
        public bool InPortData(formBase sender, websqlcmd wSrv, int nType = 0)
        {
            string strInpFName = string.Empty;

            // Excelファイル
            if (nType == 0)
            {
                // Only nType 0 takes the Excel branch; 1 and every other value fall through to the
                // CSV import below.
                strInpFName = openFileDialog(sender, string.Empty, string.Empty, openFileDialogFilter2, "Excelﾌｧｲﾙを開く");
                // Both dialog calls pass an empty strDefFile, so cancelling returns an empty name
                // and the import stops here.
                if (string.IsNullOrEmpty(strInpFName))
                    return false;
                return InportExcel(sender, strInpFName, wSrv);
            }

            // CSVファイル
            strInpFName = openFileDialog(sender, string.Empty, string.Empty, openFileDialogFilter1, "CSVﾌｧｲﾙを開く");
            if (string.IsNullOrEmpty(strInpFName))
                return false;

            // The table name is the file name without extension in upper case, e.g. items.csv
            // gives ITEMS.
            string strTblName = Path.GetFileNameWithoutExtension(strInpFName).ToUpper();

            return InportCsv(sender, strInpFName, wSrv, strTblName);
        }

        /// <summary>
        /// Reads the whole CSV into an ArrayList of string arrays, settles which row holds the
        /// column names, creates the table and runs InsertForm2 over the rows.
        /// </summary>
        private bool InportCsv(formBase sender, string strInpFName,
                websqlcmd wSrv, string strTblName)
        {
            // ArrayListにCSVデータを一括読み込む
            ArrayList arrCsvData = sender.GetArrCsvData(sender, strInpFName, string.Empty, string.Empty);
            if (arrCsvData.Count < 1)
            {
                sender.MessageInfo(strInpFName + "\u3000のデータが存在しません。");
                return false;
            }

            string[] strClmCaption = (string[])arrCsvData[0];
            // With a single row, the row is compared with itself, so it is kept as the header.
            string[] strDataCaption = (arrCsvData.Count > 1)
                                    ? (string[])arrCsvData[1] : (string[])arrCsvData[0];
            // A first row whose field count differs from the second is dropped, and the next row
            // becomes the header; e.g. a 1-field title line above a 5-field header is removed.
            if (strClmCaption.Length != strDataCaption.Length)
            {
                arrCsvData.RemoveAt(0);
            }

            // 指定テーブルのカラム名を取得する SQLのシンタックス抽出
            string[] strClmName = (string[])arrCsvData[0];

            using (var tblOpe = new TableOperation(strTblName))
            {
                if (Tool.IsNoEmpty(_strVARCHAR))
                {
                    tblOpe.strVARCHAR = _strVARCHAR;
                }

                // テンポラリテーブルを作成する
                var param = new TableOperation.CreateParam(sender,
                        wSrv, tblOpe.strTableName, strClmName);
                // On success, row 0 is replaced by the column list from GetColumn, or by the
                // original names when that is null, so the form builds its INSERT statements from
                // those names.
                if (tblOpe.CreateTable(param))
                {
                    // 「,」文字の時は、ダブルクォートは"で囲まれているので、除いておく
                    arrCsvData[0] = tblOpe.GetColumn() ?? strClmName;

                    using (var frmIns = new InsertForm2())
                    {
                        //    プロセス表示フォーム起動
                        frmIns.form_Init(sender.iniFile.iniFileName, true);
                        // The form treats arrCsvData[0] as the header and inserts from index 1
                        // onward.
                        frmIns.arrCsvData = arrCsvData;
             
                        frmIns.wSrv = wSrv;
                        frmIns.strTempName = tblOpe.strTableName;
                        frmIns.ShowDialog(sender);

                        // Both counts leave out the header row: with a header plus 100 data rows,
                        // a full run leaves inscnt at 101 and shows 100 / 100.
                        string strMSG = string.Format("{0} / {1} 件処理しました。",
                                (frmIns.inscnt - 1).ToString(), (arrCsvData.Count - 1).ToString());
                        sender.MessageInfo(strMSG);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the workbook into a DataSet, uses only its first table, creates a table named
        /// after it and runs InsertForm2 over its rows.
        /// </summary>
        private bool InportExcel(formBase sender, string strInpFName, 
                websqlcmd wSrv)
        {
            // Excelファイルの取込
            InportExcelClass imp = new InportExcelClass();

            // NPOI
            DataSet ds = imp.InportExcel(sender, strInpFName, string.Empty);
            if (ds == null)
                return false;

            // A missing DataSet, or a first table with no rows, ends the import without a message.
            if (ds.Tables[0].Rows.Count < 1)
                return false;

            DataTable dt = ds.Tables[0];

            // '$' characters are removed from the table name before upper-casing, e.g. Sheet1$
            // becomes SHEET1.
            using (var tblOpe = new TableOperation(dt.TableName.Replace("$", string.Empty).ToUpper()))
            {
                if (Tool.IsNoEmpty(_strVARCHAR))
                {
                    tblOpe.strVARCHAR = _strVARCHAR;
                }

                //* テーブルにカラム名がない場合
                string[] colname = new string[dt.Columns.Count];
                // Column names come from each DataColumn's Caption, in column order.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    colname[i] = dt.Columns[i].Caption;
                }

                // テンポラリテーブルを作成する
                var param = new TableOperation.CreateParam(sender, wSrv,
                        tblOpe.strTableName, colname, dt);

                if (tblOpe.CreateTable(param))
                {
                    using (var frmIns = new InsertForm2())
                    {
                        //    プロセス表示フォーム起動
                        frmIns.form_Init(sender.iniFile.iniFileName, true);
                        frmIns.dt = ds.Tables[0];

                        frmIns.wSrv = wSrv;
                        frmIns.strTempName = tblOpe.strTableName;
                        frmIns.ShowDialog(sender);
                        // In DataTable mode inscnt starts at 0 and no header is subtracted, so a
                        // full run over 45 rows shows 45 / 45.
                        int inscnt = frmIns.inscnt;

                        string strMSG = inscnt.ToString()
                                        + " / " + dt.Rows.Count.ToString()
                                        + " 件処理しました。";
                        sender.MessageInfo(strMSG);
                    }
                    return true;
                }
                // Unlike the CSV path, a failed CreateTable shows the error information here
                // before returning false.
                errinfo.MsgShow(sender);
            }
            return false;
        }

        /// <summary>
        /// ファイルを開くコモンダイアログ
        /// </summary>
        /// <param name="sender">親ウィンドウのフォーム</param>
        /// <param name="strFile">ファイル名（初期値指定）</param>
        /// <param name="strDefFile">選択ファイル名（初期パス取出）</param>
        /// <param name="strFilter">拡張子フィルタ文</param>
        /// <param name="strTitle">タイトル名</param>
        /// <returns>
        /// 選択ファイル名（存在する場合に選択ファイル名に)
        /// どちらもない場合は、指定したファイル名を戻す
        /// </returns>
        public string openFileDialog(formBase sender, string strFile,
            string strDefFile, string strFilter, string strTitle)
        {
            // ファイル選択コモンダイアログ
            using (var dlg = new OpenFileDialog())
            {
                // Each dialog property is set only for a non-empty argument; otherwise the dialog
                // keeps its default.
                if (!string.IsNullOrEmpty(strFile))
                {
                    dlg.FileName = strFile;
                }
                if (!string.IsNullOrEmpty(strDefFile))
                {

                    // The initial folder is the directory part of strDefFile, which is also what
                    // the method returns when the dialog is cancelled.
                    dlg.InitialDirectory = Path.GetDirectoryName(strDefFile);
                }
                if (!string.IsNullOrEmpty(strFilter))
                {
                    dlg.Filter = strFilter;
                }
                if (!string.IsNullOrEmpty(strTitle))
                {
                    dlg.Title = strTitle;
                }
                if (dlg.ShowDialog(sender) == DialogResult.OK)
                {
                    //  存在するファイル名を取り出す
                    strFileName = dlg.FileName;
                }
                else
                {
                    strFileName = strDefFile;
                }
            }
            return strFileName;
        }
    }
}
