/*
 * Holds static helpers for a window that watches running SQL. They build the connection list in a
 * toolbar combo box from a table of registered databases, append result rows to a ListView and to
 * a daily log file, build the query for long-running active SQL, and format thread pool usage. The
 * connection list needs the key file to load through CryptographyConversion.DES.KeyImport before
 * any entry is added. AddList serializes its file appends on a shared lock object so that
 * concurrent calls do not interleave lines.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace BBSQL_CHK_for.NET2
{
    class clsCommon
    {
        /// <summary>
        /// 数値判定
        /// </summary>
        /// <param name="strTarget"></param>
        /// <returns></returns>
        public static bool IsNumeric(string strTarget)
        {
            double val = 0;
            // NumberStyles.Any with a null provider uses the current culture and accepts signs,
            // currency symbols, thousands separators, parentheses and exponents. In a culture with
            // comma grouping, "(1,234)" counts as numeric; null or empty input returns false.
            return Double.TryParse(strTarget, System.Globalization.NumberStyles.Any, null, out val);
        }

        /// <summary>
        /// コネクションコンバート
        /// </summary>
        /// <param name="objTarget"></param>
        public static void BindConnectionList(object sender, ToolStripComboBox objTarget)
        {
            // Registered databases are read through a separate server set up by SetDataServer. A
            // service error here ends the method and leaves the combo box untouched.
            SysKobo.DBService.websqlcmd sqlcmd = SysKobo.DBService.dbsvex.SetDataServer(sender, "orcl_rentanex", "");
            if (SysKobo.DBService.dbsvex.IsServiceError(sqlcmd))
            {
                return;
            }

            // The table name gets a suffix from GetDBKbn. Only rows with DB_TYPE 2 and a DB_APP
            // value are listed, in DB_NO order.
            string[] strSQL = new string[] { string.Format(" select * from DBB_DBMS{0} ", SysKobo.DBService.dbsvex.GetDBKbn()) };
            strSQL[0] += " where DB_TYPE = 2 ";
            strSQL[0] += "   and DB_APP is not null ";
            // Oracle stores an empty string as NULL, so the not-null test already excludes blanks
            // there. Other servers need the extra DB_APP <> '' test.
            if (sqlcmd.DBType != SysKobo.DBService.DBparam.DBT.ORA)
            {
                strSQL[0] += " and DB_APP <> '' ";
            }
            strSQL[0] += " order by DB_NO ";

            DataSet ds = sqlcmd.fill(strSQL);
            if (SysKobo.DBService.dbsvex.IsServiceError(sqlcmd))
            {
                return;
            }
            int cnt = ds.Tables[0].Rows.Count;
            // The list is cleared before the key import, so a failed import leaves it empty.
            objTarget.Items.Clear();
            if (CryptographyConversion.DES.KeyImport())
            {
                for (int i = 0; i < cnt; i++)
                {
                    try
                    {
                        DataRow row = ds.Tables[0].Rows[i];
                        CElement objengine = new CElement();
                        // A DB_CONNECT value below 1, as parsed by atoi, gives an ODP entry built
                        // from user, password and data source. A value of 1 or more gives an ODBC
                        // entry that also names a driver. For example, DB_CONNECT 0 yields the key
                        // "[ODP] " followed by DB_APP.
                        if (SysKobo.Stdlib.Tool.atoi(row["DB_CONNECT"].ToString()) < 1)
                        {
                            objengine.strKey = "[ODP] " + row["DB_APP"].ToString();
                            objengine.strType = "ODP";
                            objengine.strString = string.Format("User Id={0}; Password={1}; Data Source={2};",
                                                                row["DB_UID"].ToString(),
                                                                row["DB_PWD"].ToString(),
                                                                row["DB_NAME"].ToString()
                                                                );
                        }
                        else
                        {
                            objengine.strKey = "[ODBC] " + row["DB_APP"].ToString();
                            objengine.strType = "ODBC";
                            objengine.strString = string.Format("Driver={0}; Uid={1}; Pwd={2}; DBQ={3};",
                                                                  row["DB_DRIVER"].ToString(),
                                                                  row["DB_UID"].ToString(),
                                                                  row["DB_PWD"].ToString(),
                                                                  row["DB_NAME"].ToString()
                                                                  );
    
                        }
                        objTarget.Items.Add(objengine);
                    }
                    catch (Exception ex)
                    {
                        // A failing row shows a warning and stops the loop; entries added before
                        // it stay in the list.
                        System.Windows.Forms.MessageBox.Show(ex.Message,
                            "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }
                }
                // The first entry is selected only when one exists, since setting an index on an
                // empty list would throw.
                if (objTarget.Items.Count > 0)
                {
                    objTarget.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// リストボックス
        /// </summary>
        /// <param name="objTarget"></param>
        /// <param name="strDateTime"></param>
        /// <param name="strSysDate"></param>
        /// <param name="strMachine"></param>
        /// <param name="strElapsedTime"></param>
        /// <param name="strProcess"></param>
        /// <param name="strSQL"></param>
        /// <param name="imgKey"></param>
        /// <param name="output"></param>
        public static void AddList(ListView objTarget,
            string strDateTime, string strSysDate, string strMachine, string strElapsedTime, string strProcess, string strSQL, int imgKey, int output)
        {
            // The item's own text stays empty, so the six values occupy subitems 1 through 6 after
            // the blank first column.
            ListViewItem item = new ListViewItem();
            item.SubItems.Add(strDateTime);
            item.SubItems.Add(strSysDate);
            item.SubItems.Add(strMachine);
            item.SubItems.Add(strElapsedTime);
            item.SubItems.Add(strProcess);
            item.SubItems.Add(strSQL);
            item.ImageIndex = imgKey;

            // The oldest row is removed before the new one is added, so the list never exceeds
            // 1000 rows. At 1000 rows, one row goes and one comes, and the count stays at 1000.
            if (objTarget.Items.Count >= 1000)
            {
                // 1000行表示したら古い行を削除
                objTarget.Items.RemoveAt(0);
            }
            ListViewItem addedItem = objTarget.Items.Add(item);
            // EnsureVisible scrolls to the new row and Update repaints at once, so the row shows
            // even while the caller keeps the UI thread busy.
            objTarget.EnsureVisible(addedItem.Index);
            objTarget.Update();

            // ファイルに書き込み
            if (output == 1)
            {
                // An output value of 1 means display only; any other value also appends the entry
                // to the log file.
                return;
            }
            // The shared lock keeps concurrent calls from writing to the same file at the same
            // time.
            lock (objSyncOutput) {
            try
            {
                    // The "yyy" pattern still prints the full four-digit year, so the file name is
                    // the year, month and day digits plus .LST. That gives one file per day in the
                    // current directory, opened for appending.
                    string pym = System.DateTime.Now.ToString("yyyMMdd");
                    using (StreamWriter sw = new StreamWriter(pym + ".LST", true))
                {
                    try
                    {
                        string pstrTemp = strDateTime + " " + strSysDate + " " + strMachine + " " + strElapsedTime + " " + strProcess;
                        // Rows without a time get a leading diamond mark so they stand out in the
                        // file.
                        if (strDateTime.Length == 0)
                        {
                            pstrTemp = "◆" + pstrTemp;
                        }
                        sw.WriteLine(pstrTemp);
                        // The SQL text goes on a line of its own and is skipped when empty.
                        if (strSQL.Length > 0)
                        {
                            sw.WriteLine(strSQL);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                    }
                    finally
                    {
                        // Closing here and again when the using block disposes the writer causes
                        // no error, because StreamWriter allows a second close.
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
    }
        /// <summary>
        /// Lock object shared by every AddList call.
        /// </summary>
        static readonly System.Object objSyncOutput = new System.Object();
        /// <summary>
        /// SQLテキスト編集
        /// </summary>
        /// <param name="intElapsedTime"></param>
        /// <returns></returns>
        public static string GetSQL(int intElapsedTime)
        {
            string strSQLCommand;

            // Joins v$sqltext with v$session through the SQL address and hash value. It keeps
            // active sessions outside the SYS schema whose current call has run longer than
            // intElapsedTime seconds; for example, 30 gives "last_call_et>30".
            strSQLCommand = "select to_char(sysdate,'yyyy/mm/dd hh24:mi:ss'),terminal,last_call_et,program,";
            strSQLCommand += "sql_text, sid from v$sqltext,v$session Where schemaname<>'SYS' and last_call_et>";
            strSQLCommand += intElapsedTime.ToString() + " and status='ACTIVE' and address=sql_address and HASH_VALUE=SQL_HASH_VALUE";
            // Ordering by sid and piece returns each session's SQL text fragments in sequence, so
            // consecutive rows of one sid can be joined into the full statement.
            strSQLCommand += " order by sid,piece";

            return strSQLCommand;
        }
        /// <summary>
        /// ThreadCount
        /// </summary>
        public static string GetPoolThreadCount()
        {
            string strTemp;
            int WorkerThreadMax;
            int CompletionThreadMax;
            int WorkerThreadsAvail;
            int CompletionThreadsAvail;
            System.DateTime dt = System.DateTime.Now;
            strTemp = dt.ToString("yyyy/MM/dd HH:mm:ss");
            System.Threading.ThreadPool.GetMaxThreads(out WorkerThreadMax, out CompletionThreadMax);
            System.Threading.ThreadPool.GetAvailableThreads(out WorkerThreadsAvail, out CompletionThreadsAvail);
            // Only the worker thread figures appear after the timestamp, as available/maximum, for
            // example " [1020/1023]".
            strTemp += " [" + WorkerThreadsAvail.ToString() + "/" + WorkerThreadMax.ToString() + "]";
            return strTemp;
        }


    }
}
