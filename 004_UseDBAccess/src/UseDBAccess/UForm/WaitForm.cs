/*
 * Fixed tool window showing a wait message under the wait cursor; bShowForm records whether it is
 * on screen, true after Load and false once closing starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SysKobo.Stdlib;

namespace UseDBAccess.UForm
{
	/// <summary>
	/// Summary description for WaitForm.
	/// </summary>
	public class WaitForm : SysKobo.Forms.formBase
	{
		/// <summary>
		/// Set false in FormClosing even if a later handler cancels the close.
		/// </summary>
		public bool bShowForm;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public WaitForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			if (DesignMode) return;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label1.Location = new System.Drawing.Point(90, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(190, 19);
			this.label1.TabIndex = 0;
			this.label1.Tag = "BIG";
			this.label1.Text = "しばらくお待ちください。";
			// 
			// WaitForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(368, 71);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaitForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Text";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WaitForm_FormClosing);
			this.Load += new System.EventHandler(this.WaitForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void WaitForm_Load(object sender, System.EventArgs e)
		{
			if(DesignMode) return;

			bShowForm = true;
		}

		private void WaitForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			bShowForm = false;
		}
	}
}
