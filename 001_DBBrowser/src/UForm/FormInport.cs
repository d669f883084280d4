/*
 * Inserts CSV lines into a table in batches without blocking the window. Load sets the progress
 * range to the line count and starts a 10 ms timer. Each tick stops the timer and runs one
 * InsertData batch. It restarts the timer while lines remain and no error occurred. Otherwise it
 * sets DialogResult, which closes the dialog with OK or Abort. The cancel button pauses the timer
 * while it asks for confirmation.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Forms;

namespace DBBrowser.UForm
{
    /// <summary>
    /// CSV lines (arrCsvData, line 0 = column names) inserted into table strTName, sqlcnt rows at a
    /// time, with a progress bar. The dialog closes itself when done; inscnt is the next line.
    /// </summary>
    public class FormInport : formBase
    {
        public websqlcmd wSrv;
        public ArrayList arrCsvData;
        public string strBName = string.Empty;
        public string strTName = string.Empty;
        public string strCName = string.Empty;
        public int inscnt = 1;
        public int sqlcnt = 32;
        public string strErrMsg = string.Empty;

        private ProgressBar progressBar1 = new ProgressBar { Dock = DockStyle.Top };
        private Label label1 = new Label { Dock = DockStyle.Top, Height = 40 };
        private Button button1 = new Button { Text = "中止", Dock = DockStyle.Bottom };
        /// <summary>
        /// A WinForms timer ticks on the UI thread, so the window repaints between batches.
        /// </summary>
        private Timer timer1 = new Timer { Interval = 10 };

        public FormInport()
        {
            Text = "データ登録";
            Width = 360;
            Height = 150;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(progressBar1);
            Controls.Add(label1);
            Controls.Add(button1);
            Load += FormInport_Load;
            timer1.Tick += timer1_Tick;
            button1.Click += button1_Click;
        }

        private void FormInport_Load(object sender, EventArgs e)
        {
            progressBar1.Minimum = 0;
            progressBar1.Maximum = arrCsvData.Count;
            label1.Text = strBName + " → " + strTName;
            timer1.Start();
        }

        /// <summary>
        /// Inserts the next sqlcnt lines; false on a database error (kept in strErrMsg).
        /// </summary>
        protected bool InsertData()
        {
            string[] head = (string[])arrCsvData[0];
            string[] sql = new string[sqlcnt];
            using (var tblOpe = new DBBrowser.InPort.TableOperation(strTName))
            {
                string[] surround = tblOpe.GetSurround(wSrv);
                // i and inscnt advance together. The loop stops at a full batch or at the last
                // line.
                for (int i = 0; i < sqlcnt && inscnt < arrCsvData.Count; i++, inscnt++)
                    sql[i] = tblOpe.EditInsertSQL(wSrv, surround, head, (string[])arrCsvData[inscnt]);
            }
            wSrv.ExecuteNonQuery(sql);
            if (wSrv.ws_errorFlg)
                strErrMsg = wSrv.ws_errorMsg + Environment.NewLine + wSrv.ws_errorSql;
            return !wSrv.ws_errorFlg;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps another tick from starting while the batch runs.
            timer1.Stop();
            if (inscnt < arrCsvData.Count && InsertData())
            {
                progressBar1.Value = inscnt;
                timer1.Start();
                return;
            }
            // Abort is returned only when an insert error left a message in strErrMsg.
            DialogResult = strErrMsg.Length == 0 ? DialogResult.OK : DialogResult.Abort;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            timer1.Stop();
            if (MessageYesNo("本当に中止しますか？") == DialogResult.Yes)
            {
                DialogResult = DialogResult.Abort;
                return;
            }
            // Answering No resumes the import where it paused.
            timer1.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer1.Dispose();
            base.Dispose(disposing);
        }
    }
}
