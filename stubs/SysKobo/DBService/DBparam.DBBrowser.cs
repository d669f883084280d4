// Stand-in for the SysKobo framework: DBparam's short constructors, the driver and the copy.
namespace SysKobo.DBService
{
    public partial class DBparam
    {
        public string Driver = string.Empty;

        public DBparam(int dbType, string database)
        {
            DBtype = dbType;
            Database = database;
        }

        public DBparam(int dbType, int connectType, string database) : this(dbType, database)
        {
            ConnectType = connectType;
        }

        /// <summary>Copies every value of src into this.</summary>
        public void SetDBparam(DBparam src)
        {
            DBtype = src.DBtype;
            ConnectType = src.ConnectType;
            Server = src.Server;
            Database = src.Database;
            Uid = src.Uid;
            Pwd = src.Pwd;
            Url = src.Url;
            Driver = src.Driver;
        }
    }
}
