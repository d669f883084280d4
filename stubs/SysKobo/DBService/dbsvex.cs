// Stand-in for the SysKobo framework: named data sources, read from the program's INI file.
using SysKobo.Stdlib;

namespace SysKobo.DBService
{
    public partial class dbsvex
    {
        /// <summary>The suffix of the program's own table names (setting DBKbn).</summary>
        public static string GetDBKbn()
        {
            return Tool.GetAppSettings("DBKbn", string.Empty, false);
        }

        /// <summary>Reads section [dbKey] of the program's INI file. A missing section gives DBtype 0.</summary>
        public static DBparam SetDBParam(object sender, string dbKey)
        {
            var ini = new IniFileHandler();
            var p = new DBparam();
            p.DBtype = ini.GetIniInt(dbKey, "DBtype", 0);
            p.ConnectType = ini.GetIniInt(dbKey, "ConnectType", 0);
            p.Server = ini.GetIniString(dbKey, "Host", string.Empty);
            p.Database = Tool.PathReplace(ini.GetIniString(dbKey, "Database", string.Empty));
            p.Uid = ini.GetIniString(dbKey, "Uid", string.Empty);
            p.Pwd = ini.GetIniString(dbKey, "Pwd", string.Empty);
            p.Url = webservice.SetDefaultUrlFile(ini.GetIniString(dbKey, "url", string.Empty), 1);
            return p;
        }

        public static websqlcmd SetDataServer(object sender, string dbKey, string errKey)
        {
            return new websqlcmd(sender, SetDBParam(sender, dbKey), SetDBParam(sender, string.IsNullOrEmpty(errKey) ? "errorlog" : errKey));
        }

        public static bool IsServiceError(webservice ws)
        {
            return ws == null || ws.ws_errorFlg;
        }
    }
}
