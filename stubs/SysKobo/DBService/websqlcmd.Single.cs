// Stand-in for the SysKobo framework: the single-statement calls of the SQL command service.
using System;
using System.Data;
using System.Data.Common;

namespace SysKobo.DBService
{
    public partial class websqlcmd
    {
        /// <summary>Runs one SELECT into Tables[0] of the result.</summary>
        public DataSet fill1(string sql)
        {
            return fill(new string[] { sql });
        }

        /// <summary>Runs one statement; returns the rows affected, or -1 on error.</summary>
        public int ExecuteNonQuery1(string sql)
        {
            return ExecuteNonQuery(new string[] { sql });
        }

        /// <summary>The first column of the first row, or null (also on error).</summary>
        public object ExecuteScalar(string sql)
        {
            ClearError();
            try
            {
                using (DbCommand cmd = Open().CreateCommand())
                {
                    cmd.CommandText = sql;
                    return cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                SetError(ex, sql);
                return null;
            }
        }

        /// <summary>Joins the lines with CRLF into one statement and runs it.</summary>
        public int CRLFExecuteNonQuery(string[] lines)
        {
            return CRLFExecuteNonQuery(lines, null);
        }

        /// <summary>As above; the bytes are bound to the placeholder :blobdata.</summary>
        public int CRLFExecuteNonQuery(string[] lines, byte[] blob)
        {
            ClearError();
            string sql = string.Join("\r\n", lines);
            try
            {
                using (DbCommand cmd = Open().CreateCommand())
                {
                    cmd.CommandText = sql;
                    if (blob != null)
                    {
                        DbParameter p = cmd.CreateParameter();
                        p.ParameterName = "blobdata";
                        p.DbType = DbType.Binary;
                        p.Value = blob;
                        cmd.Parameters.Add(p);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                SetError(ex, sql);
                return -1;
            }
        }
    }
}
