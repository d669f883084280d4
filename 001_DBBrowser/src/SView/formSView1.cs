using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DBBrowser.UForm;
using SysKobo.Controls;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;

namespace DBBrowser.SView
{
    /// <summary>
    /// The extraction window of a table: one condition per column; 抽出 builds the SELECT, puts it
    /// into the browser's editor and shows the result in the browser's grid. A condition with % or
    /// _ is a LIKE, one starting with &lt; &gt; or = keeps its operator, any other is an equality.
    /// </summary>
    public class formSView1 : formBase
    {
        public string strTableName = string.Empty;
        public websqlcmd WebService;

        private List<string> columns = new List<string>();
        private FormDockPanel owner;
        public DataGridViewCp dataGridView1 = new DataGridViewCp { Dock = DockStyle.Fill, AllowUserToAddRows = false };
        private Button button1 = new Button { Text = "抽出", Dock = DockStyle.Bottom };

        public formSView1()
        {
            Width = 420;
            Height = 420;
            Controls.Add(dataGridView1);
            Controls.Add(button1);
            button1.Click += button1_Click;
        }

        /// <summary>
        /// Reads the column names of the table; returns their count (0 on error).
        /// </summary>
        public int GetColumns()
        {
            columns.Clear();
            DataSet ds = WebService.fill1(WebService.ShowColumns(strTableName));
            if (dbsvex.IsServiceError(WebService))
                return 0;
            string nameColumn = WebService.ShowColumnsName()[0];
            foreach (DataRow r in ds.Tables[0].Rows)
                columns.Add(r[nameColumn].ToString());
            return columns.Count;
        }

        /// <summary>
        /// One condition cell per column, in one row.
        /// </summary>
        public void CreateSelectControl(FormDockPanel owner)
        {
            this.owner = owner;
            Text = "抽出 " + strTableName;
            DataTable dt = new DataTable("conditions");
            foreach (string c in columns)
                dt.Columns.Add(c);
            dt.Rows.Add(dt.NewRow());
            dataGridView1.DataSource = dt;
        }

        /// <summary>
        /// Turns the conditions into one row per column (項目, 条件).
        /// </summary>
        public void CreateSwapRowsandColumns()
        {
            DataTable src = (DataTable)dataGridView1.DataSource;
            DataTable dt = new DataTable("conditions");
            dt.Columns.Add("項目");
            dt.Columns.Add("条件");
            foreach (DataColumn c in src.Columns)
                dt.Rows.Add(c.ColumnName, src.Rows[0][c]);
            dataGridView1.DataSource = dt;
            dataGridView1.Columns[0].ReadOnly = true;
        }

        /// <summary>
        /// The SELECT for the conditions entered.
        /// </summary>
        public string CreateSQL()
        {
            dataGridView1.EndEdit();
            DataTable dt = (DataTable)dataGridView1.DataSource;
            string where = string.Empty;
            foreach (DataRow r in dt.Rows)
            {
                string v = r[1].ToString().Trim();
                if (v.Length == 0)
                    continue;
                string col = WebService.TableNameModify(r[0].ToString());
                string op = " = ";
                if (v.StartsWith("<=") || v.StartsWith(">=") || v.StartsWith("<>"))
                {
                    op = " " + v.Substring(0, 2) + " ";
                    v = v.Substring(2).Trim();
                }
                else if (v.StartsWith("<") || v.StartsWith(">") || v.StartsWith("="))
                {
                    op = " " + v.Substring(0, 1) + " ";
                    v = v.Substring(1).Trim();
                }
                else if (v.IndexOfAny(new char[] { '%', '_' }) >= 0)
                    op = " like ";
                where += (where.Length == 0 ? " where " : " and ") + col + op + "'" + v.ToDBString() + "'";
            }
            return "select * from " + WebService.TableNameModify(strTableName) + where;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string sql = CreateSQL();
            owner.textBox1.Text = sql;
            DataSet ds = WebService.fill1(sql);
            if (IsDBError(this, WebService, string.Empty))
                return;
            owner.ViewHelper.SetDataGridView(owner.dataGridView1, ds.Tables[0], string.Empty, true);
        }
    }
}
