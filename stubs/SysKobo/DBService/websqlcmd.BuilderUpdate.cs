// Stand-in for the SysKobo framework: saving a grid's edited rows through a command builder.
using System;
using System.Data;
using System.Data.Common;

namespace SysKobo.DBService
{
    public partial class websqlcmd
    {
        /// <summary>
        /// Writes the added, changed and deleted rows of each table back to the table that the
        /// SELECT reads; returns the rows written, or -1 with ws_errorFlg set.
        /// </summary>
        public int BuilderUpdate(DataSet ds, string sql)
        {
            ClearError();
            try
            {
                DbConnection c = Open();
                DbProviderFactory f = Factory();
                using (DbCommand cmd = c.CreateCommand())
                using (DbDataAdapter da = f.CreateDataAdapter())
                using (DbCommandBuilder cb = f.CreateCommandBuilder())
                {
                    cmd.CommandText = sql;
                    da.SelectCommand = cmd;
                    cb.DataAdapter = da;
                    int n = 0;
                    foreach (DataTable t in ds.Tables)
                        n += da.Update(t);
                    return n;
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
