using System;

namespace OfficeWorker
{
    /// <summary>
    /// Output settings of one menu entry (a DBB_PMENU row, see MenuToOffice.SetGlobalParam).
    /// </summary>
    public class PrintInfo
    {
        /// <summary>Blank form: placeholders are filled with empty text.</summary>
        public bool bBlankPrinting = false;
        /// <summary>Printer name; empty for the default printer.</summary>
        public string strPName = string.Empty;
        /// <summary>1: the rows go into the placeholder slots of one Word document, one slot per row.</summary>
        public int nMatome = 0;
        /// <summary>0: all rows of the grid; otherwise the selected rows.</summary>
        public int nGList = 0;
        /// <summary>0: the document is shown; 1: printed; 2: printed on both sides.</summary>
        public int nPrint = 0;
        /// <summary>Excel: 0 one row per workbook through placeholders; 1 a list of rows; 2 or more a list with a header row.</summary>
        public int nSList = 0;
        /// <summary>Copies to print.</summary>
        public int nCopies = 1;
        /// <summary>Excel: column letters of the list's first column.</summary>
        public string strTopAdrs = "A";
        /// <summary>Excel: the grid columns of the list (MenuToOffice.strNO for a running number), comma separated.</summary>
        public string strOptions = string.Empty;
        /// <summary>Excel: "rows per page,rows from page to page,first row of the list".</summary>
        public string strListRow = string.Empty;

        public string[] OptionsSplit()
        {
            string[] list = strOptions.Split(',');
            for (int i = 0; i < list.Length; i++) {
                list[i] = list[i].Trim();
            }
            return list;
        }

        /// <summary>The three numbers of strListRow; a missing one is "0".</summary>
        public string[] ListRowSplit()
        {
            string[] list = { "0", "0", "0" };
            string[] s = strListRow.Split(',');
            for (int i = 0; i < s.Length && i < list.Length; i++) {
                if (s[i].Trim() != string.Empty) {
                    list[i] = s[i].Trim();
                }
            }
            return list;
        }
    }
}
