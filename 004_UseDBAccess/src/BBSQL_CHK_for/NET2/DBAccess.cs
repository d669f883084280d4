/*
 * Routes the tool's database work through one of two back ends chosen when the database is opened.
 * DB keeps a static type code and one static instance of each back end, and each of its static
 * methods switches on that code to forward to OracleDB or ODBCEx. OpenDB must run first, since it
 * sets the type that CloseDB, IsOpen, GetDataSet and the two message getters read. ODBCEx wraps a
 * real OdbcConnection with an optional transaction, while OracleDB builds a web service command
 * object from ini settings and sends SQL through it. Most methods catch failures instead of
 * throwing, and leave the last message and its source in public strings that callers read back
 * through DB.GetException and DB.GetException2.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data.Odbc;
using System.Data.OleDb;
using SysKobo.Stdlib;
namespace BBSQL_CHK_for.NET2
{
    class DB
    {
        /// <summary>
        /// These values are the codes passed as the type argument of OpenDB and compared as ints.
        /// The value 1 is not used, so OpenDB with type 1 falls to the default branch and fails.
        /// </summary>
        public enum DBTYPE // DBアクセス方式
        {
            ODP = 0,
            ODBC = 2,
        }
        /// <summary>
        /// One instance of each back end lives for the whole process, so a connection stays open
        /// between calls. Opening with the other type neither closes nor replaces the first
        /// connection.
        /// </summary>
        static OracleDB objODP = new OracleDB();
        static ODBCEx objODBC = new ODBCEx();
        /// <summary>
        /// Starts at 0, so before any OpenDB call the other methods forward to the ODP back end,
        /// whose IsOpen reports false.
        /// </summary>
        static int db_type = 0;  
        /// <summary>
        /// データベースのオープン
        /// </summary>
        /// <param name="strConnectionString">コネクションストリング</param>
        /// <returns></returns>
        public static bool OpenDB(string strConnectionString, int type)
        {
            // The type is stored before the switch, even when it is unknown, so later calls route
            // to the same back end. With an unknown code those calls reach the default branch and
            // return false or null.
            db_type = type;
            switch (db_type)
            {
                case (int)DBTYPE.ODP:
                    return objODP.OpenDB(strConnectionString);
                case (int)DBTYPE.ODBC:
                    return objODBC.OpenDB(strConnectionString);
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// データベースのクローズ
        /// </summary>
        public static void CloseDB()
        {
            // Only the back end of the current type is closed; a connection opened earlier under
            // the other type stays open.
            switch (db_type)
            {
                case (int)DBTYPE.ODP:
                    objODP.CloseDB();
                    return;
                case (int)DBTYPE.ODBC:
                    objODBC.CloseDB();
                    return;
                default:
                    break;
            }
        }
        /// <summary>
        /// データベースのオープン判定
        /// </summary>
        public static bool IsOpen()
        {
            switch (db_type)
            {
                case (int)DBTYPE.ODP:
                    return objODP.IsOpen();
                case (int)DBTYPE.ODBC:
                    return objODBC.IsOpen();
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// コマンド実行（参照：戻り値あり／複数行）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public static DataSet GetDataSet(string strSQL)
        {
            // Returns null for an unknown type. The ODP path does no open check of its own, so on
            // a closed ODP back end this call throws instead.
            switch (db_type)
            {
                case (int)DBTYPE.ODP:
                    return objODP.GetDataSet(strSQL);
                case (int)DBTYPE.ODBC:
                    return objODBC.GetDataSet(strSQL);
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// DBException情報
        /// </summary>
        /// <returns></returns>
        public static string GetException()
        {
            // Returns the message left by the latest operation of the current back end. It holds a
            // success text such as "Connection Success" as well as exception messages, so a
            // non-null value does not by itself mean an error.
            switch (db_type)
            {
                case (int)DBTYPE.ODP:
                    return objODP.m_strException;
                case (int)DBTYPE.ODBC:
                    return objODBC.m_strException;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// DB Source Name
        /// </summary>
        /// <returns></returns>
        public static string GetException2()
        {
            // Returns the companion string: a provider label after a success, or the exception's
            // Source after a failure.
            switch (db_type)
            {
                case (int)DBTYPE.ODP:
                    return objODP.m_strException2;
                case (int)DBTYPE.ODBC:
                    return objODBC.m_strException2;
                default:
                    break;
            }
            return null;
        }
    }
    /// <summary>
    /// Holds one OdbcConnection and at most one pending transaction. Every command runs on that
    /// connection and is enlisted in the transaction whenever one is pending.
    /// </summary>
    public class ODBCEx
    {
        /// <summary>
        /// IsOpen treats any non-null value as open. Only CloseDB clears this field, so a
        /// connection that drops on its own still counts as open.
        /// </summary>
        OdbcConnection m_odbcDB = null;
        /// <summary>
        /// Set by BeginTransaction and cleared by Commit or by a successful Rollback. A null value
        /// means commands run without a transaction.
        /// </summary>
        OdbcTransaction m_odbcTransaction = null;
        string m_strConnection = string.Empty;

        //** は、戻り時に意味がある（ Exception：エラー情報、ExceptionLocation：エラー発生場所 ）
        public string m_strException = null;
        /// <summary>
        /// Pairs with m_strException: it holds a label after a success and the exception Source
        /// after a failure.
        /// </summary>
        public string m_strException2 = null;
        /// <summary>
        /// データベースのオープン
        /// </summary>
        /// <param name="strDSN">コネクションストリング</param>
        /// <returns></returns>
        public bool OpenDB(string strDSN)
        {
            // An instance that is already open returns true without reconnecting, even if strDSN
            // differs from the string it was first opened with.
            if (IsOpen())
            {
                return true;
            }
            m_odbcDB = new OdbcConnection(strDSN);
            try
            {
                m_odbcDB.Open();
                m_strException = "Connection Success";
                m_strException2 = "ODBC";
                return true;
            }
            catch (Exception e)
            {
                // CloseDB disposes the failed connection so IsOpen reports false. It also writes
                // its own message, which is why the exception text is stored after it.
                CloseDB();
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return false;

        }
        /// <summary>
        /// データベースのクローズ
        /// </summary>
        public void CloseDB()
        {
            try
            {
                // With no connection this throws a NullReferenceException, and the catch records
                // that as the message; the finally then has nothing to dispose.
                m_odbcDB.Close();
                m_strException = "Close Success";
                m_strException2 = "Oracle Data Provider for .NET";
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }
            finally
            {
                // Runs even when Close threw, so on a normal exit the field is null and IsOpen
                // reports false.
                if (m_odbcDB != null)
                {
                    m_odbcDB.Dispose();
                    m_odbcDB = null;
                }
            }
        }
        /// <summary>
        /// IsOpened
        /// </summary>
        /// <returns></returns>
        public bool IsOpen()
        {
            if (m_odbcDB == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// トランザクション判定
        /// </summary>
        /// <returns></returns>
        public bool IsTransaction()
        {
            if (m_odbcTransaction == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// トランザクション開始
        /// </summary>
        /// <returns></returns>
        public bool BeginTransaction()
        {
            // Fails when the connection is closed or a transaction is already pending, so
            // transactions are never nested.
            if (!IsOpen())
            {
                return false;
            }
            if (IsTransaction())
            {
                return false;
            }
            if (!IsOpen())
            {
                return false;
            }
            if (IsTransaction())
            {
                return false;
            }
            try
            {
                // The returned transaction must be kept, because every command built later assigns
                // it to its Transaction property.
                m_odbcTransaction = m_odbcDB.BeginTransaction();
                m_strException = "Transaction Success";
                m_strException2 = "ODBC";
                return true;
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return false;
        }
        /// <summary>
        /// コミット
        /// </summary>
        /// <returns></returns>
        public int Commit()
        {
            // Result codes: 1 means committed; 2 means the commit failed but the rollback
            // succeeded; 0 means not open, no transaction, or both commit and rollback failed.
            m_strException = "Commit...";
            m_strException2 = "ODBC";
            if (!IsOpen())
            {
                return 0;
            }
            if (!IsTransaction())
            {
                return 0;
            }
            try
            {
                m_odbcTransaction.Commit();
                m_odbcTransaction = null;
                m_strException = "Commit:Success";
                m_strException2 = "ODBC";
                return 1;
            }
            catch (Exception e)
            {
                m_strException = "Commit:" + e.Message;
                m_strException2 = "ODBC";
                try
                {
                    // A failed commit is followed by a rollback whose outcome is appended to the
                    // message, giving for example "Commit:<error>Rollback::Success".
                    m_odbcTransaction.Rollback();
                    m_odbcTransaction = null;
                    m_strException += "Rollback::Success";
                    m_strException2 = "ODBC";
                    return 2;
                }
                catch (Exception e2)
                {
                    // Cleared even when the rollback fails, so a new BeginTransaction can start
                    // afterwards.
                    m_odbcTransaction = null;
                    m_strException += "Rollback:" + e2.Message;
                    m_strException2 = e2.Source;
                    return 0;
                }
            }
        }
        /// <summary>
        /// ロールバック
        /// </summary>
        /// <returns></returns>
        public bool Rollback()
        {
            m_strException = "Rollback...";
            m_strException2 = "ODBC";
            if (!IsOpen())
            {
                return false;
            }
            if (!IsTransaction())
            {
                return false;
            }
            try
            {
                m_odbcTransaction.Rollback();
                m_odbcTransaction = null;
                m_strException = "Rollback:Success";
                m_strException2 = "ODBC";
                return true;
            }
            catch (Exception e)
            {
                // The error is appended to the "Rollback..." text set on entry. The transaction
                // field stays set, so IsTransaction keeps reporting true and Commit or Rollback
                // can be tried again.
                m_strException += "Rollback:" + e.Message;
                m_strException2 = e.Source;
            }

            return false;
        }
        /// <summary>
        /// コマンド実行（参照：戻り値あり／１行ずつ）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public OdbcDataReader sqlExecuteReader(string strSQL)
        {
            if (!IsOpen())
            {
                return null;
            }
            try
            {
                // The command is not disposed here because the reader it returns is still in use;
                // the caller owns the reader and must close it.
                var odbcCommand = new OdbcCommand(strSQL, m_odbcDB);
                // Assigns the pending transaction, or null when there is none. ADO.NET rejects a
                // command without this assignment while a local transaction is pending on its
                // connection.
                odbcCommand.Transaction = m_odbcTransaction;
                return odbcCommand.ExecuteReader();
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return null;
        }
        /// <summary>
        /// コマンド実行（参照：戻り値あり）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public Object sqlExecuteScalar(string strSQL)
        {
            // Returns the first column of the first row. Null comes back for an empty result, for
            // a closed instance and for a failure; only a failure also updates m_strException.
            if (!IsOpen())
            {
                return null;
            }
            try
            {
                using (var odbcCommand = new OdbcCommand(strSQL, m_odbcDB))
                {
                    odbcCommand.Transaction = m_odbcTransaction;
                    return odbcCommand.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return null;
        }
        /// <summary>
        /// コマンド実行（ＤＭＬ）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public int sqlExecuteNonQuery(string strSQL)
        {
            // Returns the affected row count from ExecuteNonQuery. That count is also -1 for
            // statements other than INSERT, UPDATE or DELETE, so -1 does not by itself mean
            // failure.
            if (!IsOpen())
            {
                return -1;
            }
            try
            {
                using (var odbcCommand = new OdbcCommand(strSQL, m_odbcDB))
                {
                    odbcCommand.Transaction = m_odbcTransaction;
                    return odbcCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return -1;
        }
        /// <summary>
        /// DataAdapter
        /// </summary>
        /// <param name="queryString"></param>
        /// <returns></returns>
        public OdbcDataAdapter GetDataAdapter(string queryString)
        {
            if (!IsOpen())
            {
                return null;
            }
            try
            {
                // The adapter goes to the caller, who then owns it and its SelectCommand and must
                // dispose them.
                var dataAdapter = new OdbcDataAdapter(queryString, m_odbcDB);
                dataAdapter.SelectCommand.Transaction = m_odbcTransaction;

                return dataAdapter;
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return null;
        }

        /// <summary>
        /// コマンド実行（参照：戻り値あり／複数行）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public DataSet GetDataSet(string strSQL)
        {
            DataSet dataset = new DataSet();
            OdbcDataAdapter dataAdapter = GetDataAdapter(strSQL);
            // A null adapter means the instance is not open or the adapter could not be created,
            // and the method returns null. An exception from Fill itself is not caught and reaches
            // the caller.
            if (dataAdapter != null)
            {
                // Both the adapter and its select command are disposed after Fill; the filled
                // DataSet stays usable.
                using (dataAdapter)
                using (dataAdapter.SelectCommand)
                    dataAdapter.Fill(dataset);
                return dataset;
            }
            return null;
        }
    }
    /// <summary>
    /// Sends SQL through a web service command object instead of a direct connection. OpenDB builds
    /// that object from the connection string and ini settings, and the query methods call it.
    /// </summary>
    public class OracleDB
    {
        /// <summary>
        /// IsOpen treats any non-null value as open and checks nothing else.
        /// </summary>
        SysKobo.DBService.websqlcmd m_oraConn = null;
        object m_oraTrans = null;
        // ** は、戻り時に意味がある（ Exception：エラー情報、ExceptionLocation：エラー発生場所 ）
        public string m_strException = null;
        public string m_strException2 = null;
        /// <summary>
        /// Created on the first SetDataServer call and reused by later calls on the same instance.
        /// </summary>
        IniFileHandler iniFile = null;

        /// <summary>
        /// WebAPIで使うパラメータ情報を設定する
        /// </summary>
        /// <returns></returns>
        private SysKobo.DBService.websqlcmd SetDataServer(string strConnectionString)
        {
            // まずはエラーをクリアしておく
            SysKobo.Stdlib.errinfo.Clear();
            // The ini file is read lazily, once per instance, from the path that Tool.GetIniFile
            // derives from UseDBAccess.Sta.strIniUser.
            if (iniFile == null)
            {
                iniFile = new IniFileHandler(SysKobo.Stdlib.Tool.GetIniFile(UseDBAccess.Sta.strIniUser));
            }
            // オブジェクトの作成
            SysKobo.DBService.DBparam DBparam = new SysKobo.DBService.DBparam(SysKobo.DBService.DBparam.DBT.ORA, "", "", "", "", "");
            // A second parameter set drives the error log. Only its Url is set below, taken from
            // the same server as the main parameters.
            SysKobo.DBService.DBparam DBLog = SysKobo.DBService.dbsvex.SetDBParam(this, "errorlog");
            string strServer = string.Empty;
            DBparam.DBtype = (int)SysKobo.DBService.DBparam.DBT.ORA;
            DBparam.TimeOut = 15;
            // The full connection string is passed through as Connection and is also matched below
            // to choose the server.
            DBparam.Connection = strConnectionString;
            // A marker anywhere in the string, the start included, picks its server.
            if (strConnectionString.IndexOf("syskobo") >= 0)
            {
                DBparam.Uid = "system";
                DBparam.Pwd = "<DB_PASSWORD>";
                DBparam.Database = "orcl";
                // The server address comes from the bbsql section of the ini file, with the
                // literal used as the fallback when the key is absent.
                strServer = iniFile.GetIniString("bbsql", "syskobo", "https://dbserver1.example");
                // The main and log parameters get different URLs, both built from the same server
                // by SetDefaultUrlFile.
                DBparam.Url = SysKobo.DBService.webservice.SetDefaultUrlFile(strServer, 1);
                DBLog.Url = SysKobo.DBService.webservice.SetDefaultUrlFile(strServer, 0);
            }
            else if (strConnectionString.IndexOf("mellefen") >= 0)
            {
                DBparam.Uid = "mpsys";
                DBparam.Pwd = "<DB_PASSWORD>";
                DBparam.Database = "mpsys";
                strServer = iniFile.GetIniString("bbsql", "mellefen", "https://dbserver2.example");
                DBparam.Url = SysKobo.DBService.webservice.SetDefaultUrlFile(strServer, 1);
                DBLog.Url = SysKobo.DBService.webservice.SetDefaultUrlFile(strServer, 0);
            }
            else
            {
                // A string matching neither marker keeps the empty Uid, Pwd and Database given to
                // the constructor and reads the third ini key.
                strServer = iniFile.GetIniString("bbsql", "cyberen", "http://appserver.example");
                DBparam.Url = SysKobo.DBService.webservice.SetDefaultUrlFile(strServer, 1);
                DBLog.Url = SysKobo.DBService.webservice.SetDefaultUrlFile(strServer, 0);
            }
            return new SysKobo.DBService.websqlcmd(this, DBparam, DBLog);
        }

        /// <summary>
        /// データベースのオープン
        /// </summary>
        /// <param name="strConnectionString">コネクションストリング</param>
        /// <returns></returns>
        public bool OpenDB(string strConnectionString)
        {
            // As in ODBCEx, an instance that is already open returns true and keeps its existing
            // server settings.
            if (IsOpen())
            {
                return true;
            }
            try
            {
                // Success only means the command object was built; this method runs no SQL.
                m_oraConn = SetDataServer(strConnectionString);
                m_strException = "Connection Success";
                m_strException2 = "Oracle Data Provider for .NET";
                return true;
            }
            catch (Exception e)
            {
                // SetDataServer threw before m_oraConn was set, so CloseDB records its own
                // message. The exception text is stored after it and replaces it.
                CloseDB();
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return false;

        }
        /// <summary>
        /// データベースのクローズ
        /// </summary>
        public void CloseDB()
        {
            try
            {
                // With m_oraConn null this throws, and the catch records that exception. The
                // finally disposes only when Dispose itself threw and left the field set.
                m_oraConn.Dispose();
                m_oraConn = null;
                m_strException = "Close Success";
                m_strException2 = "Oracle Data Provider for .NET";
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }
            finally
            {
                if (m_oraConn != null)
                {
                    m_oraConn.Dispose();
                    m_oraConn = null;
                }
            }
        }
        /// <summary>
        /// IsOpened
        /// </summary>
        /// <returns></returns>
        public bool IsOpen()
        {
            if (m_oraConn == null)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// トランザクション判定
        /// </summary>
        /// <returns></returns>
        public bool IsTransaction()
        {
            if (m_oraTrans == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// トランザクション開始
        /// </summary>
        /// <returns></returns>
        public bool BeginTransaction()
        {
            if (!IsOpen())
            {
                return false;
            }
            if (IsTransaction())
            {
                return false;
            }
            try
            {
                m_strException = "Transaction Success";
                m_strException2 = "Oracle Data Provider for .NET";
                return true;
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return false;
        }
        /// <summary>
        /// コミット
        /// </summary>
        /// <returns></returns>
        public int Commit()
        {
            // Result codes follow ODBCEx.Commit: 1, 2 or 0.
            m_strException ="Commit...";
            m_strException2 = "Oracle Data Provider for .NET";
            if (!IsOpen())
            {
                return 0;
            }
            if (!IsTransaction())
            {
                return 0;
            }
            try
            {
                m_oraTrans = null;
                m_strException = "Commit:Success";
                m_strException2 = "Oracle Data Provider for .NET";
                return 1;
            }
            catch (Exception e)
            {
                m_strException = "Commit:" + e.Message;
                m_strException2 = "Oracle Data Provider for .NET";
                try
                {
                    m_oraTrans = null;
                    m_strException += "Rollback::Success";
                    m_strException2 = "Oracle Data Provider for .NET";
                    return 2;
                }
                catch
                {
                    m_strException += "Rollback:" + e.Message;
                    m_strException2 = e.Source;
                    return 0;
                }
            }
        }
        /// <summary>
        /// ロールバック
        /// </summary>
        /// <returns></returns>
        public bool Rollback()
        {
            m_strException = "Rollback...";
            m_strException2 = "Oracle Data Provider for .NET";
            if (!IsOpen())
            {
                return false;
            }
            if (!IsTransaction())
            {
                return false;
            }
            try
            {
                m_oraTrans = null;
                m_strException = "Rollback:Success";
                m_strException2 = "Oracle Data Provider for .NET";
                return true;
            }
            catch (Exception e)
            {
                m_strException += "Rollback:" + e.Message;
                m_strException2 = e.Source;
            }

            return false;
        }
        /// <summary>
        /// コマンド実行（参照：戻り値あり）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public Object sqlExecuteScalar(string strSQL)
        {
            if (!IsOpen())
            {
                return null;
            }
            try
            {
                // Returns whatever the command object's ExecuteScalar returns. Null also stands
                // for a closed instance or for a caught failure.
                return m_oraConn.ExecuteScalar(strSQL);
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return null;
        }
        /// <summary>
        /// コマンド実行（ＤＭＬ）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public int sqlExecuteNonQuery(string strSQL)
        {
            if (!IsOpen())
            {
                return -1;
            }
            try
            {
                // Success returns 0 rather than a row count, unlike ODBCEx, so callers can only
                // compare the result against -1.
                m_oraConn.ExecuteNonQuery1(strSQL);
                return 0;
            }
            catch (Exception e)
            {
                m_strException = e.Message;
                m_strException2 = e.Source;
            }

            return -1;
        }
        /// <summary>
        /// コマンド実行（参照：戻り値あり／複数行）
        /// </summary>
        /// <param name="strSQL">実行するコマンド</param>
        /// <returns></returns>
        public DataSet GetDataSet(string strSQL)
        {
            // This method has no open check and no catch. With m_oraConn null it throws a
            // NullReferenceException, and errors from fill1 also reach the caller.
            return m_oraConn.fill1(strSQL);
        }
    }
}
