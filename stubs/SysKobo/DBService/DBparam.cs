// Stand-in for the SysKobo framework: the connection parameters of one data source.
namespace SysKobo.DBService
{
    public partial class DBparam
    {
        /// <summary>Database kinds. Different spellings of one kind share one value.</summary>
        public enum DBT
        {
            None = 0,
            Access = 1, access = Access,
            Oracle = 2, oracle = Oracle, ORA = Oracle, Oracle8I = Oracle,
            SqlServer = 3, SQLServer = SqlServer, SQLSERVER = SqlServer, mssql = SqlServer,
            PostgreSQL = 4, postgre = PostgreSQL,
            SQLite = 5, sqlite = SQLite,
            mysql = 6,
            mydb = 7,
            mynac = 8,
            MongoDB = 9,
        }

        public int DBtype;
        public int ConnectType;
        public string Server = string.Empty;
        public string Database = string.Empty;
        public string Uid = string.Empty;
        public string Pwd = string.Empty;
        public string Url = string.Empty;

        public DBparam() { }

        public DBparam(DBT dbType, string server, string database, string uid, string pwd, string url)
        {
            DBtype = (int)dbType;
            Server = server;
            Database = database;
            Uid = uid;
            Pwd = pwd;
            Url = url;
        }
    }
}
