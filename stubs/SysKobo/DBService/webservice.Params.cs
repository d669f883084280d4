// Stand-in for the SysKobo framework: one SELECT whose values go as parameters @p0, @p1, ...
using System;
using System.Data;
using System.Data.Common;

namespace SysKobo.DBService
{
    public partial class webservice
    {
        public DataSet fillParam(string sql, params object[] values)
        {
            ClearError();
            var ds = new DataSet();
            try
            {
                DbConnection c = Open();
                using (DbCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        DbParameter p = cmd.CreateParameter();
                        p.ParameterName = "@p" + i;
                        p.Value = values[i] ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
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
