/*
 * The section names fill the combo, and each selection rebuilds a key/value DataTable bound to the
 * grid. Saving writes only rows edited or added since that table was loaded. The caller reads
 * DialogResult to know which button closed the form.
 */
using System;
using System.Data;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.DBService;

namespace UseDBAccess.INI
{
    /// <summary>
    /// 設定: edits the keys of one section of the program's INI file. The section of
    /// Public.ps_mainbranch is shown first when the file has it. With bRestart, the button
    /// 保存して再起動 saves and answers Yes, so that the caller restarts the program.
    /// </summary>
    public class IniSetForm : formBase
    {
        public bool bRestart;
        private DataTable dtKeys;

        private Label label1;
        public ComboBox comboBox1;
        public DataGridView dataGridView1;
        private Button buttonSave;
        private Button buttonRestart;
        private Button buttonCancel;

        public IniSetForm()
        {
            InitializeComponent();
        }

        /// <summary>The keys of a section of the INI file in file order; a null section: the sections.</summary>
        private string[] Names(string section)
        {
            // The names come back as one '\0'-separated string; RemoveEmptyEntries drops the empty
            // pieces left by the terminators, so an empty result gives an empty array.
            return iniFile.GetIniString(section, null, string.Empty).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void IniSetForm_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            buttonRestart.Visible = bRestart;
            comboBox1.Items.AddRange(Names(null));
            int i = comboBox1.Items.IndexOf(Public.ps_mainbranch);
            // With no sections i stays -1, nothing is selected and the grid is never bound.
            if (i < 0 && comboBox1.Items.Count > 0) i = 0;
            // Setting SelectedIndex raises SelectedIndexChanged, which fills the grid.
            comboBox1.SelectedIndex = i;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            dtKeys = new DataTable();
            dtKeys.Columns.Add("キー");
            dtKeys.Columns.Add("値");
            foreach (string key in Names(comboBox1.Text))
                dtKeys.Rows.Add(key, iniFile.GetIniString(comboBox1.Text, key, string.Empty));
            // Marks the loaded rows Unchanged; without this every row would be Added and SaveKeys
            // would write back all of them.
            dtKeys.AcceptChanges();
            dataGridView1.DataSource = dtKeys;
        }

        /// <summary>Writes the changed and added keys of the shown section.</summary>
        private void SaveKeys()
        {
            dataGridView1.EndEdit();
            if (dtKeys == null) return;
            // Both ends commit the cell and row still being edited, otherwise the last typed value
            // would not yet count as Modified or Added.
            BindingContext[dtKeys].EndCurrentEdit();
            foreach (DataRow r in dtKeys.Rows)
            {
                // Deleted rows are skipped, so removing a grid row leaves its key in the file;
                // rows whose key is blank after Trim are not written.
                if (r.RowState != DataRowState.Modified && r.RowState != DataRowState.Added) continue;
                string key = r["キー"].ToString().Trim();
                if (key.Length > 0)
                    iniFile.WriteIniString(comboBox1.Text, key, r["値"].ToString());
            }
            // Resets the row states so a second save does not write the same keys again.
            dtKeys.AcceptChanges();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            SaveKeys();
            DialogResult = DialogResult.OK;
        }

        private void buttonRestart_Click(object sender, EventArgs e)
        {
            SaveKeys();
            // Yes rather than OK tells the caller to restart.
            DialogResult = DialogResult.Yes;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonRestart = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "セクション";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(80, 12);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(260, 20);
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(12, 40);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(560, 330);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonSave.Location = new System.Drawing.Point(295, 380);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(85, 25);
            this.buttonSave.Text = "保存";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonRestart
            // 
            this.buttonRestart.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonRestart.Location = new System.Drawing.Point(386, 380);
            this.buttonRestart.Name = "buttonRestart";
            this.buttonRestart.Size = new System.Drawing.Size(105, 25);
            this.buttonRestart.Text = "保存して再起動";
            this.buttonRestart.Click += new System.EventHandler(this.buttonRestart_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.Location = new System.Drawing.Point(497, 380);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 25);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // IniSetForm
            // 
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(584, 415);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonRestart);
            this.Controls.Add(this.buttonCancel);
            this.Name = "IniSetForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "設定";
            this.Load += new System.EventHandler(this.IniSetForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
