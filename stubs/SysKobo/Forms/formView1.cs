// Stand-in for the SysKobo framework's grid view: tool strip, grid in a split container, status bar.
using System;
using System.Windows.Forms;

namespace SysKobo.Forms
{
    public partial class formView1 : formViewBase
    {
        public ToolStrip toolStrip1;
        public ToolStripButton toolStripButton2;
        public SplitContainer splitContainer1;
        public DataGridView dataGridView1;
        public StatusStrip statusStrip1;
        public ToolStripStatusLabel toolStripStatusLabel1;
        public ToolStripStatusLabel toolStripStatusLabel2;
        public Timer timer2;

        public formView1()
        {
            toolStrip1 = new ToolStrip { Name = "toolStrip1" };
            toolStripButton2 = new ToolStripButton("閉じる") { Name = "toolStripButton2" };
            toolStripButton2.Click += (s, e) => Close();
            toolStrip1.Items.Add(toolStripButton2);

            splitContainer1 = new SplitContainer { Name = "splitContainer1", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, Panel2Collapsed = true };
            dataGridView1 = new DataGridView { Name = "dataGridView1", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            splitContainer1.Panel1.Controls.Add(dataGridView1);

            statusStrip1 = new StatusStrip { Name = "statusStrip1" };
            toolStripStatusLabel1 = new ToolStripStatusLabel { Name = "toolStripStatusLabel1" };
            toolStripStatusLabel2 = new ToolStripStatusLabel { Name = "toolStripStatusLabel2", Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
            statusStrip1.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1, toolStripStatusLabel2 });

            timer2 = new Timer();
            timer2.Tick += (s, e) => toolStripStatusLabel2.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm");

            Controls.Add(splitContainer1);
            Controls.Add(toolStrip1);
            Controls.Add(statusStrip1);
            BaseGridView = dataGridView1;
            BaseTSSL = toolStripStatusLabel1;
        }

        /// <summary>The text of the close button.</summary>
        public string CloseButtonText
        {
            get { return toolStripButton2.Text; }
            set { toolStripButton2.Text = value; }
        }

        /// <summary>Hides the status bar and/or the close button; a non-empty text renames the close button.</summary>
        public void HideStatusBar(bool bHideStatus, bool bHideClose, string closeText)
        {
            statusStrip1.Visible = !bHideStatus;
            toolStripButton2.Visible = !bHideClose;
            if (!string.IsNullOrEmpty(closeText))
                toolStripButton2.Text = closeText;
        }

        /// <summary>Widens (or narrows) the tool strip's combo boxes by the factor.</summary>
        public void tsComboBoxResize(double rate)
        {
            foreach (ToolStripItem item in toolStrip1.Items)
            {
                var cb = item as ToolStripComboBox;
                if (cb != null)
                    cb.Size = new System.Drawing.Size((int)(cb.Width * rate), cb.Height);
            }
        }

        /// <summary>Opens a cell's link (URL or existing file) on click, or on double click as well.</summary>
        public void SetCellContentClick(DataGridView dgv, bool bDoubleClick)
        {
            ViewHelper.SetCellContentClick(dgv, bDoubleClick);
        }

        /// <summary>Shows the selected rows and cells in the status label (the view's own one when null).</summary>
        public void Set_SelectionChanged(DataGridView dgv, ToolStripStatusLabel tssl)
        {
            ViewHelper.Set_SelectionChanged(dgv, tssl ?? BaseTSSL);
        }
    }
}
