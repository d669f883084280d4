/*
 * A window that shows one picture file at a time. The open button asks for a file and passes it to
 * ShowPicture, which loads the image into the zoomed picture box and puts the path and pixel size
 * into the status bar. The previous image is then disposed, and strFileName changes only after a
 * load succeeds; a failed load reports the error and leaves the current picture and name as they
 * were.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// 画像ビューア: shows the picture that is opened.
    /// </summary>
    public class ViewPictureBox : formBase
    {
        /// <summary>The picture shown; empty before the first one.</summary>
        public string strFileName = string.Empty;

        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonOpen;
        public PictureBox pictureBox1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;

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
                // The old image is disposed only after the new one has loaded and been measured,
                // so any failure above jumps to the catch with the old picture still on screen.
                if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
                pictureBox1.Image = img;
                strFileName = file;
            }
            catch (Exception ex)
            {
                // Any error from reading or decoding the file is reported here; the picture,
                // status text and strFileName stay unchanged.
                errinfo.MsgShow(this, ex);
            }
        }

        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "画像ファイル|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff;*.ico|すべてのファイル (*.*)|*.*";
                // Cancelling keeps the current picture. The second filter entry lets any file be
                // chosen, and ShowPicture reports one it cannot decode.
                if (ofd.ShowDialog(this) == DialogResult.OK) ShowPicture(ofd.FileName);
            }
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonOpen});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Text = "開く";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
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
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "ViewPictureBox";
            this.Text = "画像ビューア";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
