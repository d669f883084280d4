using System.Drawing;
using System.Windows.Forms;

namespace BBSQL_CHK_for.NET2
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolStrip1;
        private ToolStripComboBox cmbConnection;
        private ToolStripButton btnConnect;
        private ToolStripLabel lblSeconds;
        private ToolStripTextBox txtSeconds;
        private ToolStripButton btnStart;
        private ToolStripButton btnStop;
        private ToolStripButton btnLog;
        private ListView listView1;
        private ImageList imageList1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblStatus;
        private Timer timer1;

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
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new ToolStrip();
            this.cmbConnection = new ToolStripComboBox();
            this.btnConnect = new ToolStripButton();
            this.lblSeconds = new ToolStripLabel();
            this.txtSeconds = new ToolStripTextBox();
            this.btnStart = new ToolStripButton();
            this.btnStop = new ToolStripButton();
            this.btnLog = new ToolStripButton();
            this.listView1 = new ListView();
            this.imageList1 = new ImageList(this.components);
            this.statusStrip1 = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();
            this.timer1 = new Timer(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.cmbConnection, this.btnConnect, new ToolStripSeparator(), this.lblSeconds, this.txtSeconds,
                this.btnStart, this.btnStop, new ToolStripSeparator(), this.btnLog });
            this.toolStrip1.Name = "toolStrip1";
            this.cmbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbConnection.Name = "cmbConnection";
            this.cmbConnection.Size = new Size(220, 25);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Text = "接続";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Text = "経過秒";
            this.txtSeconds.Name = "txtSeconds";
            this.txtSeconds.Size = new Size(50, 25);
            this.txtSeconds.Text = "30";
            this.btnStart.Name = "btnStart";
            this.btnStart.Text = "開始";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            this.btnStop.Enabled = false;
            this.btnStop.Name = "btnStop";
            this.btnStop.Text = "停止";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            this.btnLog.Checked = true;
            this.btnLog.CheckOnClick = true;
            this.btnLog.Name = "btnLog";
            this.btnLog.Text = "ログ出力";
            //
            // listView1
            //
            this.listView1.Columns.Add("", 20);
            this.listView1.Columns.Add("日時", 120);
            this.listView1.Columns.Add("DB時刻", 120);
            this.listView1.Columns.Add("端末", 100);
            this.listView1.Columns.Add("経過秒", 60);
            this.listView1.Columns.Add("プログラム", 120);
            this.listView1.Columns.Add("SQL", 600);
            this.listView1.Dock = DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.Name = "listView1";
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.View = View.Details;
            //
            // imageList1 (0:メッセージ 1:SQL)
            //
            this.imageList1.ImageSize = new Size(16, 16);
            this.imageList1.Images.Add(new Bitmap(16, 16));
            this.imageList1.Images.Add(new Bitmap(16, 16));
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.lblStatus });
            this.statusStrip1.Name = "statusStrip1";
            this.lblStatus.Name = "lblStatus";
            //
            // timer1
            //
            this.timer1.Interval = 5000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            //
            // frmMain
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "frmMain";
            this.Text = "SQL監視";
            this.FormClosed += new FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
