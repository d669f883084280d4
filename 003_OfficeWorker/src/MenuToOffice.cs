using System;
using System.Data;
using System.Windows.Forms;
using SysKobo.Stdlib;

namespace OfficeWorker
{
    /// <summary>
    /// Hands grid rows to Word and Excel templates: the output settings of a menu entry and the two Office controls.
    /// </summary>
    public class MenuToOffice
    {
        /// <summary>INI section of the printers that a printer name may stand for.</summary>
        public const string strUNAME = "MenuToOffice";
        public const string strPrinterRep1 = "PrinterDuplex";
        public const string strPrinterRep2 = "PrinterLabel";
        public const string strPrinterRep3 = "PrinterUser1";
        public const string strPrinterRep4 = "PrinterUser2";
        /// <summary>List column that holds the running number.</summary>
        public const string strNO = "@@NO@@";

        public PrintInfo _printInfo;
        public WordControl _wordControl;
        public ExcelControl _excelControl;

        Form fOwner;

        public MenuToOffice(Form owner)
        {
            fOwner = owner;
            _printInfo = new PrintInfo();
            _wordControl = new WordControl(_printInfo);
            _excelControl = new ExcelControl(_printInfo);
        }

        /// <summary>
        /// Takes the output settings from a DBB_PMENU row (SLIST, GLIST, MATOME, PRINTOUT, COPIES, OPTIONS, TOPADRS,
        /// LISTROW), and turns a printer name that is one of the strPrinterRep keys into the printer the INI names for it.
        /// </summary>
        public void SetGlobalParam(DataRow dr)
        {
            _printInfo.nSList = Tool.atoi(GetColumn(dr, "SLIST"));
            _printInfo.nGList = Tool.atoi(GetColumn(dr, "GLIST"));
            _printInfo.nMatome = Tool.atoi(GetColumn(dr, "MATOME"));
            _printInfo.nPrint = Tool.atoi(GetColumn(dr, "PRINTOUT"));
            _printInfo.nCopies = Math.Max(1, Tool.atoi(GetColumn(dr, "COPIES")));
            _printInfo.strOptions = GetColumn(dr, "OPTIONS");
            _printInfo.strTopAdrs = GetColumn(dr, "TOPADRS").Trim() == string.Empty ? "A" : GetColumn(dr, "TOPADRS").Trim();
            _printInfo.strListRow = GetColumn(dr, "LISTROW");

            string strPName = _printInfo.strPName;
            foreach (string key in new string[] { strPrinterRep1, strPrinterRep2, strPrinterRep3, strPrinterRep4 })
            {
                if (string.Equals(strPName, key, StringComparison.OrdinalIgnoreCase)) {
                    _printInfo.strPName = new IniFileHandler().GetIniString(strUNAME, key, "");
                }
            }
            errinfo.WarningLog(fOwner, string.Format("SList={0} GList={1} Matome={2} Print={3} Copies={4} Printer={5}",
                _printInfo.nSList, _printInfo.nGList, _printInfo.nMatome, _printInfo.nPrint, _printInfo.nCopies, _printInfo.strPName),
                System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        static string GetColumn(DataRow dr, string name)
        {
            return dr.Table.Columns.Contains(name) ? dr[name].ToString() : string.Empty;
        }
    }
}
