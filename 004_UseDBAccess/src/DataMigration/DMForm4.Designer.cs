using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataMigration
{
    partial class DMForm4
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private IContainer components = null;

        private Label label1;
        private Label label2;
        private Label label3;

        private Label label4;

        private Label label5;

        private ProgressBar progressBar1;

        private Timer timer2;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new
               System.ComponentModel.ComponentResourceManager(typeof(DMForm4));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();

            //
            // progressBar1
            //
            this.progressBar1.Location = new Point(11, 52);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(385, 23);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 4;

            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "label1";

            //
            // timer2
            //
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);

            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new Point(226, 12);
            this.label2.Name = "label2";
            this.label2.Size = new Size(35, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "label2";

            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 96);
            this.label3.Name = "label3";
            this.label3.Size = new Size(35, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "label3";

            //
            // label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new Point(196, 96);
            this.label4.Name = "label4";
            this.label4.Size = new Size(35, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "label4";

            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new Point(360, 12);
            this.label5.Name = "label5";
            this.label5.Size = new Size(35, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "label5";

            //
            // DMForm4
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 117);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DMForm4";
            this.ShowInTaskbar = false;
            this.Text = "抽出中";
            this.FormClosed += new FormClosedEventHandler(this.Form4_FormClosed);
            this.Load += new System.EventHandler(this.Form4_Load);
            this.Shown += DMForm4_Shown;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion 
    }
}
