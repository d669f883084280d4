using System;
using System.Data;
using System.Windows.Forms;
using SysKobo.Controls;
using SysKobo.Forms;

namespace DBBrowser.UForm
{
    /// <summary>
    /// The control test form: the framework's grid and SQL editor side by side; Init_Load lists the
    /// form's controls in the grid.
    /// </summary>
    public class FormCtrlTest : formBase
    {
        public DataGridViewCp dataGridView1 = new DataGridViewCp { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        public RichTextBoxEx textBox1 = new RichTextBoxEx { Dock = DockStyle.Bottom, Height = 120, AutoIndent = true };
        private Button button1 = new Button { Text = "閉じる", Dock = DockStyle.Bottom };

        public FormCtrlTest()
        {
            Name = "FormCtrlTest";
            Text = "FormCtrlTest";
            Width = 600;
            Height = 400;
            Controls.Add(dataGridView1);
            Controls.Add(textBox1);
            Controls.Add(button1);
            button1.Click += button1_Click;
            Shown += (s, e) => { if (dataGridView1.DataSource == null) Init_Load(); };
        }

        /// <summary>
        /// Lists the controls of the form (name, type, size) in the grid.
        /// </summary>
        public void Init_Load()
        {
            DataTable dt = new DataTable("controls");
            dt.Columns.Add("Name");
            dt.Columns.Add("Type");
            dt.Columns.Add("Size");
            foreach (Control c in Controls)
                dt.Rows.Add(c.Name, c.GetType().FullName, c.Size.ToString());
            dataGridView1.DataSource = dt;
            textBox1.Text = "select * from dual";
            textBox1.InitSql();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (TopLevel)
                Close();
            else if (Parent is TabPage && Parent.Parent is TabControl)
                ((TabControl)Parent.Parent).TabPages.Remove((TabPage)Parent);
        }
    }
}
