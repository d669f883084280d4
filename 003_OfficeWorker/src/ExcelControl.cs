using System;
using System.IO;
using SysKobo.Stdlib;
using Excel = Microsoft.Office.Interop.Excel;

namespace OfficeWorker
{
    /// <summary>
    /// Excel templates: a new workbook from the template, its placeholders and list pages filled, then printed or shown.
    /// </summary>
    public class ExcelControl
    {
        PrintInfo _printInfo;
        Excel.Application _app;

        public ExcelControl(PrintInfo printInfo)
        {
            _printInfo = printInfo;
        }

        public bool IsExcel(string strFile)
        {
            switch (Path.GetExtension(strFile ?? string.Empty).ToLowerInvariant())
            {
                case ".xls":
                case ".xlsx":
                case ".xlsm":
                case ".xlt":
                case ".xltx":
                case ".xltm":
                    return true;
            }
            return false;
        }

        /// <summary>A new workbook made from the template; Excel starts hidden when it is not running.</summary>
        public Excel.Workbook Open(string strFile)
        {
            if (_app == null)
            {
                _app = new Excel.Application();
                _app.Visible = false;
                _app.DisplayAlerts = false;
            }
            return _app.Workbooks.Add(strFile);
        }

        /// <summary>The first sheet, which holds the form.</summary>
        public Excel.Worksheet GetSheet(Excel.Workbook book)
        {
            return (Excel.Worksheet)book.Worksheets[1];
        }

        /// <summary>Replaces each placeholder on the sheet with its value (empty for blank printing).</summary>
        public void Fill(Excel.Worksheet sheet, string[] ParaList, string[] ValueList)
        {
            for (int i = 0; i < ParaList.Length && i < ValueList.Length; i++)
            {
                if (ParaList[i] == string.Empty) {
                    continue;
                }
                sheet.Cells.Replace(ParaList[i], _printInfo.bBlankPrinting ? string.Empty : (ValueList[i] ?? string.Empty));
            }
        }

        /// <summary>
        /// Lays out page nPage of a list below the others: the first page's rows (PrintInfo.ListRowSplit()[1] rows from
        /// the top) are copied to where the page starts. False when pages do not stack (no rows from page to page).
        /// </summary>
        public bool CopyPage(Excel.Worksheet sheet, int nPage)
        {
            int nStride = Tool.atoi(_printInfo.ListRowSplit()[1]);
            if (nStride < 1) {
                return false;
            }
            sheet.Range["1:" + nStride.ToString()].Copy(sheet.Range["A" + (nStride * nPage + 1).ToString()]);
            return true;
        }

        /// <summary>Prints the workbook and closes it (PrintInfo.nPrint &gt; 0), or shows it.</summary>
        public void Output(Excel.Workbook book)
        {
            if (_printInfo.nPrint > 0)
            {
                book.PrintOut(Copies: _printInfo.nCopies,
                    ActivePrinter: _printInfo.strPName != string.Empty ? _printInfo.strPName : Type.Missing);
                book.Close(false);
            }
            else {
                _app.Visible = true;
            }
        }

        /// <summary>Ends Excel unless it shows workbooks.</summary>
        public void Quit()
        {
            if (_app == null) {
                return;
            }
            if (!_app.Visible) {
                _app.Quit();
            }
            _app = null;
        }
    }
}
