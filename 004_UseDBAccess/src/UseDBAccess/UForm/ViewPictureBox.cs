using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// 画像ビューア: shows one picture at a time, opened or dropped, and steps through the
    /// pictures of its folder.
    /// </summary>
    public class ViewPictureBox : formBase
    {
        /// <summary>The picture shown; empty before the first one.</summary>
        public string strFileName = string.Empty;

        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonOpen;
        private ToolStripButton toolStripButtonPrev;
        private ToolStripButton toolStripButtonNext;
        private ToolStripButton toolStripButtonFit;
        private Panel panel1;
        public PictureBox pictureBox1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;

        static readonly string[] ImageExt = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".ico" };

        public ViewPictureBox()
        {
            InitializeComponent();
        }

        private void ShowPicture(string file)
        {
            try
            {
                // The file is read into memory so that it is not kept locked; GDI+ reads the stream
                // for as long as the image lives, so it stays open.
                Image img = new Bitmap(new MemoryStream(File.ReadAllBytes(file)));
                // A file that is no picture fails here, at its size, and the picture shown stays.
                toolStripStatusLabel1.Text = string.Format("{0}  {1} x {2}", file, img.Width, img.Height);
                if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
                pictureBox1.Image = img;
                strFileName = file;
            }
            catch (Exception ex)
            {
                errinfo.MsgShow(this, ex);
            }
        }

        /// <summary>The next (step 1) or previous (step -1) picture of the folder, wrapping round.</summary>
        private void Step(int step)
        {
            if (strFileName.Length == 0) return;
            string[] files = Directory.GetFiles(Path.GetDirectoryName(strFileName))
                .Where(f => ImageExt.Contains(Path.GetExtension(f).ToLower()))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
            if (files.Length == 0) return;
            int i = Array.FindIndex(files, f => string.Equals(f, strFileName, StringComparison.OrdinalIgnoreCase));
            ShowPicture(files[((i < 0 ? 0 : i + step) % files.Length + files.Length) % files.Length]);
        }

        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "画像ファイル|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff;*.ico|すべてのファイル (*.*)|*.*";
                if (ofd.ShowDialog(this) == DialogResult.OK) ShowPicture(ofd.FileName);
            }
        }

        private void toolStripButtonPrev_Click(object sender, EventArgs e)
        {
            Step(-1);
        }

        private void toolStripButtonNext_Click(object sender, EventArgs e)
        {
            Step(1);
        }

        /// <summary>全体表示: fits the picture into the window, or shows it at full size with scroll bars.</summary>
        private void toolStripButtonFit_Click(object sender, EventArgs e)
        {
            toolStripButtonFit.Checked = !toolStripButtonFit.Checked;
            if (toolStripButtonFit.Checked)
            {
                pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
                pictureBox1.Dock = DockStyle.Fill;
            }
            else
            {
                pictureBox1.Dock = DockStyle.None;
                pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            }
        }

        private void panel1_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void panel1_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (files != null && files.Length > 0) ShowPicture(files[0]);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFit = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonOpen,
            this.toolStripButtonPrev,
            this.toolStripButtonNext,
            this.toolStripButtonFit});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Text = "開く";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
            this.toolStripButtonPrev.Name = "toolStripButtonPrev";
            this.toolStripButtonPrev.Text = "前へ";
            this.toolStripButtonPrev.Click += new System.EventHandler(this.toolStripButtonPrev_Click);
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Text = "次へ";
            this.toolStripButtonNext.Click += new System.EventHandler(this.toolStripButtonNext_Click);
            this.toolStripButtonFit.Checked = true;
            this.toolStripButtonFit.Name = "toolStripButtonFit";
            this.toolStripButtonFit.Text = "全体表示";
            this.toolStripButtonFit.Click += new System.EventHandler(this.toolStripButtonFit_Click);
            // 
            // panel1
            // 
            this.panel1.AllowDrop = true;
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel1_DragEnter);
            this.panel1.DragDrop += new System.Windows.Forms.DragEventHandler(this.panel1_DragDrop);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // ViewPictureBox
            // 
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "ViewPictureBox";
            this.Text = "画像ビューア";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
