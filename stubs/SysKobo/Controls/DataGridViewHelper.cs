// Stand-in for the SysKobo framework's grid helper: binding, row numbers, the grid's copy menu, cell links, selection count, cell summary.
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SysKobo.Stdlib;

namespace SysKobo.Controls
{
    public partial class DataGridViewHelper
    {
        protected Form owner;
        protected ToolStripStatusLabel tssl;
        protected ImageList imageList;
        /// <summary>Columns that the next binding hides (ColumnsHideSQLCommand).</summary>
        readonly Dictionary<DataGridView, string[]> hideColumns = new Dictionary<DataGridView, string[]>();

        public DataGridViewHelper(Form owner, ToolStripStatusLabel tssl, ImageList imageList)
        {
            this.owner = owner;
            this.tssl = tssl;
            this.imageList = imageList;
        }

        /// <summary>Binds the table; init rebuilds the columns. A non-empty title goes into the grid's Tag.</summary>
        public void SetDataGridView(DataGridView dgv, DataTable table, string title, bool init)
        {
            if (init)
            {
                dgv.DataSource = null;
                dgv.Columns.Clear();
                dgv.AutoGenerateColumns = true;
            }
            dgv.DataSource = table;
            if (!string.IsNullOrEmpty(title))
                dgv.Tag = title;
            string[] hide;
            if (hideColumns.TryGetValue(dgv, out hide))
            {
                foreach (string name in hide)
                    if (dgv.Columns.Contains(name))
                        dgv.Columns[name].Visible = false;
                hideColumns.Remove(dgv);
            }
        }

        /// <summary>The SQL's comment "HIDE: col1,col2" names columns that the next binding hides.</summary>
        public void ColumnsHideSQLCommand(DataGridView dgv, string sql)
        {
            Match m = Regex.Match(sql ?? string.Empty, @"HIDE:\s*([^*\r\n]+)", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                hideColumns.Remove(dgv);
                return;
            }
            var names = new List<string>();
            foreach (string s in m.Groups[1].Value.Split(','))
                if (s.Trim().Length > 0) names.Add(s.Trim());
            hideColumns[dgv] = names.ToArray();
        }

        /// <summary>The current row's value of the column, or "" when there is none.</summary>
        public string dataGridToColumnData(DataGridView dgv, string columnName)
        {
            if (dgv.CurrentRow == null || !dgv.Columns.Contains(columnName)) return string.Empty;
            object v = dgv.CurrentRow.Cells[columnName].Value;
            return v == null || v == DBNull.Value ? string.Empty : v.ToString();
        }

        /// <summary>Gives the grid a context menu that copies the selected cells, when it has none.</summary>
        public void dataGridView_SetContextMenuStrip(DataGridView dgv)
        {
            if (dgv.ContextMenuStrip != null) return;
            var cms = new ContextMenuStrip();
            cms.Items.Add("コピー", null, (s, e) => dataGridToClipboard(dgv));
            dgv.ContextMenuStrip = cms;
        }

        public void dataGridToClipboard(DataGridView dgv)
        {
            DataObject data = dgv.GetClipboardContent();
            if (data != null)
                Clipboard.SetDataObject(data, true);
        }

        /// <summary>Draws the row numbers into the row headers.</summary>
        public void dataGridView_RowPost(DataGridView dgv)
        {
            if (EventDatum.IsGetEventID(dgv, "EVENT_DATAGRIDVIEWROWPOSTPAINT")) return;
            dgv.RowPostPaint += (s, e) =>
            {
                var r = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, dgv.RowHeadersWidth - 4, e.RowBounds.Height);
                TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), dgv.RowHeadersDefaultCellStyle.Font ?? dgv.Font, r,
                    dgv.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            };
        }

        /// <summary>Opens a cell's URL or existing file on click (and on double click when asked).</summary>
        public void SetCellContentClick(DataGridView dgv, bool bDoubleClick)
        {
            if (!EventDatum.IsGetEventID(dgv, "EVENT_DATAGRIDVIEWCELLCONTENTCLICK"))
            {
                dgv.CellContentClick += (s, e) => OpenCellLink(dgv, e.RowIndex, e.ColumnIndex);
            }
            if (bDoubleClick && !EventDatum.IsGetEventID(dgv, "EVENT_DATAGRIDVIEWCELLCONTENTDOUBLECLICK"))
            {
                dgv.CellContentDoubleClick += (s, e) => OpenCellLink(dgv, e.RowIndex, e.ColumnIndex);
            }
        }

        void OpenCellLink(DataGridView dgv, int row, int col)
        {
            if (row < 0 || col < 0) return;
            object v = dgv[col, row].Value;
            string s = v == null ? string.Empty : v.ToString();
            if (!Tool.IsUrl(s) && !File.Exists(s)) return;
            try
            {
                Process.Start(s);
            }
            catch (Exception ex)
            {
                errinfo.WarningLog(owner, ex, "OpenCellLink");
            }
        }

        /// <summary>Shows the number of selected rows and cells in the label.</summary>
        public void Set_SelectionChanged(DataGridView dgv, ToolStripStatusLabel label)
        {
            if (label == null || EventDatum.IsGetEventID(dgv, "EVENT_DATAGRIDVIEWSELECTIONCHANGED")) return;
            dgv.SelectionChanged += (s, e) =>
                label.Text = string.Format("{0} 行 / {1} セル選択", dgv.SelectedRows.Count, dgv.SelectedCells.Count);
        }

        /// <summary>Turns the cell summary on or off: a cell equal to the one above it is painted blank.</summary>
        public void dataGridView_CellSummary(DataGridView dgv)
        {
            if (EventDatum.IsGetEventID(dgv, "EVENT_DATAGRIDVIEWCELLPAINTING"))
            {
                dgv.CellPainting -= CellSummary_Painting;
            }
            else
            {
                dgv.CellPainting += CellSummary_Painting;
            }
            dgv.Invalidate();
        }

        void CellSummary_Painting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            var dgv = (DataGridView)sender;
            if (e.RowIndex < 1 || e.ColumnIndex < 0) return;
            if (!Equals(dgv[e.ColumnIndex, e.RowIndex].Value, dgv[e.ColumnIndex, e.RowIndex - 1].Value)) return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
            e.Handled = true;
        }
    }
}
