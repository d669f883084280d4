/*
 * Start validates the seconds box, connects when needed, runs one CheckSQL at once and starts the
 * timer, which repeats it every 5000 ms until Stop. Each check lists one row per column-5 value,
 * joining its column-4 SQL pieces, and a failing query stops the timer.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using SysKobo.Forms;

namespace BBSQL_CHK_for.NET2
{
    /// <summary>
    /// SQL監視：指定秒数を超えて実行中のSQLを一定間隔で一覧に追加する
    /// </summary>
    public partial class frmMain : Form
    {
        public formBase formOwner;

        public frmMain()
        {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            clsCommon.BindConnectionList(formOwner, cmbConnection);
            lblStatus.Text = clsCommon.GetPoolThreadCount();
        }

        /// <summary>
        /// 画面だけ（1）か、ファイルにも書くか
        /// </summary>
        private int Output
        {
            // Passed as the last argument of every clsCommon.AddList call; btnLog starts checked
            // and toggles on click, so this is 0 until the user unchecks it.
            get { return btnLog.Checked ? 0 : 1; }
        }

        /// <summary>
        /// 選択した接続先を開く
        /// </summary>
        private bool Connect()
        {
            CElement objengine = cmbConnection.SelectedItem as CElement;
            if (objengine == null)
            {
                return false;
            }
            if (DB.IsOpen())
            {
                DB.CloseDB();
            }
            bool bOpen = DB.OpenDB(objengine.strString, objengine.strType == "ODP" ? (int)DB.DBTYPE.ODP : (int)DB.DBTYPE.ODBC);
            // A message row of kind 0 is added whether or not bOpen is true, carrying the entry's
            // strKey and both exception texts.
            clsCommon.AddList(listView1, "", "", objengine.strKey, "", DB.GetException() + " " + DB.GetException2(), "", 0, Output);
            return bOpen;
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            Connect();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // CheckSQL later parses this text with double.Parse and casts it to int, so "30.9"
            // becomes 30.
            if (!clsCommon.IsNumeric(txtSeconds.Text))
            {
                MessageBox.Show(this, "経過秒数を数値で入力してください。", Text);
                return;
            }
            // A failed Connect returns before the buttons change, so Start stays enabled.
            if (!DB.IsOpen() && !Connect())
            {
                return;
            }
            btnStart.Enabled = false;
            btnStop.Enabled = true;
            CheckSQL();
            timer1.Start();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            timer1.Stop();
            btnStart.Enabled = true;
            btnStop.Enabled = false;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            CheckSQL();
        }

        /// <summary>
        /// 実行中のSQLを取得して一覧に追加する。SQLは分割されて返るので、セッション毎につなげる
        /// </summary>
        public void CheckSQL()
        {
            lblStatus.Text = clsCommon.GetPoolThreadCount();
            DataSet ds;
            try
            {
                ds = DB.GetDataSet(clsCommon.GetSQL((int)double.Parse(txtSeconds.Text)));
            }
            catch (Exception ex)
            {
                // Going through btnStop_Click also re-enables Start, so a failing query is listed
                // once instead of on every tick.
                btnStop_Click(this, EventArgs.Empty);
                clsCommon.AddList(listView1, "", "", "", "", ex.Message, "", 0, Output);
                return;
            }
            if (ds == null || ds.Tables.Count == 0)
            {
                return;
            }
            string strNow = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            DataRowCollection rows = ds.Tables[0].Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                DataRow row = rows[i];
                StringBuilder sb = new StringBuilder(row[4].ToString());
                // Adjacent rows with the same column-5 value are joined, and ++i consumes them so
                // the for loop resumes after the group; for column 5 = A, A, B this adds two rows,
                // the first with both A pieces in order.
                while (i + 1 < rows.Count && rows[i + 1][5].ToString() == row[5].ToString())
                {
                    sb.Append(rows[++i][4].ToString());
                }
                clsCommon.AddList(listView1, strNow, row[0].ToString(), row[1].ToString(), row[2].ToString(),
                    row[3].ToString(), sb.ToString(), 1, Output);
            }
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The timer stops first so no tick calls CheckSQL after DB.CloseDB.
            timer1.Stop();
            if (DB.IsOpen())
            {
                DB.CloseDB();
            }
        }
    }
}
