// Stand-in for the SysKobo framework's grid helper: link column names, saved column size modes and the column list.
using System;
using System.Linq;
using System.Windows.Forms;
using SysKobo.Forms;
using SysKobo.Stdlib;

namespace SysKobo.Controls
{
    public partial class DataGridViewHelper
    {
        /// <summary>Upper-case names of the columns that hold links.</summary>
        public string urlcolumnName = "URL,LINK,HTTP";

        IniFileHandler Ini
        {
            get { var f = owner as formBase; return f == null ? new IniFileHandler() : f.iniFile; }
        }

        /// <summary>Restores the grid's column size mode saved under key.</summary>
        public void dataGridView_LoadAutoModes(string key, DataGridView dgv)
        {
            int mode = Ini.GetIniInt("AutoSizeColumnsMode", key, (int)dgv.AutoSizeColumnsMode);
            if (Enum.IsDefined(typeof(DataGridViewAutoSizeColumnsMode), mode))
                dgv.AutoSizeColumnsMode = (DataGridViewAutoSizeColumnsMode)mode;
        }

        public void dataGridView_SaveAutoModes(string key, DataGridView dgv)
        {
            Ini.WriteIniString("AutoSizeColumnsMode", key, ((int)dgv.AutoSizeColumnsMode).ToString());
        }

        /// <summary>Copies the column names, one a line.</summary>
        public void OutputColumnsTxt(DataGridView dgv)
        {
            Clipboard.SetText(string.Join(Environment.NewLine, dgv.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText)));
        }
    }
}
