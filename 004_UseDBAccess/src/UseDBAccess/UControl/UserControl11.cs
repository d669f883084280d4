/*
 * Loads the DBB_DOCUMENT rows once, on Load, into the grid. Later searches only re-filter those
 * rows in memory through the DataTable's DefaultView, with no new query. The open button reads the
 * path from the current row's ファイル cell and checks it before launching. Filter needs DataLoad to
 * have bound a DataTable first; before that, or after a failed load, it does nothing.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace UseDBAccess.UControl
{
    /// <summary>
    /// 文書一覧: lists the documents registered in table DBB_DOCUMENT of data source strAppDB,
    /// filtered by title, and opens the chosen one through explorer.exe.
    /// </summary>
    public class UserControl11 : formBase
    {
        /// <summary>The data source (INI section) that holds the documents.</summary>
        public string strAppDB = string.Empty;

        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripLabel1;
        public ToolStripTextBox toolStripTextBox1;
        private ToolStripButton toolStripButtonFind;
        private ToolStripButton toolStripButtonOpen;
        public DataGridView dataGridView1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;

        public UserControl11()
        {
            InitializeComponent();
        }

        private void DataLoad()
        {
            using (CCursor c = new CCursor(this))
            using (websqlcmd ws = dbsvex.SetDataServer(this, strAppDB, ""))
            {
                // The column aliases are the names the rest of the class looks up: 表題 in the row
                // filter and ファイル in the open handler. Renaming an alias breaks them.
                DataSet ds = ws.fill(new string[] { "select SID 番号, TITLE 表題, FILEPATH ファイル, REMARKS 備考 from DBB_DOCUMENT order by SID" });
                if (dbsvex.IsServiceError(ws))
                {
                    errinfo.MsgShow(this, ws);
                    return;
                }
                dataGridView1.DataSource = ds.Tables[0];
                // Runs after binding so that any text already typed applies to the fresh rows and
                // the count is updated.
                Filter();
            }
        }

        private void Filter()
        {
            var dt = dataGridView1.DataSource as DataTable;
            if (dt == null) return;
            // Quotes are doubled for the string literal, and [, * and % are wrapped in brackets so
            // LIKE matches them literally. For example, 50% becomes 50[%]. The [ must be replaced
            // first, or the brackets added for * and % would be escaped again.
            string title = toolStripTextBox1.Text.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            // Empty text clears the filter, so every row shows again.
            dt.DefaultView.RowFilter = title.Length == 0 ? string.Empty : "表題 like '*" + title + "*'";
            toolStripStatusLabel1.Text = string.Format("{0} 件", dt.DefaultView.Count);
        }

        private void UserControl11_Load(object sender, EventArgs e)
        {
            // Keeps the designer from connecting to the data source.
            if (DesignMode) return;
            DataLoad();
        }

        private void toolStripButtonFind_Click(object sender, EventArgs e)
        {
            Filter();
        }

        /// <summary>Opens the file of the current row, with @@APP@@ and %VAR% expanded.</summary>
        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null) return;
            // A DBNull cell gives an empty string, which File.Exists rejects, so the not-found
            // message is shown.
            string file = Tool.PathReplace(dataGridView1.CurrentRow.Cells["ファイル"].Value.ToString());
            if (!File.Exists(file))
            {
                errinfo.MsgShow(this, "ファイルが見つかりません。\r\n" + file);
                return;
            }
            // The path is wrapped in quotes so that a path with spaces reaches explorer as one
            // argument.
            Process.Start("explorer.exe", "\"" + file + "\"");
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonFind = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.toolStripTextBox1,
            this.toolStripButtonFind,
            this.toolStripButtonOpen});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Text = "表題";
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripButtonFind.Name = "toolStripButtonFind";
            this.toolStripButtonFind.Text = "検索";
            this.toolStripButtonFind.Click += new System.EventHandler(this.toolStripButtonFind_Click);
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Text = "開く";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // UserControl11
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "UserControl11";
            this.Text = "文書一覧";
            this.Load += new System.EventHandler(this.UserControl11_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
