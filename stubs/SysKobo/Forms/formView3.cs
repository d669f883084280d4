// Stand-in for the SysKobo framework's table view: shows a DataTable (DTable) in the grid.
using System;
using System.Data;

namespace SysKobo.Forms
{
    public partial class formView3 : formView1
    {
        DataTable dTable;

        /// <summary>The table the grid shows; it is bound at once.</summary>
        public DataTable DTable
        {
            get { return dTable; }
            set { dTable = value; SetDataGridView(string.Empty); }
        }

        /// <summary>Binds DTable to the grid under the given title and shows its row count.</summary>
        public void SetDataGridView(string title)
        {
            if (dTable == null) return;
            ViewHelper.SetDataGridView(dataGridView1, dTable, title, true);
            toolStripStatusLabel1.Text = string.Format("{0} 件", dTable.Rows.Count);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (dTable != null && dataGridView1.DataSource != dTable)
                SetDataGridView(string.Empty);
            base.OnLoad(e);
        }
    }
}
