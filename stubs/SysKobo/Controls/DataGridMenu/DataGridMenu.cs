// Stand-in for the SysKobo framework's grid menu base: connection, menu rows (DBB_PMENU and pMenu*.ini), and the grid helpers the menus use.
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Stdlib;

namespace SysKobo.Controls.DataGridMenu
{
    public partial class DataGridMenu
    {
        public MenuParam mp;
        /// <summary>The values of @@PARAMS0@@, @@PARAMS1@@, ...</summary>
        public string[] strParams = new string[0];
        /// <summary>Tables[0]: the menu rows; Tables[1]: their groups (gtitle).</summary>
        public DataSet gdSet;
        /// <summary>Logs why each entry shows or not (INI [DataGridMenu] WarningLogMenu).</summary>
        public bool bWarningLogMenu = new IniFileHandler().GetIniBool("DataGridMenu", "WarningLogMenu", false);

        DBparam dbds = new DBparam();
        DBparam elds = new DBparam();

        public void SetDBMS(DBparam db, DBparam errLog)
        {
            dbds = db ?? new DBparam();
            elds = errLog ?? new DBparam();
        }

        public webservice SetSqlServer()
        {
            return new webservice(mp == null ? null : mp.fOwner, dbds, elds);
        }

        /// <summary>The WHERE clause of the menu rows: those in use (umuflg).</summary>
        public string GetMenuData_Where(webservice ws)
        {
            return " where umuflg > 0 ";
        }

        /// <summary>Adds the entries of the personal INI\{menudir}*.ini files ([{menudir}Item] Keys=sec1;sec2, each section's keys are menu columns).</summary>
        public void GetIniMenu(string menudir)
        {
            string path = Path.Combine(Tool.GetPersonalPath(), "INI");
            if (gdSet == null || gdSet.Tables.Count < 2 || !Directory.Exists(path)) return;
            foreach (string file in Directory.GetFiles(path, menudir + "*.ini", SearchOption.AllDirectories))
            {
                var ini = new IniFileHandler(file);
                foreach (string k in ini.GetIniString(menudir + "Item", "Keys", string.Empty).Split(';'))
                {
                    if (k.Length == 0) continue;
                    DataRow dr = gdSet.Tables[0].NewRow();
                    foreach (DataColumn dc in gdSet.Tables[0].Columns)
                    {
                        string v = ini.GetIniString(k, dc.ColumnName, string.Empty);
                        if (v.Length > 0) dr[dc] = v;
                    }
                    if (dr["sid"] == DBNull.Value || dr["title"] == DBNull.Value) continue;
                    gdSet.Tables[0].Rows.Add(dr);
                    string g = dr["gtitle"].ToString();
                    if (g.Length > 0 && gdSet.Tables[1].Select("gtitle = '" + g.Replace("'", "''") + "'").Length == 0)
                        gdSet.Tables[1].Rows.Add(g, 1);
                }
            }
        }

        /// <summary>How many of the names are column names (or header texts) of the grid.</summary>
        public int IsHeaderText(DataGridView dgv, string[] names)
        {
            int n = 0;
            foreach (string s in names)
            {
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    if (c.Name == s || c.HeaderText == s)
                    {
                        n++;
                        break;
                    }
                }
            }
            return n;
        }

        /// <summary>Hides each group item with no visible entry, and shows the others.</summary>
        public void HideDropDownItems(ContextMenuStrip cm, DataTable groups)
        {
            foreach (DataRow dr in groups.Rows)
            {
                var g = cm.Items[dr["gtitle"].ToString()] as ToolStripMenuItem;
                if (g == null) continue;
                bool any = false;
                foreach (ToolStripItem item in g.DropDownItems)
                    any |= item.Available;
                g.Visible = any;
            }
        }

        /// <summary>The grid's column names in display order.</summary>
        public string[] dataGridToColumnName(DataGridView dgv)
        {
            var cols = new DataGridViewColumn[dgv.Columns.Count];
            foreach (DataGridViewColumn c in dgv.Columns)
                cols[c.DisplayIndex] = c;
            return Array.ConvertAll(cols, c => c.Name);
        }

        /// <summary>Writes the Byte[] cell to the file and opens it.</summary>
        public void dataGridToFiles(string strFileName, int rowIndex, string column)
        {
            var data = mp.dgv.Rows[rowIndex].Cells[column].Value as byte[];
            if (data == null) return;
            string dir = Path.GetDirectoryName(strFileName);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(strFileName, data);
            Process.Start(strFileName);
        }

        public bool DeleteFile(string file)
        {
            try
            {
                File.Delete(file);
                return true;
            }
            catch (Exception ex)
            {
                errinfo.WarningLog(this, ex, "DeleteFile");
                return false;
            }
        }
    }
}
