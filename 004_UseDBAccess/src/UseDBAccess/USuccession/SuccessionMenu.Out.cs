using System;
using System.Windows.Forms;

using OfficeWorker;

using SysKobo.Stdlib;

using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

namespace UseDBAccess.USuccession
{
    /// <summary>
    /// 引き継ぎ用データ作成メニュー: Word / Excel テンプレートへの出力
    /// </summary>
    public partial class SuccessionMenu
    {
        /* ------------------------------------------ */
        /* Word まとめ出力: 行ごとに次の差し込み枠へ  */
        /* ------------------------------------------ */
        /// <summary>
        /// The rows (all rows, or the selected ones when nGList is set) go into the placeholder slots of one document,
        /// one slot per row. A document without a free slot is output and the next one is made from the template;
        /// slots left over stay blank.
        /// </summary>
        private void WordOut1(string strFile, string[] ParaList, string[] CellList)
        {
            bool bSelected = (_printInfo.nGList != 0);
            Object oFile = IsTemplateFile(strFile, bSelected);
            if (oFile == null) {
                return;
            }

            Word.Document doc = null;
            try
            {
                for (int n = NextRow(0, bSelected); n >= 0; n = NextRow(n + 1, bSelected))
                {
                    string[] ValueList = GetRowValues(n, CellList);

                    if ((doc != null) && _wordControl.Fill(doc, ParaList, ValueList, false)) {
                        continue;
                    }
                    if (doc != null) {
                        WordOutput(doc, ParaList);
                    }
                    doc = _wordControl.Open(oFile.ToString());
                    _wordControl.Fill(doc, ParaList, ValueList, false);
                }
                if (doc != null) {
                    WordOutput(doc, ParaList);
                }
            }
            finally {
                _wordControl.Quit();
            }

            if (_printInfo.nPrint == 0) {
                AppActivate(true);
            }
        }

        /* ------------------------------------------ */
        /* Word 出力: ロードした全行を一行一文書      */
        /* ------------------------------------------ */
        private void WordOut2(string strFile, string[] ParaList, string[] CellList)
        {
            WordOutRows(strFile, ParaList, CellList, false);
        }

        /* ------------------------------------------ */
        /* Word 出力: 選択行を一行一文書              */
        /* ------------------------------------------ */
        private void WordOut3(string strFile, string[] ParaList, string[] CellList)
        {
            WordOutRows(strFile, ParaList, CellList, true);
        }

        /* ------------------------------------------ */
        /* Excel 出力: 一行一ブック (差し込みのみ)    */
        /* ------------------------------------------ */
        /// <summary>
        /// Each row (all rows, or the selected ones when nGList is set) fills the placeholders of a workbook of its own.
        /// </summary>
        private void ExcelOut1(string strFile, string[] ParaList, string[] CellList)
        {
            bool bSelected = (_printInfo.nGList != 0);
            Object oFile = IsTemplateFile(strFile, bSelected);
            if (oFile == null) {
                return;
            }

            try
            {
                for (int n = NextRow(0, bSelected); n >= 0; n = NextRow(n + 1, bSelected))
                {
                    Excel.Workbook book = _excelControl.Open(oFile.ToString());
                    _excelControl.Fill(_excelControl.GetSheet(book), ParaList, GetRowValues(n, CellList));
                    _excelControl.Output(book);
                }
            }
            finally {
                _excelControl.Quit();
            }

            if (_printInfo.nPrint == 0) {
                AppActivate(false);
            }
        }

        /* ------------------------------------------ */
        /* Excel 一覧出力: ロードした全行             */
        /* ------------------------------------------ */
        private void ExcelOut2(string strFile, string[] ParaList, string[] CellList)
        {
            ExcelOutList(strFile, ParaList, CellList, false);
        }

        /* ------------------------------------------ */
        /* Excel 一覧出力: 選択行                     */
        /* ------------------------------------------ */
        private void ExcelOut3(string strFile, string[] ParaList, string[] CellList)
        {
            ExcelOutList(strFile, ParaList, CellList, true);
        }

        /// <summary>
        /// One document per row, all rows or the selected ones.
        /// </summary>
        private void WordOutRows(string strFile, string[] ParaList, string[] CellList, bool bSelected)
        {
            Object oFile = IsTemplateFile(strFile, bSelected);
            if (oFile == null) {
                return;
            }

            try
            {
                for (int n = NextRow(0, bSelected); n >= 0; n = NextRow(n + 1, bSelected))
                {
                    Word.Document doc = _wordControl.Open(oFile.ToString());
                    _wordControl.Fill(doc, ParaList, GetRowValues(n, CellList));
                    _wordControl.Output(doc);
                }
            }
            finally {
                _wordControl.Quit();
            }

            if (_printInfo.nPrint == 0) {
                AppActivate(true);
            }
        }

        /// <summary>
        /// Slots left over stay blank, then the document is printed or shown.
        /// </summary>
        private void WordOutput(Word.Document doc, string[] ParaList)
        {
            _wordControl.Fill(doc, ParaList, new string[ParaList.Length]);
            _wordControl.Output(doc);
        }

        /// <summary>
        /// The rows (all, or the selected ones) as a list, page by page through OutputExcel_Meisai1/2. The form's
        /// placeholders take the first row's values. Pages stack down the sheet when the template names the rows
        /// from page to page (ListRowSplit()[1]); otherwise each page is a workbook of its own.
        /// </summary>
        private void ExcelOutList(string strFile, string[] ParaList, string[] CellList, bool bSelected)
        {
            Object oFile = IsTemplateFile(strFile, bSelected);
            if (oFile == null) {
                return;
            }

            int nRows = Tool.atoi(_printInfo.ListRowSplit()[0]);
            int nCount = bSelected ? mp.dgv.SelectedRows.Count : mp.dgv.RowCount;
            int nPages = (nRows > 0) ? Math.Max(1, (nCount + nRows - 1) / nRows) : 1;
            string[] ValueList = GetRowValues(NextRow(0, bSelected), CellList);

            Excel.Workbook book = null;
            Excel.Worksheet sheet = null;
            try
            {
                for (int nPage = 0; nPage < nPages; nPage++)
                {
                    if ((book != null) && !_excelControl.CopyPage(sheet, nPage))
                    {
                        _excelControl.Fill(sheet, ParaList, ValueList);
                        _excelControl.Output(book);
                        book = null;
                    }
                    if (book == null)
                    {
                        book = _excelControl.Open(oFile.ToString());
                        sheet = _excelControl.GetSheet(book);
                    }

                    if (bSelected) {
                        OutputExcel_Meisai2(nPage, sheet);
                    }
                    else {
                        OutputExcel_Meisai1(nPage, sheet);
                    }
                }
                _excelControl.Fill(sheet, ParaList, ValueList);
                _excelControl.Output(book);
            }
            finally {
                _excelControl.Quit();
            }

            if (_printInfo.nPrint == 0) {
                AppActivate(false);
            }
        }

        /// <summary>
        /// The next row to output from n on: the next selected row, or with bSelected false the next row; -1 at the end.
        /// </summary>
        private int NextRow(int n, bool bSelected)
        {
            if (bSelected) {
                return NextSelected(n);
            }
            return ((n < mp.dgv.Rows.Count) && !mp.dgv.Rows[n].IsNewRow) ? n : -1;
        }

        /// <summary>
        /// The row's values of the columns for the placeholders (a column the grid lacks, or binary data, gives
        /// empty text). The output is logged with the row's patient number.
        /// </summary>
        private string[] GetRowValues(int n, string[] CellList)
        {
            DataGridViewRow r = mp.dgv.Rows[n];
            string[] ValueList = new string[CellList.Length];

            for (int i = 0; i < CellList.Length; i++)
            {
                if (mp.dgv.Columns.Contains(CellList[i]))
                {
                    object value = r.Cells[CellList[i]].Value;
                    ValueList[i] = (value is byte[]) ? string.Empty : Convert.ToString(value);
                }
                else {
                    ValueList[i] = string.Empty;
                }
            }

            errinfo.WarningLog(mp.fOwner, string.Format("{0} {1}", mp.strTitle, GetPatientno(r, PatientNoColumnsName)),
                System.Reflection.MethodBase.GetCurrentMethod().Name);
            return ValueList;
        }
    }
}
