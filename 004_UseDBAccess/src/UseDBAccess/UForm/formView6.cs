/*
 * For each row in the inherited grid, this form marks the row whose プリンタ名称 cell matches the
 * current Windows default printer, and adds a toolbar button that makes the selected printer the
 * default. Load first sets the inherited database and replacement parameters, then builds the
 * button and fills the 通常使うプリンタ column; the button runs the system printer command and closes the
 * form once that command ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using SysKobo;
using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

using UseDBAccess.USuccession;
using System.Drawing.Printing;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// プリンタ設定
    /// </summary>
    internal class formView6 : Succession03
    {
        #region 定義
        /// <summary>
        /// Created in Load rather than in InitializeComponent, so they exist only at run time and
        /// are appended after the items the inherited toolbar already holds.
        /// </summary>
        private ToolStripSeparator toolStripSeparatorO1;
        private ToolStripButton toolStripButtonO1;

        private System.ComponentModel.IContainer components;
        #endregion

        public formView6()
        {
            InitializeComponent();

            if (DesignMode)
            {
                return;
            }
        }

        private void formView6_Load(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            // Database setup comes before the toolbar and grid work; the two keys given to
            // SetDBParam select the main connection and the error-log connection.
            this.MenuLevel = Sta.MenuLevel;
            SetDBMS(dbsvex.SetDBParam(this, "orcl_rentanex"), dbsvex.SetDBParam(this, "errorlog"));
            this.SetReplaceParams(new object[] { Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });

            // Reads the AccessLogOut flag from the ini file and falls back to true when the entry
            // is absent.
            AccessLogOut = iniFile.GetIniBool(Application.ProductName, "AccessLogOut", true);

            toolStripButtonO1 = new ToolStripButton();
            toolStripSeparatorO1 = new ToolStripSeparator();

            toolStripButtonO1.Alignment = ToolStripItemAlignment.Left;
            toolStripButtonO1.Image = Properties.Resources.Print;
            toolStripButtonO1.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonO1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonO1.Name = "toolStripButtonO1";
            toolStripButtonO1.Size = new System.Drawing.Size(72, 36);
            toolStripButtonO1.Text = "通常使うプリンタに設定";
            toolStripButtonO1.Click += new EventHandler(button01_Click);

            toolStripSeparatorO1.Alignment = ToolStripItemAlignment.Left;
            toolStripSeparatorO1.Name = "toolStripSeparatorO1";
            toolStripSeparatorO1.Size = new System.Drawing.Size(6, 31);

            this.toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripSeparatorO1, toolStripButtonO1});

            // A freshly constructed PrinterSettings reports the system default printer in
            // PrinterName, so each row is compared against that name.
            PrinterSettings prnset = new PrinterSettings();
            
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                // Exact string equality: if the default is "Printer B", only the row whose name is
                // exactly "Printer B" gets "○", and every other row is cleared to an empty string.
                if (dataGridView1.Rows[i].Cells["プリンタ名称"].Value.ToString() == prnset.PrinterName)
                {
                    dataGridView1.Rows[i].Cells["通常使うプリンタ"].Value = "○";
                }
                else
                {
                    dataGridView1.Rows[i].Cells["通常使うプリンタ"].Value = string.Empty;
                }
            }
        }

        private void button01_Click(object sender, EventArgs e)
        {
            try
            {
                // The name is wrapped in double quotes so that a name containing spaces reaches
                // printui as a single argument.
                String szDefaultPrinter = ViewHelper.dataGridToColumnData(dataGridView1, "プリンタ名称");
                // For a printer named "Office 2F" the arguments become printui.dll,PrintUIEntry /y
                // /n "Office 2F", where /y sets the printer named by /n as the default.
                String strParam = "printui.dll,PrintUIEntry /y /n \"" + szDefaultPrinter + "\"";
                // WaitForExit blocks the UI thread until rundll32 ends, so the form closes only
                // after the command has finished.
                using (Process p = Process.Start("Rundll32.exe", strParam))
                    p.WaitForExit();
                this.Close();
            }
            catch (Exception ex)
            {
                // Any exception, including a failed process start, is shown to the user and the
                // form stays open.
                errinfo.MsgShow(this, ex);
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formView6));
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Size = new System.Drawing.Size(651, 271);
            // 
            // formView6
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(651, 302);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "formView6";
            this.Text = "formView6";
            this.Load += new System.EventHandler(this.formView6_Load);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
