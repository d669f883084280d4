using System.Drawing;
using System.Windows.Forms;

namespace Cryptography
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblVer;
        private Button btnCreate;
        private Button btnExport;
        private Button btnImport;
        private Label label1;
        private TextBox txtDecode;
        private Button btnEncode;
        private Button btnDecode;
        private Label label2;
        private TextBox txtEncode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            this.lblVer = new Label();
            this.btnCreate = new Button();
            this.btnExport = new Button();
            this.btnImport = new Button();
            this.label1 = new Label();
            this.txtDecode = new TextBox();
            this.btnEncode = new Button();
            this.btnDecode = new Button();
            this.label2 = new Label();
            this.txtEncode = new TextBox();
            this.SuspendLayout();
            //
            // lblVer
            //
            this.lblVer.AutoSize = true;
            this.lblVer.Location = new Point(12, 17);
            this.lblVer.Name = "lblVer";
            //
            // btnCreate / btnExport / btnImport
            //
            this.btnCreate.Location = new Point(300, 12);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new Size(90, 23);
            this.btnCreate.Text = "キー作成";
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            this.btnExport.Location = new Point(396, 12);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(90, 23);
            this.btnExport.Text = "エクスポート";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            this.btnImport.Location = new Point(492, 12);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(90, 23);
            this.btnImport.Text = "インポート";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            //
            // label1 / txtDecode
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 50);
            this.label1.Name = "label1";
            this.label1.Text = "平文";
            this.txtDecode.Location = new Point(12, 68);
            this.txtDecode.Multiline = true;
            this.txtDecode.Name = "txtDecode";
            this.txtDecode.Size = new Size(570, 80);
            //
            // btnEncode / btnDecode
            //
            this.btnEncode.Location = new Point(12, 156);
            this.btnEncode.Name = "btnEncode";
            this.btnEncode.Size = new Size(90, 23);
            this.btnEncode.Text = "暗号化 ↓";
            this.btnEncode.Click += new System.EventHandler(this.btnEncode_Click);
            this.btnDecode.Location = new Point(108, 156);
            this.btnDecode.Name = "btnDecode";
            this.btnDecode.Size = new Size(90, 23);
            this.btnDecode.Text = "デコード ↑";
            this.btnDecode.Click += new System.EventHandler(this.btnDecode_Click);
            //
            // label2 / txtEncode
            //
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 188);
            this.label2.Name = "label2";
            this.label2.Text = "暗号文";
            this.txtEncode.Location = new Point(12, 206);
            this.txtEncode.Multiline = true;
            this.txtEncode.Name = "txtEncode";
            this.txtEncode.Size = new Size(570, 80);
            //
            // frmMain
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(600, 300);
            this.Controls.Add(this.lblVer);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtDecode);
            this.Controls.Add(this.btnEncode);
            this.Controls.Add(this.btnDecode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtEncode);
            this.Name = "frmMain";
            this.Text = "暗号変換";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
