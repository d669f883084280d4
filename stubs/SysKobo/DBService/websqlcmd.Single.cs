// Stand-in for the SysKobo framework: websqlcmd's scalar query and CRLF-joined statements.
using System;
using System.Data.Common;
using System.IO;

namespace SysKobo.DBService
{
    public partial class websqlcmd
    {
        /// <summary>The first column of the first row, or null (also on error).</summary>
        public object ExecuteScalar(string sql)
        {
            ClearError();
            try
            {
                using (DbCommand cmd = Open().CreateCommand())
                {
                    cmd.CommandText = Translate(sql);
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
            return ExecuteNonQuery(new string[] { string.Join("\r\n", lines) });
        }

        /// <summary>As above; the bytes are bound to the placeholder :blobdata.</summary>
        public int CRLFExecuteNonQuery(string[] lines, byte[] blob)
        {
            return ExecuteNonQuery(new string[] { string.Join("\r\n", lines) }, new MemoryStream[] { new MemoryStream(blob) });
        }
    }
}
