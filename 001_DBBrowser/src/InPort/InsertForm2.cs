/*
 * Modal progress form that inserts imported rows into strTempName in batches, driven by a WinForms
 * timer. Before ShowDialog the caller sets wSrv, strTempName and either arrCsvData or dt;
 * arrCsvData wins when both are set. Load sets the counter and progress bar, allocates
 * sqlcnt-sized buffers and starts the timer. Each tick stops the timer and runs one batch through
 * InsertData1 or InsertData2. It then advances inscnt and the display and restarts the timer. Once
 * every row is used up, the tick closes the form. The abort button pauses the timer while it asks
 * for confirmation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using SysKobo.Stdlib;
using SysKobo.DBService;
using SysKobo.Forms;


namespace DBBrowser.InPort
{
    /// <summary>
    /// Excel/CSV入力処理　INSERT文作成処理
    /// UPDATE文はSQLServer/PostgreSQLのみ対応
    /// </summary>
    public class InsertForm2 : formBase
    {
        /// <summary>
        /// When non-null this selects CSV mode: row 0 holds the column names and each later entry
        /// is a string array of values.
        /// </summary>
        public ArrayList arrCsvData = null;
        /// <summary>
        /// Used only when arrCsvData is null; every row of this table is inserted, starting at
        /// index 0.
        /// </summary>
        public DataTable dt = null;
        public websqlcmd wSrv = null;

        /// <summary>
        /// Target table name, used for TableOperation and inside the generated INSERT statements.
        /// </summary>
        public string strTempName = string.Empty;

        /// <summary>
        /// Index of the next row to insert; after the dialog closes, the caller reads it to report
        /// how many rows were processed.
        /// </summary>
        public int inscnt = 1;          // INSERT文カウンター
        /// <summary>
        /// Batch size. It must be set before Load, because sql and blobData are allocated with this
        /// length there and the insert loops index them up to sqlcnt - 1.
        /// </summary>
        public int sqlcnt = 20;         // 一括実行件数

        /// <summary>
        /// One slot per statement of the current batch; a slot with no row to insert holds an empty
        /// string.
        /// </summary>
        private string[] sql = null;    // 一括実行用 sqlbuff 

        private IContainer components;
        private ProgressBar progressBar1;
        private Label label1;
        private Timer timer1;
        private Label label2;
        private Button button2;
        /// <summary>
        /// Per-slot streams for binary column values, passed to ExecuteNonQuery together with sql
        /// by InsertData2.
        /// </summary>
        private System.IO.MemoryStream[] blobData = null;

        public InsertForm2()
        {
            InitializeComponent();

            if (this.DesignMode)
                return;
        }

        private void InsertForm_Load(object sender, EventArgs e)
        {
            if (this.DesignMode)
                return;

            this.DialogResult = DialogResult.None;

            // 表示設定
            if (arrCsvData != null)
            {
                // CSV mode starts at 1 to skip the header row and shows both numbers minus one,
                // e.g. 51 rows show 0 / 50.
                inscnt = 1;
                this.progressBar1.Minimum = inscnt;
                this.progressBar1.Maximum = arrCsvData.Count;
                this.progressBar1.Value = inscnt;
                this.label2.Text =
                        (this.progressBar1.Value - 1).ToString()
                        + " / "
                        + (this.progressBar1.Maximum - 1).ToString();
            }
            else if (dt != null)
            {
                // DataTable mode has no header row, so counting starts at 0 and the display uses
                // the raw values.
                inscnt = 0;
                this.progressBar1.Minimum = inscnt;
                this.progressBar1.Maximum = dt.Rows.Count;
                this.progressBar1.Value = inscnt;
                this.label2.Text =
                        this.progressBar1.Value.ToString()
                        + " / "
                        + this.progressBar1.Maximum.ToString();
            }
            label1.Text = strTempName + " データ登録中です。";

            // Both buffers are allocated once here and reused by every batch.
            sql = new string[sqlcnt];
            blobData = new System.IO.MemoryStream[sqlcnt];
            timer1.Start();
        }

        // ArrayListから一括登録
        protected bool InsertData1()
        {
            // Fills every sql slot, either with the next row as an INSERT built by EditInsertSQL
            // from the header and that row, or with an empty string once the rows run out. It then
            // runs the whole batch in one ExecuteNonQuery call and returns false when wSrv reports
            // an error.
            string[] strHead = (string[])arrCsvData[0];
            string[] strBody;

            using (var tblOpe = new TableOperation(strTempName))
            {
                // GetSurround is called once per batch, and its result is reused for each
                // statement.
                string[] surround = tblOpe.GetSurround(wSrv);
                for (int i = 0; i < sqlcnt; i++)
                {
                    // 作成したSQLの文をパース
                    if (inscnt < arrCsvData.Count)
                    {
                        strBody = (string[])arrCsvData[inscnt];
                        sql[i] = tblOpe.EditInsertSQL(wSrv, surround, strHead, strBody);

                        ++inscnt;
                    }
                    else
                    {
                        sql[i] = string.Empty;
                    }
                }
            }
            wSrv.ExecuteNonQuery(sql);
            IsDBError(this, wSrv, string.Empty);

            return !wSrv.ws_errorFlg;
        }

        // DataTableから一括登録
        protected bool InsertData2()
        {
            // Builds one INSERT per DataRow for each slot, quoting identifiers with square
            // brackets for SQL Server and with double quotes for every other database type.
            DataColumnCollection clmcol = this.dt.Columns;
            DataRow row = null;
            string sqlm1 = string.Empty;
            string sqlm2 = string.Empty;
            int nullcount = 0;
            string blobname = string.Empty;
            string comma;

            using (var tblOpe = new TableOperation(strTempName))
            {
                for (int j = 0; j < sqlcnt; j++)
                {
                    if (inscnt < dt.Rows.Count)
                    {
                        row = dt.Rows[inscnt];
                        comma = string.Empty;
                        // Both of these restart for each row. blobname is not reset, so once a
                        // binary column has been seen it stays set for later rows and for the
                        // executed batch.
                        nullcount = 0;

                        if (wSrv.DBType == DBparam.DBT.SQLSERVER)
                        {
                            #region SQLSERVER

                            sqlm1 = " INSERT INTO [" + strTempName + "] ( ";
                            sqlm2 = " VALUES ( ";
                            for (int i = 0; i < this.dt.Columns.Count; i++)
                            {
                                // A value whose string form is empty, DBNull included, is left out
                                // of both the column list and the value list and counted in
                                // nullcount; e.g. with 3 columns and one empty value, the
                                // statement names only two columns.
                                if (row[i].ToString() != string.Empty)
                                {
                                    Type type = row[i].GetType();
                                    // In the SQL Server branch, binary values are decoded as
                                    // Shift_JIS text and inserted as a quoted literal.
                                    if (type.Name == "Byte[]")
                                    {
                                        blobname = tblOpe.ColumnSplit(clmcol[i].ToString(), wSrv);

                                        sqlm1 += comma + " [" + blobname + "]";
                                        sqlm2 += comma + " '"
                                                 + Encoding.GetEncoding("shift_jis")
                                                       .GetString((byte[])row[i]).ToDBString() + "'";
                                        comma = ", ";
                                    }
                                    else if (type.Name == "DateTime")
                                    {
                                        string clmname = tblOpe.ColumnSplit(clmcol[i].ToString(), wSrv);

                                        sqlm1 += comma + " [" + clmname + "]";
                                        DateTime temp = DateTime.Parse(row[i].ToString());
                                        // DateTime values are rewritten in yyyy-MM-dd HH:mm:ss
                                        // form inside a datetime('...') call.
                                        sqlm2 += comma + " datetime('" + temp.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
                                        comma = ", ";
                                    }
                                    else
                                    {
                                        string clmname = tblOpe.ColumnSplit(clmcol[i].ToString(), wSrv);

                                        sqlm1 += comma + " [" + clmname + "]";
                                        sqlm2 += comma + " '" + row[i].ToString().ToDBString() + "'";
                                        comma = ", ";
                                    }
                                }
                                else
                                    nullcount++;
                            }
                            sqlm1 += " ) ";
                            sqlm2 += " ) ";
                            sql[j] = sqlm1 + sqlm2;
                            // When a binary column name is known and this row's value there is not
                            // DBNull, its bytes are wrapped in a MemoryStream for this slot.
                            if (blobname != string.Empty && !DBNull.Value.Equals(row[blobname]))
                            {
                                byte[] btTemp = (byte[])row[blobname];
                                blobData[j] = new System.IO.MemoryStream(btTemp, 0, btTemp.Length);
                            }
                            // A row whose every column was empty (nullcount equals the column
                            // count) leaves an empty slot instead of an INSERT with no columns,
                            // but it still advances inscnt.
                            if (nullcount >= this.dt.Columns.Count)
                                sql[j] = string.Empty;

                            ++inscnt;
                            #endregion
                        }
                        else
                        {
                            #region sqlserver以外 OleDb用

                            sqlm1 = " INSERT INTO  \"" + strTempName + "\"  ( ";
                            sqlm2 = " VALUES ( ";
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                if (row[i].ToString() != string.Empty)
                                {
                                    Type type = row[i].GetType();
                                    if (type.Name == "Byte[]")
                                    {
                                        blobname = tblOpe.ColumnSplit(clmcol[i].ToString(), wSrv);

                                        sqlm1 += comma + " \"" + blobname + "\" ";
                                        // Here the binary value is not written as a literal; the
                                        // statement refers to a :blobdata placeholder, and
                                        // blobData is passed along with sql below.
                                        sqlm2 += comma + " :blobdata ";
                                        comma = ", ";
                                    }
                                    else
                                    {
                                        string clmname = tblOpe.ColumnSplit(clmcol[i].ToString(), wSrv);

                                        sqlm1 += comma + " \"" + clmname + "\" ";
                                        sqlm2 += comma + " '" + row[i].ToString().ToDBString() + "'";
                                        comma = ", ";
                                    }
                                }
                                else
                                    nullcount++;
                            }
                            sqlm1 += " ) ";
                            sqlm2 += " ) ";
                            sql[j] = sqlm1 + sqlm2;

                            if (blobname != string.Empty && !DBNull.Value.Equals(row[blobname]))
                            {
                                // byte型配列
                                byte[] btTemp = (byte[])row[blobname];

                                blobData[j] = new System.IO.MemoryStream(btTemp, 0, btTemp.Length);
                            }
                            if (nullcount >= this.dt.Columns.Count)
                                sql[j] = string.Empty;

                            ++inscnt;
                            #endregion
                        }
                    }
                    else
                    {
                        sql[j] = string.Empty;
                    }
                }
            }

            // The overload that takes streams is used only when blobname has been set by a binary
            // column.
            if (blobname != string.Empty)
            {
                wSrv.ExecuteNonQuery(sql, blobData);
            }
            else
            {
                wSrv.ExecuteNonQuery(sql);
            }

            // A service error is written to the warning log under this method's name; the return
            // value still comes from ws_errorFlg.
            if (wSrv.IsServiceError())
            {
                errinfo.WarningLog(this, wSrv,
                                   MethodBase.GetCurrentMethod().Name);
            }

            return !wSrv.ws_errorFlg;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer stays stopped while a batch runs and is restarted at the end, so the 10 ms
            // interval counts from the end of each batch and ticks cannot pile up behind a slow
            // one.
            this.timer1.Stop();

            if (arrCsvData != null)
            {
                if (inscnt < arrCsvData.Count)
                {
                    InsertData1();
                    // Value never exceeds Maximum, because inscnt stops at the row count. E.g. 51
                    // CSV rows show 20 / 50, 40 / 50, then 50 / 50, and the next tick closes the
                    // form.
                    progressBar1.Value = inscnt;
                    label2.Text =
                            (this.progressBar1.Value - 1).ToString()
                            + " / "
                            + (this.progressBar1.Maximum - 1).ToString();
                }
                else
                {
                    // Returning here skips the restart below, so the timer stays stopped while the
                    // form closes.
                    this.Close();
                    return;
                }
            }
            else if (dt != null)
            {
                if (inscnt < dt.Rows.Count)
                {
                    InsertData2();
                    progressBar1.Value = inscnt;
                    label2.Text =
                            this.progressBar1.Value.ToString()
                            + " / "
                            + this.progressBar1.Maximum.ToString();
                }
                else
                {
                    this.Close();
                    return;
                }
            }

            this.timer1.Start();
        }

        // [中断]ボタン
        private void button2_Click(object sender, EventArgs e)
        {
            // Inserting is paused while the confirmation is open; answering No resumes with the
            // next batch.
            this.timer1.Stop();
            if (MessageYesNo("本当に中止しますか？") == DialogResult.Yes)
            {
                // Abort is the result the caller's ShowDialog receives when the user confirms
                // stopping.
                this.DialogResult = DialogResult.Abort;
                this.Close();
                return;
            }
            this.timer1.Start();
        }






        #region InitializeComponent

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を設定</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the designer container also disposes timer1, which was created inside it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertForm2));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.progressBar1.Location = new System.Drawing.Point(12, 57);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(394, 31);
            this.progressBar1.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "データ登録中です";
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(212, 104);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 12);
            this.label2.TabIndex = 2;
            this.button2.Location = new System.Drawing.Point(159, 141);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 31);
            this.button2.TabIndex = 3;
            this.button2.Text = "中止";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(418, 193);
            base.ControlBox = false;
            base.Controls.Add(this.button2);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.progressBar1);
            base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "InsertForm2";
            base.ShowInTaskbar = false;
            this.Text = "データ作成処理";
            base.Load += new System.EventHandler(InsertForm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
        #endregion
    }
}
