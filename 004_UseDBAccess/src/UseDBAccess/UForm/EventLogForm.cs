/*
 * Shows the entries of a local Windows event log in the grid provided by the formView3 base. On
 * load it adds a drop-down at the front of toolStrip1, fills it with the names of the machine's
 * event logs and selects System, which triggers the first load. Each selection rebuilds a
 * five-column DataTable from the chosen log and hands it to the base through DTable and
 * SetDataGridView.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using SysKobo.Stdlib;

namespace UseDBAccess.UForm
{
	/// <summary>
	/// EventLogForm の概要の説明です。
	/// </summary>
	public class EventLogForm : SysKobo.Forms.formView3
	{
		private System.Windows.Forms.ToolStripComboBox toolStripComboBox1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		public EventLogForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			if(DesignMode)
				return;

			SetJumpButton(toolStrip1);
			BaseGridView = (DataGridView)dataGridView1;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。コード エディタでこのメソッドの内容を
		/// 変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventLogForm));
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			//
			// splitContainer1
			//
			this.splitContainer1.Size = new System.Drawing.Size(874, 378);
			//
			// EventLogForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(874, 417);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EventLogForm";
			this.Text = "EventLogForm";
			this.Load += new System.EventHandler(this.EventLogForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void EventLogForm_Load(object sender, System.EventArgs e)
		{
			if(DesignMode) return;
			// Created here rather than in InitializeComponent; inserting at index 0 puts it ahead
			// of the existing toolbar items.
			toolStripComboBox1 = new ToolStripComboBox();
			//
			// toolStripButtonO2
			//
			this.toolStripComboBox1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Left;
			this.toolStripComboBox1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripComboBox1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripComboBox1.Name = "toolStripButtonO2";
			this.toolStripComboBox1.Size = new System.Drawing.Size(250, 36);

			this.toolStripComboBox1.DropDownStyle = ComboBoxStyle.DropDownList;

			this.toolStrip1.Items.Insert(0, this.toolStripComboBox1);

			EventLog[] el = System.Diagnostics.EventLog.GetEventLogs();
			foreach (System.Diagnostics.EventLog ele in el)
			{
				toolStripComboBox1.Items.Add( ele.Log );
			}

			if( toolStripComboBox1.Items.Count > 0)
			{
				// Attached before Text is set so that selecting System, when present, raises
				// SelectedIndexChanged and fills the grid; with no logs found, no handler is
				// attached.
				toolStripComboBox1.SelectedIndexChanged +=new EventHandler( toolStripComboBox1_SelectedIndexChanged);
				toolStripComboBox1.Text = "System";

			}
			this.SetCellContentClick(this.dataGridView1, true);
			this.Set_SelectionChanged(this.dataGridView1, null);

		}

		private void toolStripComboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// "." is the EventLog name for the local computer.
			string mName = ".";

			using(CCursor cursor = new CCursor(this.Owner))
			{

				DataTable dt = new DataTable();
				dt.Columns.Add( "EntryType" );
				dt.Columns.Add( "MachineName" );
				dt.Columns.Add( "Source" );
				dt.Columns.Add( "Time" );
				dt.Columns.Add( "Message" );

				try
				{
					// A log that no longer exists yields an empty grid rather than an exception.
					if (System.Diagnostics.EventLog.Exists( toolStripComboBox1.Text, mName) )
					{
						using (EventLog myLog = new EventLog(toolStripComboBox1.Text, mName))
						{
							foreach (EventLogEntry entry in myLog.Entries)
							{
								// All columns are strings; TimeWritten is local time.
								dt.Rows.Add( new object[] { entry.EntryType.ToString(),  entry.MachineName,entry.Source, entry.TimeWritten.ToString("yyyy/MM/dd HH:mm:ss"), entry.Message } );
							}
							myLog.Close();
						}
					}
				}
				catch(System.Security.SecurityException ex)
				{
					// Permission and similar errors go only to the console, and the grid shows the
					// rows read before the failure.
					Console.WriteLine(ex.ToString());
				}
				catch(System.InvalidOperationException ex)
				{
					Console.WriteLine(ex.ToString());
				}
				catch(Exception ex)
				{
					errinfo.MsgShow(this.Owner, ex);
				}
				finally
				{
					// Runs on every outcome, so the grid always shows the table as filled so far.
					DTable = dt;
					SetDataGridView("");
				}
			}
		}
	}
}
