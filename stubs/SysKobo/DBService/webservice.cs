// Stand-in for the SysKobo framework: the base of the database service. The SQL runs here
// through ADO.NET, with the provider that the connection's DBtype names.
using System;
using System.Data;
using System.Data.Common;
using System.IO;

namespace SysKobo.DBService
{
    public partial class webservice : IDisposable
    {
        public bool ws_errorFlg;
        public string ws_errorMsg = string.Empty;
        public string ws_errorSql = string.Empty;

        protected object sender;
        protected DBparam dbParam;
        protected DBparam dbLogParam;
        DbConnection connection;

        public webservice(object sender, DBparam main, DBparam errLog)
        {
            this.sender = sender;
            dbParam = main ?? new DBparam();
            dbLogParam = errLog;
        }

        /// <summary>The URL of the data service; an empty setting keeps the direct connection.</summary>
        public static string SetDefaultUrlFile(string url, int kind)
        {
            return url ?? string.Empty;
        }

        public DBparam.DBT DBType
        {
            get { return (DBparam.DBT)dbParam.DBtype; }
        }

        protected bool IsMy
        {
            get { return DBType == DBparam.DBT.mysql || DBType == DBparam.DBT.mydb || DBType == DBparam.DBT.mynac; }
        }

        public void SetSender(object sender)
        {
            this.sender = sender;
        }

        /// <summary>The provider for this DBtype, or null with ws_errorMsg set when none runs here.</summary>
        protected virtual DbProviderFactory Factory()
        {
            switch (DBType)
            {
                case DBparam.DBT.SQLite:
                    return Mono.Data.Sqlite.SqliteFactory.Instance;
                case DBparam.DBT.PostgreSQL:
                case DBparam.DBT.Oracle:
                    return Npgsql.NpgsqlFactory.Instance;
                case DBparam.DBT.mysql:
                case DBparam.DBT.mydb:
                case DBparam.DBT.mynac:
                    return MySqlConnector.MySqlConnectorFactory.Instance;
                default:
                    return null;
            }
        }

        protected virtual string ConnectionString()
        {
            switch (DBType)
            {
                case DBparam.DBT.SQLite:
                    return "Data Source=" + dbParam.Database;
                case DBparam.DBT.PostgreSQL:
                case DBparam.DBT.Oracle:
                    return ServerConnectionString("Host={0};Port={1};Database={2};Username={3};Password={4}", 5432);
                case DBparam.DBT.mysql:
                case DBparam.DBT.mydb:
                case DBparam.DBT.mynac:
                    return ServerConnectionString("Server={0};Port={1};Database={2};User ID={3};Password={4}", 3306);
                default:
                    return string.Empty;
            }
        }

        protected DbConnection Open()
        {
            if (connection != null)
                return connection;
            DbProviderFactory f = Factory();
            if (f == null)
                throw new NotSupportedException(DBType + " のサーバはここでは使用できません");
            DbConnection c = f.CreateConnection();
            c.ConnectionString = ConnectionString();
            c.Open();
            connection = c;
            return c;
        }

        protected void ClearError()
        {
            ws_errorFlg = false;
            ws_errorMsg = string.Empty;
            ws_errorSql = string.Empty;
        }

        protected void SetError(Exception ex, string sql)
        {
            ws_errorFlg = true;
            ws_errorMsg = ex.Message;
            ws_errorSql = sql;
        }

        /// <summary>Runs each SELECT into one table of the result, in order.</summary>
        public DataSet fill(string[] sqls)
        {
            ClearError();
            var ds = new DataSet();
            string current = string.Empty;
            try
            {
                DbConnection c = Open();
                DbProviderFactory f = Factory();
                foreach (string sql in sqls)
                {
                    current = sql;
                    using (DbCommand cmd = c.CreateCommand())
                    {
                        cmd.CommandText = Translate(sql);
                        DbDataAdapter da = f.CreateDataAdapter();
                        da.SelectCommand = cmd;
                        var dt = new DataTable("Table" + (ds.Tables.Count == 0 ? string.Empty : ds.Tables.Count.ToString()));
                        da.Fill(dt);
                        ds.Tables.Add(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(ex, current);
            }
            return ds;
        }

        /// <summary>Runs the statements in one transaction; returns the rows affected, or -1 on error.</summary>
        public int ExecuteNonQuery(string[] sqls)
        {
            return ExecuteNonQuery(sqls, null);
        }

        /// <summary>Runs the statements in one transaction; parameter :blobdata of statement i takes blobs[i].</summary>
        public int ExecuteNonQuery(string[] sqls, MemoryStream[] blobs)
        {
            ClearError();
            string current = string.Empty;
            int n = 0;
            DbTransaction tr = null;
            try
            {
                DbConnection c = Open();
                tr = c.BeginTransaction();
                for (int i = 0; i < sqls.Length; i++)
                {
                    current = sqls[i];
                    if (string.IsNullOrEmpty(current)) continue;
                    using (DbCommand cmd = c.CreateCommand())
                    {
                        cmd.Transaction = tr;
                        string mark = IsMy ? "?blobdata" : (DBType == DBparam.DBT.SQLite ? ":blobdata" : "@blobdata");
                        cmd.CommandText = Translate(current.Replace(":blobdata", mark));
                        if (current.Contains(":blobdata"))
                        {
                            DbParameter p = cmd.CreateParameter();
                            p.ParameterName = mark.Substring(1);
                            p.Value = (blobs != null && i < blobs.Length && blobs[i] != null) ? (object)blobs[i].ToArray() : DBNull.Value;
                            cmd.Parameters.Add(p);
                        }
                        n += cmd.ExecuteNonQuery();
                    }
                }
                tr.Commit();
                return n;
            }
            catch (Exception ex)
            {
                if (tr != null) tr.Rollback();
                SetError(ex, current);
                return -1;
            }
        }

        public void Dispose()
        {
            if (connection != null)
                connection.Dispose();
            connection = null;
        }
    }
}
