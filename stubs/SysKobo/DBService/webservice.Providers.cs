// Stand-in for the SysKobo framework: the server providers of the database service (PostgreSQL,
// MySQL/MariaDB, and the Oracle family, which runs on the local PostgreSQL with stubs/postgres/oracle_compat.sql).
using System;
using System.Data;
using System.Text.RegularExpressions;

namespace SysKobo.DBService
{
    public partial class webservice
    {
        /// <summary>The appSettings key naming the OLE DB provider of local files.</summary>
        public const string OleDBProvider = "OleDBProvider";

        public DataSet fill1(string sql)
        {
            return fill(new string[] { sql });
        }

        /// <summary>Host (empty: this machine), port, database, user and password of a server connection.</summary>
        protected string ServerConnectionString(string format, int defPort)
        {
            string host = dbParam.Server.Length == 0 ? "localhost" : dbParam.Server;
            int port = defPort;
            int i = host.LastIndexOf(':');
            if (i > 0 && int.TryParse(host.Substring(i + 1), out port))
                host = host.Substring(0, i);
            else
                port = defPort;
            return string.Format(format, host, port, dbParam.Database, dbParam.Uid, dbParam.Pwd);
        }

        /// <summary>Oracle statements that PostgreSQL spells otherwise: sysdate and DROP ... CASCADE CONSTRAINTS PURGE.</summary>
        protected string Translate(string sql)
        {
            if (DBType != DBparam.DBT.Oracle || sql == null)
                return sql;
            sql = Regex.Replace(sql, @"\bsysdate\b", "localtimestamp(0)", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bCASCADE\s+CONSTRAINTS(\s+PURGE)?\b", "CASCADE", RegexOptions.IgnoreCase);
        }

        /// <summary>Opens the connection; a failure is reported through ws_errorFlg and ws_errorMsg.</summary>
        public bool Connect()
        {
            ClearError();
            try
            {
                if (dbParam.Database.Length == 0 && dbParam.Server.Length == 0)
                    throw new ArgumentException("接続先のデータベースが指定されていません。");
                Open();
                return true;
            }
            catch (Exception ex)
            {
                SetError(ex, string.Empty);
                Dispose();
                return false;
            }
        }
    }
}
