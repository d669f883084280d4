/*
 * Builds one SELECT from db_table and the order list. That same statement loads the grid and is
 * passed to BuilderUpdate when saving, so both see the same columns. db_app, db_table and any
 * SetSQLOrder call must be set before the form loads, because Load runs the query. dsEdit holds
 * the loaded DataSet whose changes are written back. After a successful save, the table is read
 * again.
 */
using System;
using System.Data;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// テーブル編集: edits the rows of table db_table of data source db_app in the given order,
    /// and saves the edits back to the table.
    /// </summary>
    public class FormDBEdit : formBase
    {
        public string db_app = string.Empty;
        public string db_table = string.Empty;
        /// <summary>
        /// Never null, because SetSQLOrder maps null to empty, so SelectSQL can call Trim without a
        /// check.
        /// </summary>
        private string strOrder = string.Empty;
        /// <summary>
        /// Null until a load succeeds; Save does nothing while it is null.
        /// </summary>
        private DataSet dsEdit;

        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonSave;
        private ToolStripButton toolStripButtonClose;
        public DataGridView dataGridView1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;

        public FormDBEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 並び順 (the ORDER BY list); empty keeps the table's own order.
        /// </summary>
        public void SetSQLOrder(string strSQLOrder)
        {
            strOrder = strSQLOrder ?? string.Empty;
        }

        private string SelectSQL()
        {
            string sql = "select * from " + db_table;
            // Text of only spaces counts as empty, so no ORDER BY is added.
            if (strOrder.Trim().Length > 0)
                sql += " order by " + strOrder;
            return sql;
        }

        private void DataLoad()
        {
            using (CCursor c = new CCursor(this))
            using (websqlcmd ws = dbsvex.SetDataServer(this, db_app, ""))
            {
                DataSet ds = ws.fill(new string[] { SelectSQL() });
                if (dbsvex.IsServiceError(ws))
                {
                    errinfo.MsgShow(this, ws);
                    return;
                }
                // Stored only after the error check, so a failed reload keeps the previous set.
                dsEdit = ds;
                dataGridView1.DataSource = ds.Tables[0];
                toolStripStatusLabel1.Text = string.Format("{0} : {1} 件", db_table, ds.Tables[0].Rows.Count);
            }
        }

        private void FormDBEdit_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            DataLoad();
        }

        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            if (dsEdit == null) return;
            // Commits the cell being edited, then the current row, into the DataTable; otherwise
            // HasChanges would miss the last typed value.
            dataGridView1.EndEdit();
            BindingContext[dataGridView1.DataSource].EndCurrentEdit();
            // With no changes, no connection is opened.
            if (!dsEdit.HasChanges()) return;

            using (CCursor c = new CCursor(this))
            using (websqlcmd ws = dbsvex.SetDataServer(this, db_app, ""))
            {
                ws.BuilderUpdate(dsEdit, SelectSQL());
                if (dbsvex.IsServiceError(ws))
                {
                    errinfo.MsgShow(this, ws);
                    return;
                }
            }
            // Reloads to show the stored state and reset change tracking. On error it returns
            // before this, so the user's edits stay in the grid.
            DataLoad();
        }

        private void toolStripButtonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonClose = new System.Windows.Forms.ToolStripButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonSave,
            this.toolStripButtonClose});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Text = "保存";
            this.toolStripButtonSave.Click += new System.EventHandler(this.toolStripButtonSave_Click);
            // 
            // toolStripButtonClose
            // 
            this.toolStripButtonClose.Name = "toolStripButtonClose";
            this.toolStripButtonClose.Text = "閉じる";
            this.toolStripButtonClose.Click += new System.EventHandler(this.toolStripButtonClose_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // FormDBEdit
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "FormDBEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormDBEdit";
            this.Load += new System.EventHandler(this.FormDBEdit_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
