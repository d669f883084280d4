/*
 * Keeps a list of saved database connection settings. The main store is a hidden SQLite file in
 * the user's personal folder, and an alternative store is a set of registry values read and
 * written through IniFileHandler. The public methods open the SQLite store lazily through
 * OpenSQLite whenever wSrv is still null, so a caller can start with any of them. ConnectionGet
 * and RegConnectionGet load rows into the shared gDT table, which ToString, RegConnectionSet and
 * the string form of Row2Struct then read, so one of the loaders must run before those. Connection
 * rows are stored as '^'-joined strings in the column order of strCName, and the same order drives
 * the SQL column list.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Security.Permissions;
using Microsoft.VisualBasic;
using SysKobo;
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace DBBrowser
{
    namespace UForm
    {
        //*************************************
        //  Class Name  : ConnectList
        //  FromName    : ConnectList                       
        // -------------------------------------
        // 　接続先リストSQLite制御クラス。
        //*************************************/
        internal class ConnectList
            : IDisposable
        {
            /// <summary>
            /// Full path of the SQLite file; it stays empty until IsSQLiteFile fills it, and
            /// OpenSQLite is what calls IsSQLiteFile.
            /// </summary>
            protected string strDBFile = string.Empty;

            /// <summary>
            /// SQL service over the SQLite file; it stays null until OpenSQLite runs, and the null
            /// check at the start of each public method is what triggers that first open.
            /// </summary>
            protected websqlcmd wSrv = null;
            /// <summary>
            /// Last connection list loaded by ConnectionGet or RegConnectionGet; each load replaces
            /// it, and ToString, RegConnectionSet and Row2Struct read it without reloading.
            /// </summary>
            private DataTable gDT = null;
            /// <summary>
            /// Column order shared by the '^' serialization in ToString, the split in
            /// RegConnectionGet and the select list in ConnectionGet; the code relies on sid being
            /// the last entry, since it writes sid at index Length - 1 and selects the first Length
            /// - 1 names before appending sid.
            /// </summary>
            private string[] strCName = new string[] {  "dbms", "database", "user", "connecttype", "driver", "url", "server"
                                                        , "pass", "connection", "pathreplace", "sid" };
            /// <summary>
            /// Serves both as an SQL order by clause and as the sort argument of DataTable.Select,
            /// so it must stay valid in both syntaxes; rows are grouped by dbms, then url
            /// descending, then database descending.
            /// </summary>
            private string sortOrder = "dbms, url desc, database desc";

            // Default Name
            private string strDefConnect = "DataBase";

            /// <summary>
            /// Records whether the SQLite file already existed before OpenSQLite opened it; false
            /// leads to the connect table being created.
            /// </summary>
            private bool bIsCreate = false;

            /// <summary>
            /// Returns an empty string until the store has been opened at least once.
            /// </summary>
            public string GetDBFile()
            {
                return this.strDBFile;
            }

            /// <summary>
            /// Writes one connection's fields into the section named by strDefConnect; sid is not
            /// written, and GetIniString does not fill it either.
            /// </summary>
            public void WriteIniString(dnsParam dp, IniFileHandler iniFile)
            {
                iniFile.WriteIniString(strDefConnect, "Dbms", dp.dbms);
                iniFile.WriteIniString(strDefConnect, "url", dp.url);
                iniFile.WriteIniString(strDefConnect, "connecttype", dp.connecttype);
                iniFile.WriteIniString(strDefConnect, "DataBase", dp.database);
                iniFile.WriteIniString(strDefConnect, "UserID", dp.user);
                iniFile.WriteIniString(strDefConnect, "Pass", dp.pass);
                iniFile.WriteIniString(strDefConnect, "Server", dp.server);
                iniFile.WriteIniString(strDefConnect, "Driver", dp.driver);
                iniFile.WriteIniString(strDefConnect, "Connection", dp.connection);
                iniFile.WriteIniString(strDefConnect, "PathReplace", dp.pathreplace);
            }
            //  ------------------------------------------------------

            public dnsParam GetIniString(IniFileHandler iniFile)
            {
                // Each field defaults to an empty string when its key is absent, so a missing
                // section yields a dnsParam with all of these fields empty.
                dnsParam dp = new dnsParam
                {
                    dbms = iniFile.GetIniString(strDefConnect, "Dbms", ""),
                    url = iniFile.GetIniString(strDefConnect, "url", ""),
                    connecttype = iniFile.GetIniString(strDefConnect, "connecttype", ""),
                    database = iniFile.GetIniString(strDefConnect, "DataBase", ""),
                    user = iniFile.GetIniString(strDefConnect, "UserID", ""),
                    pass = iniFile.GetIniString(strDefConnect, "Pass", ""),
                    server = iniFile.GetIniString(strDefConnect, "Server", ""),
                    driver = iniFile.GetIniString(strDefConnect, "Driver", ""),
                    connection = iniFile.GetIniString(strDefConnect, "connection", ""),
                    pathreplace = iniFile.GetIniString(strDefConnect, "PathReplace", "")
                };
                return dp;
            }
            //  ------------------------------------------------------

            protected string ToString(int n)
            {
                // Serializes row n of gDT as values joined by '^' in strCName order, with sid
                // last; a null table, or an n at or past the row count, yields an empty string
                // instead of throwing.
                if (gDT == null)
                {
                    return string.Empty;
                }

                if (gDT.Rows.Count <= n)
                {
                    return string.Empty;
                }

                System.Data.DataRow dr;
                dr = gDT.Rows[n];

                string strRet = string.Empty;
                string strSep = string.Empty;
                for (int i = 0; i < strCName.Length; i++)
                {
                    strRet = strRet + strSep + dr[strCName[i]].ToString();
                    // The separator starts empty so that only the later fields are prefixed; with
                    // eleven names this gives ten carets.
                    strSep = "^";
                }

                return strRet;
            }

            /// <summary>
            /// Uses the same serialization as the one-argument form but over a table the caller
            /// passes in, which lets RegConnectionDelete write rows from a table other than gDT.
            /// </summary>
            protected string ToString(DataTable dt, int n)
            {
                if (dt == null)
                {
                    return string.Empty;
                }

                if (dt.Rows.Count <= n)
                {
                    return string.Empty;
                }

                System.Data.DataRow dr;
                dr = dt.Rows[n];

                string strRet = string.Empty;
                string strSep = string.Empty;
                for (int i = 0; i < strCName.Length; i++)
                {
                    strRet = strRet + strSep + dr[strCName[i]].ToString();
                    strSep = "^";
                }

                return strRet;
            }

            //*************************************
            //  Function    : EscapeSql
            //  Usage       : 
            // --------------------------------------
            // 
            //*************************************/
            private static string EscapeSql(string value)
            {
                // Doubles single quotes so a value can sit inside a '...' SQL literal: O'Neil
                // becomes O''Neil. A null passes through, and in a string concatenation it adds
                // nothing, giving ''.
                if (value == null)
                {
                    return null;
                }

                return value.Replace("'", "''");
            }

            //*************************************
            //  Function    : IsSQLiteFile
            //  Usage       : 
            //              : 
            // --------------------------------------
            // 
            //*************************************/
            protected bool IsSQLiteFile()
            {
                // Assigned on every call, so strDBFile is set as a side effect even when the file
                // does not exist yet.
                strDBFile = SysKobo.Stdlib.Tool.GetPersonalPath() + @"\dbbrowser.db";

                // Any failure while marking the file hidden is swallowed; the return value depends
                // only on whether the file exists.
                try
                {
                    if (File.Exists(strDBFile) == true)
                    {
                        FileAttributes attributes = File.GetAttributes(strDBFile);
                        // Adds the Hidden flag and keeps the attributes the file already has.
                        attributes |= FileAttributes.Hidden;
                        File.SetAttributes(strDBFile, attributes);
                    }
                }
                catch
                {
                }

                return File.Exists(strDBFile);
            }

            //*************************************
            //  Function    : OpenSQLite
            //  Usage       : 
            //              : 
            // --------------------------------------
            // 
            //*************************************/
            protected bool OpenSQLite(Form sender)
            {
                // Checked before the service is created, because the table creation below depends
                // on whether the file existed beforehand.
                bIsCreate = IsSQLiteFile();
                errinfo.Clear();
                DBparam pm = new DBparam((int)DBparam.DBT.SQLite, 3, strDBFile);
                // The password is the result of ChangeParam applied to the application name and
                // the product name joined by a colon, so it depends on both names.
                pm.Pwd = dbsvex.ChangeParam(string.Format("{0}:{1}", Tool.AppName, Tool.ProductName), true, false);
                wSrv = new websqlcmd(sender, pm, Public.c_dbLogpm);

                if (dbsvex.IsServiceError(wSrv) == false)
                {
                    // The connect table is created only for a file that did not exist before; an
                    // existing file is expected to hold it already.
                    if (bIsCreate == false)
                    {
                        string strSql = " CREATE TABLE [connect] ( ";
                        strSql += " [sid] INTEGER NOT NULL UNIQUE, ";
                        strSql += " [dbms] VARCHAR(50), ";
                        strSql += " [server] VARCHAR(50), ";
                        strSql += " [url] VARCHAR(50), ";
                        strSql += " [database] VARCHAR(50), ";
                        strSql += " [user] VARCHAR(50), ";
                        strSql += " [pass] VARCHAR(50), ";
                        strSql += " [driver] VARCHAR(50), ";
                        strSql += " [connecttype] VARCHAR(50), ";
                        strSql += " [connection] VARCHAR(250), ";
                        strSql += " [pathreplace] VARCHAR(250), ";
                        strSql += " [yobi1] VARCHAR(250), ";
                        strSql += " [yobi2] VARCHAR(250), ";
                        strSql += " [yobi3] VARCHAR(250), ";
                        // sid is the primary key; ConnectionSet assigns new values from its own
                        // max(sid)+1 query.
                        strSql += " PRIMARY KEY(sid) ";
                        strSql += " ) ";

                        wSrv.CreateTable(strSql);
                    }
                }
                // Success means wSrv has no error flag set. The lazy callers ignore this result
                // and check IsServiceError after their own queries.
                return (wSrv.ws_errorFlg == false ? true : false);
            }

            //*************************************
            //  Function    : Dispose
            //  Usage       : 
            // --------------------------------------
            // 
            //*************************************/
            public void Dispose()
            {
                // Releases only the SQL service; gDT and strDBFile are left as they are.
                if (wSrv != null)
                {
                    wSrv.Dispose();
                }
            }

            //*************************************
            //  Function    : GetUrl
            //  Usage       : 
            // -------------------------------------
            // 
            //*************************************/
            public DataTable GetUrl(System.Windows.Forms.Form sender, string dbms)
            {
                // Opens the store on first use; the result of OpenSQLite is not checked here.
                if (wSrv == null)
                {
                    OpenSQLite(sender);
                }

                // The group by returns each distinct url of the given dbms once; for example,
                // three rows sharing two urls give two rows.
                string[] strSqlStatements = {
                        " select url "
                            + " from  [connect] where  dbms = '" + EscapeSql(dbms) + "'"
                            +     " group by url "
                };

                try
                {
                    DataSet ds = wSrv.fill(strSqlStatements);
                    if (dbsvex.IsServiceError(wSrv) == true)
                    {
                        errinfo.WarningLog(sender, wSrv, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return null;
                    }

                    // Returns a copy of the result table, so the returned table does not belong to
                    // the query's DataSet.
                    return ds.Tables[0].Copy();
                }
                catch (Exception exc)
                {
                    // Exceptions are logged against the calling form and end in null, the same
                    // result a service error gives.
                    errinfo.WarningLog(sender, exc, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    Console.WriteLine(exc.ToString());
                }

                return null;
            }

            //*************************************
            //  Function    : ConnectionGet
            //  Usage       : 
            // -------------------------------------
            // 
            //*************************************/
            public DataTable ConnectionGet(Form sender, string dbms)
            {
                if (wSrv == null)
                {
                    OpenSQLite(sender);
                }

                string[] strSqlStatements = {
                        " select " +
                            // { Order } ****************************************
                            ""
                    };
                // Appends every name except the last one, sid, each followed by a comma, and then
                // sid closes the list; the result is "select dbms,database,...,pathreplace, sid"
                // with no dangling comma.
                for (int i = 0; i < strCName.Length - 1; i++)
                {
                    strSqlStatements[0] = strSqlStatements[0] + strCName[i] + ",";
                }
                strSqlStatements[0] = strSqlStatements[0] + " sid ";

                // ********************************************
                strSqlStatements[0] = strSqlStatements[0] + " from [connect] where  dbms = '" + EscapeSql(dbms) + "'";

                // Uses the same sort that RegConnectionGet applies to the registry list.
                strSqlStatements[0] = strSqlStatements[0] + " order by " + sortOrder;
                // { Order } ****************************************

                try
                {
                    DataSet ds = wSrv.fill(strSqlStatements);
                    if (dbsvex.IsServiceError(wSrv) == true)
                    {
                        errinfo.WarningLog(sender, wSrv, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return null;
                    }

                    // The copy becomes gDT, so later calls to ToString, RegConnectionSet and
                    // Row2Struct see this list; on an error gDT keeps its previous contents.
                    gDT = ds.Tables[0].Copy();
                    return gDT;
                }
                catch (Exception exc)
                {
                    errinfo.WarningLog(sender, exc, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    Console.WriteLine(exc.ToString());
                }

                return null;
            }

            //*************************************
            //  Function    : ConnectionGet
            //  Usage       : 
            // -------------------------------------
            // 
            //*************************************/
            public DataTable ConnectionGet(Form sender)
            {
                // Works like the filtered overload but reads entries for every dbms.
                if (wSrv == null)
                {
                    OpenSQLite(sender);
                }

                string[] strSqlStatements = {
                        " select " +
                            // { Order } ****************************************
                            ""
                    };
                for (int i = 0; i < strCName.Length - 1; i++)
                {
                    strSqlStatements[0] = strSqlStatements[0] + strCName[i] + ",";
                }
                strSqlStatements[0] = strSqlStatements[0] + " sid ";

                // ********************************************
                strSqlStatements[0] = strSqlStatements[0] + " from [connect] ";

                strSqlStatements[0] = strSqlStatements[0] + " order by " + sortOrder;
                // { Order } ****************************************

                try
                {
                    DataSet ds = wSrv.fill(strSqlStatements);
                    if (dbsvex.IsServiceError(wSrv) == true)
                    {
                        errinfo.WarningLog(sender, wSrv, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return null;
                    }

                    // Replaces gDT only on success, as the filtered overload does.
                    gDT = ds.Tables[0].Copy();
                    return gDT;
                }
                catch (Exception exc)
                {
                    errinfo.WarningLog(sender, exc, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    Console.WriteLine(exc.ToString());
                }

                return null;
            }

            //*************************************
            //  Function    : RegConnectionGet
            //  Usage       : 
            // -------------------------------------
            // 
            //*************************************/
            protected DataTable RegConnectionGet(string dbms, IniFileHandler iniFile)
            {
                // **** Stracture ****
                DataTable dt = new DataTable();
                // Builds an empty table with one text column for each name in strCName.
                dt.Clear();
                for (int i = 0; i < strCName.Length; i++)
                {
                    dt.Columns.Add(strCName[i]);
                }

                string strTemp;
                string[] split;
                // LIST holds the number of entries under the dbms key, stored as CONNECT000,
                // CONNECT001 and so on; it is 0 when LIST is absent, which yields an empty table.
                int nMax = iniFile.GetRegInt(dbms, "LIST", 0);

                for (int i = 0; i < nMax; i++)
                {
                    strTemp = iniFile.GetRegString(dbms, "CONNECT" + i.ToString("000"), "");
                    // Splits on '^' with no limit, which reverses the join done by ToString.
                    split = Strings.Split(strTemp, "^", -1, Microsoft.VisualBasic.CompareMethod.Binary);
                    // Overwrites the stored sid with the entry's 1-based position, so CONNECT002
                    // gets sid 3 whatever it held.
                    split[strCName.Length - 1] = (i + 1).ToString();	// sid.

                    dt.Rows.Add(split);
                }

                // Select with an empty filter returns all rows, sorted by sortOrder.
                DataRow[] dr = dt.Select(string.Empty, sortOrder);

                // Select returns only an array of rows, so the sorted rows are copied into a new
                // table named DT, and that table replaces gDT.
                gDT = new DataTable("DT");
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    gDT.Columns.Add(dt.Columns[i].ColumnName, dt.Columns[i].DataType);
                }
                for (int i = 0; i < dr.Length; i++)
                {
                    // ItemArray gives the values in column order, which fits because gDT was built
                    // with the same columns in the same order.
                    gDT.Rows.Add(dr[i].ItemArray);
                }
                return gDT;
            }

            //*************************************
            //  Function    : ConnectionSet
            //  Usage       : 
            // -------------------------------------
            // 
            //*************************************/
            public bool ConnectionSet(System.Windows.Forms.Form sender, dnsParam dp)
            {
                // Opens the store on first use, as the other public methods do.
                if (wSrv == null)
                {
                    OpenSQLite(sender);
                }

                // The first statement looks for an existing entry with the same database. The
                // second computes the next sid: coalesce gives 1 for an empty table, or 8 when the
                // largest sid is 7.
                string[] strSqlStatements = {
                        " select " +
                            // { Order } ****************************************
                            "*" +
                            " from [connect] where  database = '" + EscapeSql(dp.database) + "'",
                            // { Order } ****************************************
                        " select " +
                            // { Order } ****************************************
                            " coalesce(max(sid)+1, 1) as sid " +
                            " from [connect] "
                            // { Order } ****************************************
                    };

                // Each non-empty field narrows the lookup. Empty fields, and dbms and pass in
                // every case, are left out, so entries that differ only in those fields count as
                // the same entry.
                if (dp.server != string.Empty)
                {
                    strSqlStatements[0] = strSqlStatements[0] + " and server = '" + EscapeSql(dp.server) + "'";
                }

                if (dp.driver != string.Empty)
                {
                    strSqlStatements[0] = strSqlStatements[0] + " and driver = '" + EscapeSql(dp.driver) + "'";
                }

                if (dp.connecttype != string.Empty)
                {
                    strSqlStatements[0] = strSqlStatements[0] + " and connecttype = '" + EscapeSql(dp.connecttype) + "'";
                }

                if (dp.connection != string.Empty)
                {
                    strSqlStatements[0] = strSqlStatements[0] + " and connection = '" + EscapeSql(dp.connection) + "'";
                }

                if (dp.url != string.Empty)
                {
                    strSqlStatements[0] = strSqlStatements[0] + " and url = '" + EscapeSql(dp.url) + "'";
                }

                if (dp.user != string.Empty)
                {
                    strSqlStatements[0] = strSqlStatements[0] + " and user = '" + EscapeSql(dp.user) + "'";
                }

                if (dp.pathreplace != string.Empty)
                {
                    strSqlStatements[0] = strSqlStatements[0] + " and pathreplace = '" + EscapeSql(dp.pathreplace) + "'";
                }

                try
                {
                    DataSet ds = wSrv.fill(strSqlStatements);
                    if (dbsvex.IsServiceError(wSrv) == true)
                    {
                        errinfo.WarningLog(sender, wSrv, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        Console.WriteLine(wSrv.ws_errorMsg);
                        return false;
                    }

                    // Only the first matching row is considered.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr;
                        dr = ds.Tables[0].Rows[0];

                        // No update is built when the stored password equals dp.pass. When it
                        // differs, the update writes every field except dbms and sid back to the
                        // matched row.
                        if (dr["pass"].ToString() != dp.pass)
                        {
                            strSqlStatements[0] = " update [connect] set ";
                            strSqlStatements[0] = strSqlStatements[0] + " server = '" + EscapeSql(dp.server) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", url = '" + EscapeSql(dp.url) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", database = '" + EscapeSql(dp.database) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", user = '" + EscapeSql(dp.user) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", pass = '" + EscapeSql(dp.pass) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", driver = '" + EscapeSql(dp.driver) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", connecttype = '" + EscapeSql(dp.connecttype) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", connection = '" + EscapeSql(dp.connection) + "'";
                            strSqlStatements[0] = strSqlStatements[0] + ", pathreplace = '" + EscapeSql(dp.pathreplace) + "'";
                            // The matched row is found again by its sid, taken from the lookup
                            // result.
                            strSqlStatements[0] = strSqlStatements[0] + " where sid = " + dr["sid"].ToString();
                        }
                    }
                    else
                    {
                        // A new entry takes the sid computed by the second query.
                        strSqlStatements[0] = " insert into [connect] (sid, dbms, server, url, database, user, pass, driver, connecttype, connection, pathreplace ) ";
                        strSqlStatements[0] = strSqlStatements[0] + " values ( ";
                        // Tables[1].Rows[0][0] holds the coalesce result from the next-sid query.
                        strSqlStatements[0] += ds.Tables[1].Rows[0][0].ToString();
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.dbms) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.server) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.url) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.database) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.user) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.pass) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.driver) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.connecttype) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.connection) + "'";
                        strSqlStatements[0] = strSqlStatements[0] + ",'" + EscapeSql(dp.pathreplace) + "'";

                        strSqlStatements[0] = strSqlStatements[0] + " ) ";
                    }

                    // Replaces the next-sid query with an empty string before the array goes to
                    // ExecuteNonQuery, so only the statement built above is meant to run.
                    strSqlStatements[1] = string.Empty;

                    wSrv.ExecuteNonQuery(strSqlStatements);
                    if (dbsvex.IsServiceError(wSrv) == true)
                    {
                        errinfo.WarningLog(sender, wSrv, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        Console.WriteLine(wSrv.ws_errorMsg);
                        return false;
                    }
                }
                catch (Exception exc)
                {
                    errinfo.WarningLog(sender, exc, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    Console.WriteLine(exc.ToString());
                    // Any exception during the lookup or the write yields false after it is
                    // logged.
                    return false;
                }

                return true;
            }

            //*************************************
            //  Function    : RegConnectionSet
            //  Usage       : 
            // -------------------------------------
            // 
            //*************************************/
            protected bool RegConnectionSet(dnsParam dp, IniFileHandler iniFile)
            {
                // Works on gDT as last loaded, so RegConnectionGet for dp.dbms should run first,
                // and gDT must not be null.
                int nMax = gDT.Rows.Count;

                for (int i = 0; i < nMax; i++)
                {
                    DataRow dr = gDT.Rows[i];

                    // The match ignores case and compares eight fields, leaving out dbms, pass and
                    // sid. All of dp's compared fields must be non-null, because ToLower is called
                    // on them.
                    if (dr["server"].ToString().ToLower() == dp.server.ToLower()
                        && dr["driver"].ToString().ToLower() == dp.driver.ToLower()
                        && dr["connecttype"].ToString().ToLower() == dp.connecttype.ToLower()
                        && dr["connection"].ToString().ToLower() == dp.connection.ToLower()
                        && dr["pathreplace"].ToString().ToLower() == dp.pathreplace.ToLower()
                        && dr["url"].ToString().ToLower() == dp.url.ToLower()
                        && dr["database"].ToString().ToLower() == dp.database.ToLower()
                        && dr["user"].ToString().ToLower() == dp.user.ToLower())
                    {
                        // Only a password that differs by more than letter case causes a rewrite,
                        // which stores dp.ToString() at index i.
                        if (dr["pass"].ToString().ToLower() != dp.pass.ToLower())
                        {
                            iniFile.WriteRegString(dp.dbms, "CONNECT" + i.ToString("000"), dp.ToString());
                            Console.WriteLine("DBMS □ Update: {0} {1}", i, dp.ToString());
                        }

                        // A match ends the search with success, whether or not anything was
                        // written.
                        return true;
                    }
                }

                Console.WriteLine("DBMS □ Add: {0} {1}", gDT.Rows.Count, dp.ToString());

                // A new entry goes to the index just after the loaded rows and LIST grows by one;
                // with 3 rows it writes CONNECT003 and sets LIST to 4.
                iniFile.WriteRegString(dp.dbms, "CONNECT" + gDT.Rows.Count.ToString("000"), dp.ToString());
                iniFile.WriteRegString(dp.dbms, "LIST", (gDT.Rows.Count + 1).ToString());

                return true;
            }

            //*************************************
            //  Function    : ConnectionDelete
            //  Usage       : 
            //              : 
            // -------------------------------------
            // 
            //*************************************/
            public void ConnectionDelete(Form sender, string dbms, string sid)
            {
                if (wSrv == null)
                {
                    OpenSQLite(sender);
                }

                long nSid;
                // sid must parse as a long; otherwise nothing is deleted and nothing is logged.
                // Parsing and then formatting the value keeps the statement down to a plain
                // number.
                if (long.TryParse(sid, out nSid) == false)
                {
                    return;
                }

                string[] strSqlStatements = {
                        "delete from [connect] where sid = " + nSid.ToString()
                    };

                try
                {
                    wSrv.ExecuteNonQuery(strSqlStatements);
                    if (dbsvex.IsServiceError(wSrv) == true)
                    {
                        // Service errors are logged and end the method; it returns nothing either
                        // way.
                        errinfo.WarningLog(sender, wSrv, System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return;
                    }
                }
                catch (Exception exc)
                {
                    errinfo.WarningLog(sender, exc, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    Console.WriteLine(exc.ToString());
                }
            }

            //*************************************
            //  Function    : RegConnectionDelete
            //  Usage       : 
            //              : 
            // -------------------------------------
            // 
            //*************************************/
            protected void RegConnectionDelete(string dbms, DataTable dt, IniFileHandler iniFile)
            {
                // Rewrites the whole list from dt and packs the remaining rows into consecutive
                // indices; with 4 rows and row 1 deleted, rows 0, 2 and 3 become CONNECT000 to
                // CONNECT002.
                string strConnect = string.Empty;
                int count = 0;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Rows marked Deleted are skipped before their values are read, since reading
                    // the current values of a deleted DataRow throws.
                    if (dt.Rows[i].RowState != DataRowState.Deleted)
                    {
                        strConnect = ToString(dt, i);
                        iniFile.WriteRegString(dbms, "CONNECT" + count.ToString("000"), strConnect);
                        count++;
                    }
                }
                // Higher CONNECT values left over from a longer list stay in place, but they lie
                // past LIST, so RegConnectionGet does not read them.
                iniFile.WriteRegString(dbms, "LIST", count.ToString());
            }

            /// <summary>
            /// Copies each column by name into wdp, so dr needs every strCName column; each value
            /// is taken as a string.
            /// </summary>
            protected dnsParam Row2Struct(System.Data.DataRow dr, dnsParam wdp)
            {
                wdp.sid = dr["sid"].ToString();
                wdp.dbms = dr["dbms"].ToString();
                wdp.server = dr["server"].ToString();
                wdp.url = dr["url"].ToString();
                wdp.database = dr["database"].ToString();
                wdp.user = dr["user"].ToString();
                wdp.pass = dr["pass"].ToString();
                wdp.driver = dr["driver"].ToString();
                wdp.connecttype = dr["connecttype"].ToString();
                wdp.connection = dr["connection"].ToString();
                wdp.pathreplace = dr["pathreplace"].ToString();

                return wdp;
            }

            public dnsParam Row2Struct(string strSID, dnsParam wdp)
            {
                // Filters gDT by sid, with strSID placed as is into the filter expression, so it
                // should be a number such as "5"; when no row matches, wdp is returned unchanged.
                DataRow[] dr = gDT.Select("sid = " + strSID);

                if (dr.Length > 0)
                {
                    return Row2Struct(dr[0], wdp);
                }

                return wdp;
            }
        }
        //  BLOCK : ConnectList
        //_/_/_/_________________________________________

    }
}
