// Stand-in for the SysKobo framework: the service calls of the grid views (SQL with parameters @p0, @p1, ..., error state, trace log).
using System;
using System.Data;
using System.Data.Common;

namespace SysKobo.DBService
{
    public partial class webservice
    {
        public bool IsServiceError()
        {
            return ws_errorFlg;
        }

        /// <summary>Writes a trace line into the warning log.</summary>
        public void OutTraceLog(string method, string msg)
        {
            Stdlib.errinfo.WarningLog(sender, msg, method);
        }

        static void AddParams(DbCommand cmd, object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = values[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
        }

        /// <summary>Runs one statement; returns the rows affected, or -1 on error.</summary>
        public int ExecuteNonQueryParam(string sql, params object[] values)
        {
            ClearError();
            try
            {
                using (DbCommand cmd = Open().CreateCommand())
                {
                    cmd.CommandText = Translate(sql);
                    AddParams(cmd, values);
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                SetError(ex, sql);
                return -1;
            }
        }

        /// <summary>Runs one SELECT into Tables[0] of the result.</summary>
        public DataSet fillParam(string sql, params object[] values)
        {
            ClearError();
            var ds = new DataSet();
            try
            {
                DbConnection c = Open();
                using (DbCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = Translate(sql);
                    AddParams(cmd, values);
                    DbDataAdapter da = Factory().CreateDataAdapter();
                    da.SelectCommand = cmd;
                    var dt = new DataTable("Table");
                    da.Fill(dt);
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception ex)
            {
                SetError(ex, sql);
            }
            return ds;
        }
    }
}
