/*
 * Defines a small fixed dialog that holds one progress bar. The dialog opens centred on screen,
 * topmost, with a wait cursor, no control box and no taskbar entry.
 */
using System.Drawing;
using System.Windows.Forms;
using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace UseDBAccess.UForm
{
	public class waitprogressForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Public so that the code that shows the dialog can set the bar's value directly.
        /// </summary>
        public ProgressBar progressBar1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// ┏ ┓ ┛ ┗ ￣ _ ◇ ◇ ◇ ◇ 
        /// 機　能：waitform
        /// 作成日：2020/9/28
        /// ┗ ┛ ┓ ┏ _ ￣ ◇ ◇ ◇ ◇ 
        /// </summary>
        public waitprogressForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 12);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(440, 23);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.UseWaitCursor = true;
            // 
            // waitForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 50);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "waitForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "インポート実行中　・・　しばらくお待ち下さい";
            this.TopMost = true;
            this.UseWaitCursor = true;
            this.ResumeLayout(false);
        }
    }
}
