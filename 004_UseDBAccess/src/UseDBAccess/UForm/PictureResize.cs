/*
 * The list box holds the paths to process. 圧縮 reads each file, scales it with FitSize to the width
 * and height limits, and draws it onto a new bitmap with bicubic interpolation. The bitmap is
 * saved as .jpg with the chosen quality. A failure in one file is logged and not counted, and the
 * status shows successes against the total. When at least one file succeeded, explorer opens the
 * folder computed for the last file tried.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// 画像の圧縮: shrinks image files to fit the given size and saves them as JPEG of the given
    /// quality into the folder ComFileName beside each original, and opens that folder.
    /// </summary>
    public class PictureResize : formBase
    {
        /// <summary>The name of the folder that gets the compressed files.</summary>
        public string ComFileName = "圧縮";

        public ListBox listBox1;
        private Label label1;
        private Label label2;
        private Label label3;
        public NumericUpDown numericUpDownWidth;
        public NumericUpDown numericUpDownHeight;
        public NumericUpDown numericUpDownQuality;
        private Button buttonAdd;
        private Button buttonRun;
        private Button buttonClose;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;

        public PictureResize()
        {
            InitializeComponent();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
                ofd.Filter = "画像ファイル|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff";
                // Appends to the list; the same file added twice is processed twice and writes the
                // same output.
                if (ofd.ShowDialog(this) == DialogResult.OK) listBox1.Items.AddRange(ofd.FileNames);
            }
        }

        /// <summary>The size that fits in the box keeping the proportions; never enlarged.</summary>
        private static Size FitSize(Size s, int maxW, int maxH)
        {
            // Takes the smaller of the two scale ratios, capped at 1. For 4000×3000 into
            // 1280×1280, r = min(0.32, 0.4267) = 0.32, giving 1280×960; an 800×600 image keeps r =
            // 1.
            double r = Math.Min(1.0, Math.Min((double)maxW / s.Width, (double)maxH / s.Height));
            // The cast truncates, and Max keeps each side at least 1 pixel for very thin images.
            return new Size(Math.Max(1, (int)(s.Width * r)), Math.Max(1, (int)(s.Height * r)));
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            var prm = new EncoderParameters(1);
            // The quality box is limited to 1 to 100 and is cast to long for the encoder
            // parameter.
            prm.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)numericUpDownQuality.Value);
            int n = 0;
            string folder = string.Empty;
            using (CCursor c = new CCursor(this))
            {
                foreach (string file in listBox1.Items)
                {
                    try
                    {
                        folder = Path.Combine(Path.GetDirectoryName(file), ComFileName);
                        Directory.CreateDirectory(folder);
                        // Disposing the source releases the lock that Image.FromFile holds on the
                        // file.
                        using (Image src = Image.FromFile(file))
                        {
                            Size sz = FitSize(src.Size, (int)numericUpDownWidth.Value, (int)numericUpDownHeight.Value);
                            using (var bmp = new Bitmap(sz.Width, sz.Height))
                            {
                                using (Graphics g = Graphics.FromImage(bmp))
                                {
                                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                    g.DrawImage(src, 0, 0, sz.Width, sz.Height);
                                }
                                // Only the base name is kept, with .jpg added, so a.png and a.jpg
                                // in one folder write the same file and the later one overwrites
                                // it.
                                bmp.Save(Path.Combine(folder, Path.GetFileNameWithoutExtension(file) + ".jpg"), jpeg, prm);
                            }
                        }
                        n++;
                    }
                    catch (Exception ex)
                    {
                        errinfo.WarningLog(this, ex, "PictureResize " + file);
                    }
                }
            }
            toolStripStatusLabel1.Text = string.Format("{0} / {1} 件を圧縮しました。", n, listBox1.Items.Count);
            // folder holds the value for the last listed file, so with originals in several
            // folders only that one is opened.
            if (n > 0)
                Process.Start("explorer.exe", folder);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHeight = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownQuality = new System.Windows.Forms.NumericUpDown();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRun = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.HorizontalScrollbar = true;
            this.listBox1.Location = new System.Drawing.Point(12, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(460, 200);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 227);
            this.label1.Name = "label1";
            this.label1.Text = "最大幅";
            this.numericUpDownWidth.Location = new System.Drawing.Point(60, 225);
            this.numericUpDownWidth.Maximum = 10000;
            this.numericUpDownWidth.Minimum = 16;
            this.numericUpDownWidth.Name = "numericUpDownWidth";
            this.numericUpDownWidth.Size = new System.Drawing.Size(70, 19);
            this.numericUpDownWidth.Value = 1280;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(140, 227);
            this.label2.Name = "label2";
            this.label2.Text = "最大高さ";
            this.numericUpDownHeight.Location = new System.Drawing.Point(195, 225);
            this.numericUpDownHeight.Maximum = 10000;
            this.numericUpDownHeight.Minimum = 16;
            this.numericUpDownHeight.Name = "numericUpDownHeight";
            this.numericUpDownHeight.Size = new System.Drawing.Size(70, 19);
            this.numericUpDownHeight.Value = 1280;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(275, 227);
            this.label3.Name = "label3";
            this.label3.Text = "品質";
            this.numericUpDownQuality.Location = new System.Drawing.Point(310, 225);
            this.numericUpDownQuality.Minimum = 1;
            this.numericUpDownQuality.Maximum = 100;
            this.numericUpDownQuality.Name = "numericUpDownQuality";
            this.numericUpDownQuality.Size = new System.Drawing.Size(50, 19);
            this.numericUpDownQuality.Value = 80;
            // 
            // buttons
            // 
            this.buttonAdd.Location = new System.Drawing.Point(235, 255);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.Text = "追加";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            this.buttonRun.Location = new System.Drawing.Point(316, 255);
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new System.Drawing.Size(75, 23);
            this.buttonRun.Text = "圧縮";
            this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);
            this.buttonClose.Location = new System.Drawing.Point(397, 255);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.Text = "閉じる";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // PictureResize
            // 
            this.ClientSize = new System.Drawing.Size(485, 310);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDownWidth);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericUpDownHeight);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericUpDownQuality);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonRun);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "PictureResize";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "画像の圧縮";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
