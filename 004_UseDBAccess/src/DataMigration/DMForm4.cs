/*
 * Copies the rows returned by strSQLCmd into the table strTblName on the data server opened under
 * orcl_migration, one INSERT per row. While it works, the window shows a cycling progress bar, the
 * row count and the timing of each row. A caller fills the public fields before showing the form;
 * Load resets the labels and starts timer2, and Shown picks the read path. With bODBC the source
 * is read through an ODBC DbDataReader built from ds_para; otherwise the same server returns a
 * DataSet through fill1. Both paths hand each row to an OutputOracleData overload and stop at the
 * first row that fails every attempt, all on the UI thread kept responsive by
 * Application.DoEvents.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysKobo;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;
using UseDBAccess.INI;

namespace DataMigration
{
    public partial class DMForm4 : formBase
    {
        /// <summary>
        /// Server name handed to dbsvex.SetDataServer by both read paths; every INSERT goes to the
        /// service this opens.
        /// </summary>
        private const string orcl_migration = "orcl_okitlhr";
        /// <summary>
        /// Source connection settings, read only on the bODBC path: DBtype picks the driver and
        /// keys, and Server, Database, Uid and Pwd fill them.
        /// </summary>
        public DBparam ds_para;
        /// <summary>
        /// True sends Shown to DbConnectODBC, false to DbConnect.
        /// </summary>
        public bool bODBC;
        /// <summary>
        /// Destination table, shown in label1 and written lowercased into each INSERT.
        /// </summary>
        public string strTblName;
        public string strOutForder;
        /// <summary>
        /// Query that yields the rows to copy; it is also logged when either read path throws.
        /// </summary>
        public string strSQLCmd;
        public string strExt;

        /// <summary>
        /// Server message from the last row whose attempts all failed; stays empty while every row
        /// succeeds.
        /// </summary>
        public string strErrorMsg = string.Empty;

        /// <summary>
        /// Statement buffer shared by both overloads and rebuilt for each row: element 0 gathers
        /// the column list and element 1 the values, then element 0 takes the whole statement and
        /// element 1 is emptied.
        /// </summary>
        private string[] sql = new string[2];

        public DMForm4()
        {
            InitializeComponent();
        }

        private void Form4_Load(object sender, EventArgs e)
        {
            // The designer also raises Load; leave before logging or starting the timer there.
            if (DesignMode)
            {
                return;
            }

            errinfo.WarningLog(this, "★抽出開始★", MethodBase.GetCurrentMethod().Name);

            label1.Text = strTblName;
            label2.Text = string.Empty;
            label3.Text = string.Empty;
            label4.Text = string.Empty;
            label5.Text = string.Empty;
            // timer2 only animates the bar; the read paths stop it when they finish.
            timer2.Start();
        }

        #region データベース接続

        /// <summary>
        /// Reads the source over ODBC and inserts each row into the target. The target server is
        /// opened first, then a connection string is built from ds_para, with the driver name
        /// looked up under the key Driver plus DBtype in the ConnectionString section and a default
        /// per type. Any exception is logged together with the query and shown in a message box,
        /// and the title is still marked finished afterwards.
        /// </summary>
        private void DbConnectODBC(string providerInvariantName)
        {
            var iniClass = "ConnectionString";

            try
            {
                //データベースサーバに接続
                var wSrv = dbsvex.SetDataServer(this, orcl_migration, "");
                // The target server must be reachable before the source is opened; on a service
                // error nothing is read, the spinner stops and the window title is left unchanged.
                if (dbsvex.IsServiceError(wSrv))
                {
                    timer2.Stop();
                    return;
                }

                // Create the factory object.
                DbProviderFactory factory = DbProviderFactories.GetFactory(providerInvariantName);
                // Create the ConnectionStringBuilder.
                DbConnectionStringBuilder sb = factory.CreateConnectionStringBuilder();

                // The driver and keys follow the source's type, and every value comes from ds_para.
                switch ((DBparam.DBT)ds_para.DBtype)
                {
                    // Oracle8I and Access name the database with Dbq; only SqlServer also sets
                    // Server.
                    case DBparam.DBT.Oracle8I:
                        sb["Driver"] = iniFile.GetIniString(iniClass, "Driver" + ds_para.DBtype.ToString(),
                            "{Oracle in OraClient11g_Home1}");
                        sb["Dbq"] = ds_para.Database;
                        sb["Uid"] = ds_para.Uid;
                        sb["Pwd"] = ds_para.Pwd;
                        break;
                    case DBparam.DBT.SqlServer:
                        sb["Driver"] = iniFile.GetIniString(iniClass, "Driver" + ds_para.DBtype.ToString(),
                            "{SQL Server}");
                        sb["Server"] = ds_para.Server;
                        sb["Database"] = ds_para.Database;
                        sb["Uid"] = ds_para.Uid;
                        sb["Pwd"] = ds_para.Pwd;
                        break;
                    case DBparam.DBT.Access:
                        sb["Driver"] = iniFile.GetIniString(iniClass, "Driver" + ds_para.DBtype.ToString(),
                            "{Microsoft Access Driver (*.mdb, *.accdb)}");
                        sb["Dbq"] = ds_para.Database;
                        sb["Uid"] = ds_para.Uid;
                        sb["Pwd"] = ds_para.Pwd;
                        break;

                    // Any other DBtype gets the same driver default and keys as Oracle8I.
                    default:
                        sb["Driver"] = iniFile.GetIniString(iniClass, "Driver" + ds_para.DBtype.ToString(),
                            "{Oracle in OraClient11g_Home1}");
                        sb["Dbq"] = ds_para.Database;
                        sb["Uid"] = ds_para.Uid;
                        sb["Pwd"] = ds_para.Pwd;
                        break;
                }

                // Create the DbConnection.
                DbConnection connection = factory.CreateConnection();
                // Set the connection string.
                connection.ConnectionString = sb.ConnectionString;

                connection.Open();
                //クエリの初期化
                DbCommand cmd = factory.CreateCommand();
                cmd.Connection = connection;
                cmd.CommandType = System.Data.CommandType.Text;
                // A timeout of 0 lets the query run with no time limit.
                cmd.CommandTimeout = 0;
                cmd.CommandText = this.strSQLCmd;
                DbDataReader reader = cmd.ExecuteReader();

                // count++ passes the old value, so the first row goes in as 0 and label2 then
                // shows 1; label2 ends at the number of rows inserted.
                var count = (ulong)0;
                while (reader.Read())
                {
                    // The loop blocks the UI thread, so this lets the timer tick and the window
                    // repaint between rows.
                    Application.DoEvents();

                    // False means the row failed all 100 attempts; reading stops at that row.
                    if (!OutputOracleData(count++, wSrv, reader))
                    {
                        break;
                    }

                    label2.Text = count.ToString();
                    this.Refresh();
                }

                connection.Close();
                connection.Dispose();
            }
            catch (Exception ex)
            {
                // Logs the query, a short message with the exception source and the full
                // exception, then shows the short one.
                errinfo.WarningLog(this, strSQLCmd, MethodBase.GetCurrentMethod().Name);
                var wstr = "Error: ";
                wstr += ex.Message;
                wstr += " Line: ";
                wstr += ex.Source;
                errinfo.WarningLog(this, wstr, MethodBase.GetCurrentMethod().Name);
                errinfo.WarningLog(this, ex.ToString(), MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(wstr, "Error");
            }

            // Reached after success, after a failed row or after a caught exception; only the
            // early return on a server error skips it.
            Text = Text + "　（抽出終了）";
            timer2.Stop();
        }

        /// <summary>
        /// Same flow as DbConnectODBC, but the rows come from the target service itself: fill1 runs
        /// strSQLCmd there and the first table of the returned DataSet is copied row by row.
        /// </summary>
        private void DbConnect()
        {
            try
            {
                //データベースサーバに接続
                var wSrv = dbsvex.SetDataServer(this, orcl_migration, "");
                if (dbsvex.IsServiceError(wSrv))
                {
                    timer2.Stop();
                    return;
                }

                //クエリの初期化
                var ds = wSrv.fill1(strSQLCmd);
                // fill1 reports failure through the service state rather than an exception; the
                // message is shown and the method leaves before the row loop and the title change.
                if (dbsvex.IsServiceError(wSrv))
                {
                    errinfo.MsgShow(this, wSrv);
                    return;
                }

                ulong count = 0;
                // Only Tables[0] is copied; an empty result inserts nothing and goes straight to
                // the title change.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    Application.DoEvents();
                    if (!OutputOracleData(count++, wSrv, dr))
                    {
                        break;
                    }

                    label2.Text = count.ToString();
                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                errinfo.WarningLog(this, strSQLCmd, MethodBase.GetCurrentMethod().Name);
                var wstr = "Error: ";
                wstr += ex.Message;
                wstr += " Line: ";
                wstr += ex.Source;
                errinfo.WarningLog(this, wstr, MethodBase.GetCurrentMethod().Name);
                errinfo.WarningLog(this, ex.ToString(), MethodBase.GetCurrentMethod().Name);
                MessageBox.Show(wstr, "Error");
            }

            Text = Text + "　（抽出終了）";
            timer2.Stop();
        }

        /// <summary>
        /// Builds one INSERT for the current reader row and runs it, with up to 100 attempts.
        /// Returns false when every attempt fails, after logging the error and the statement and
        /// saving the message in strErrorMsg. rowIndex is not used.
        /// </summary>
        public bool OutputOracleData(ulong rowIndex, websqlcmd wSrv, DbDataReader reader)
        {
            var n = reader.FieldCount;
            MemoryStream ms = null;

            sql[0] = " INSERT INTO " + strTblName.ToLower() + " (";
            sql[1] = " VALUES (";
            var separator = string.Empty;
            for (var i = 0; i < n; i++)
            {
                var wColName = reader.GetName(i);
                // A database null becomes an empty string here, so it is inserted as ''.
                var wdata = reader[i].ToString();
                var t = reader[i].GetType();
                // A byte-array value is bound as the :blobdata parameter and its bytes are sent
                // beside the statement through ms; every other value is inlined as quoted text.
                if (t.Name == "Byte[]")
                {
                    var data = (byte[])reader[i];
                    ms = new MemoryStream(data, 0, data.Length);
                    sql[0] += separator + wColName.ToLower();
                    sql[1] += separator + " :blobdata ";
                }
                else
                {
                    sql[0] += separator + wColName.ToLower();
                    // Quotes are doubled so the value stays one literal, e.g. it's becomes
                    // 'it''s'; numbers and dates are quoted as text too.
                    sql[1] += separator + "'" + wdata.Replace("'", "''") + "'";
                }

                // separator is empty only for the first column, so the lists read (a, b, c).
                separator = ", ";
            }

            sql[0] += " )";
            sql[1] += " )";
            // For table T with columns ID and NAME holding 1 and A this gives " INSERT INTO t (id,
            // name ) VALUES ('1', 'A' )".
            sql[0] += sql[1];
            sql[1] = string.Empty;
            // label3 and label4 bracket the attempts with their start and end times.
            label3.Text = DateTime.Now.ToString();
            var k = 0;
            // Up to 100 attempts with no pause between them; label5 shows the zero-based attempt
            // number.
            for (; k < 100; k++)
            {
                label5.Text = k.ToString();

                if (ms == null)
                {
                    wSrv.CRLFExecuteNonQuery(sql);
                }
                else
                {
                    // ToArray returns the whole stream on each attempt, so every retry sends the
                    // full value.
                    wSrv.CRLFExecuteNonQuery(sql, ms.ToArray());
                }

                if (!dbsvex.IsServiceError(wSrv))
                {
                    break;
                }
                
                Application.DoEvents();
            }

            label4.Text = DateTime.Now.ToString();

            // The service state here is that of the last attempt, so this is true only when all
            // 100 failed.
            if (dbsvex.IsServiceError(wSrv))
            {
                errinfo.WarningLog(this, wSrv.ws_errorMsg, MethodBase.GetCurrentMethod().Name);
                errinfo.WarningLog(this, sql[0], MethodBase.GetCurrentMethod().Name);
                strErrorMsg = wSrv.ws_errorMsg;
                if (ms != null)
                {
                    ms.Dispose();
                }

                return false;
            }

            if (ms != null)
            {
                ms.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Same statement building, retries and result as the reader overload, applied to a DataRow
        /// from DbConnect.
        /// </summary>
        public bool OutputOracleData(ulong rowIndex, websqlcmd wSrv, DataRow row)
        {
            var n = row.ItemArray.Length;
            MemoryStream ms = null;

            sql[0] = " INSERT INTO " + strTblName.ToLower() + " (";
            sql[1] = " VALUES (";
            var separator = string.Empty;
            for (var i = 0; i < n; i++)
            {
                // Column names come from the DataColumn Caption, which equals ColumnName unless a
                // caption was set.
                var wColName = row.Table.Columns[i].Caption;
                var wdata = row[i].ToString();
                var t = row[i].GetType();
                if (t.Name == "Byte[]")
                {
                    var data = (byte[])row[i];
                    ms = new MemoryStream(data, 0, data.Length);
                    sql[0] += separator + wColName.ToLower();
                    sql[1] += separator + " :blobdata ";
                }
                else
                {
                    sql[0] += separator + wColName.ToLower();
                    sql[1] += separator + "'" + wdata.Replace("'", "''") + "'";
                }

                separator = ", ";
            }

            sql[0] += " )";
            sql[1] += " )";
            sql[0] += sql[1];
            sql[1] = string.Empty;
            label3.Text = DateTime.Now.ToString();
            var k = 0;
            for (; k < 100; k++)
            {
                label5.Text = k.ToString();

                if (ms == null)
                {
                    wSrv.CRLFExecuteNonQuery(sql);
                }
                else
                {
                    wSrv.CRLFExecuteNonQuery(sql, ms.ToArray());
                }

                if (!dbsvex.IsServiceError(wSrv))
                {
                    break;
                }

                Application.DoEvents();
            }

            label4.Text = DateTime.Now.ToString();

            if (dbsvex.IsServiceError(wSrv))
            {
                errinfo.WarningLog(this, wSrv.ws_errorMsg, MethodBase.GetCurrentMethod().Name);
                errinfo.WarningLog(this, sql[0], MethodBase.GetCurrentMethod().Name);
                strErrorMsg = wSrv.ws_errorMsg;

                if (ms != null)
                {
                    ms.Dispose();
                }

                return false;
            }

            if (ms != null)
            {
                ms.Dispose();
            }

            return true;
        }

        #endregion データベース接続

        #region イベント

        /// <summary>
        /// Cycles the bar as an activity sign unrelated to the row count: Value rises by 1 per tick
        /// and drops to 0 on reaching Maximum, e.g. 99 goes to 100 and is then reset to 0.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            // ＰｒｏｇｒｅｓｓＢａｒを描画する
            progressBar1.Value += 1;
            if (progressBar1.Value >= progressBar1.Maximum)
                progressBar1.Value = 0;
        }

        private void DMForm4_Shown(object sender, EventArgs e)
        {
            // Lets the form finish painting before the blocking extraction starts.
            Application.DoEvents();

            if (bODBC)
            {
                var providerInvariantName = string.Empty;
                // Every branch maps to the ODBC provider, so this always yields System.Data.Odbc.
                switch ((DBparam.DBT)ds_para.DBtype)
                {
                    case DBparam.DBT.Oracle8I:
                        providerInvariantName = "System.Data.Odbc";
                        break;
                    case DBparam.DBT.SqlServer:
                        providerInvariantName = "System.Data.Odbc";
                        break;
                    default:
                        providerInvariantName = "System.Data.Odbc";
                        break;
                }

                DbConnectODBC(providerInvariantName);
            }
            else
            {
                DbConnect();
            }
        }

        #endregion イベント

        /// <summary>
        /// Closing entry that pairs with the start entry logged by Load.
        /// </summary>
        private void Form4_FormClosed(object sender, FormClosedEventArgs e)
        {
            errinfo.WarningLog(this, "★抽出終了★", MethodBase.GetCurrentMethod().Name);
        }
    }
}
