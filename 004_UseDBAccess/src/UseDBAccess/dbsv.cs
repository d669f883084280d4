/*
 * Builds a websqlcmd object from INI settings, taking the main database parameters from a numbered
 * DataSource section and a second set from the ERRORLOG section; the string constants give callers
 * fixed names.
 */
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace UseDBAccess
{
    public class dbsv : dbsvex
    {
        public const string SQLite_DB = "SQLite_DB";
        public const string useAppDB = "useAppDB";
        public const string orcl_login = "orcl_login";
        public const string orcl_okitlhr = "orcl_okitlhr";
        public const string orcl_dblink = "orcl_dblink";
        public const string orcl_FeliCa = "orcl_FeliCa";
        public const string NoCustom = "NoCustom";


        /// <summary>
        /// For dbno 1 the main section is DataSource1; missing keys fall back to DBtype 2,
        /// ConnectType 0 and empty strings. Database paths pass through Tool.PathReplace, and each
        /// url through SetDefaultUrlFile with 1 for the main set and 0 for ERRORLOG.
        /// </summary>
        public static websqlcmd GetIniDataSet(object sender, IniFileHandler iniFile, int dbno)
        {
            errinfo.Clear();
			string secName = "DataSource" + dbno.ToString();
			string secName2 = "ERRORLOG";
			DBparam dbparm=new DBparam();
			dbparm.DBtype = iniFile.GetIniInt(secName, "DBtype", 2);
			dbparm.ConnectType = iniFile.GetIniInt(secName, "ConnectType", 0);
			dbparm.Server=iniFile.GetIniString(secName, "Host", string.Empty);
			dbparm.Database = iniFile.GetIniString(secName, "Database", string.Empty);
			dbparm.Database = Tool.PathReplace(dbparm.Database);
			dbparm.Uid = iniFile.GetIniString(secName, "Uid", string.Empty);
			dbparm.Pwd = iniFile.GetIniString(secName, "Pwd", string.Empty);

			DBparam dbparm2=new DBparam();
			dbparm2.DBtype= iniFile.GetIniInt(secName2, "DBtype", 2);
			dbparm2.ConnectType= iniFile.GetIniInt(secName2, "ConnectType", 0);
			dbparm2.Server= iniFile.GetIniString(secName2, "Host", string.Empty);
			dbparm2.Database = iniFile.GetIniString(secName2, "Database", string.Empty);
			dbparm2.Database = Tool.PathReplace(dbparm2.Database);
			dbparm2.Uid = iniFile.GetIniString(secName2, "Uid", string.Empty);
			dbparm2.Pwd = iniFile.GetIniString(secName2, "Pwd", string.Empty);

			dbparm.Url = websqlcmd.SetDefaultUrlFile(iniFile.GetIniString(secName, "url", string.Empty), 1);
			dbparm2.Url= websqlcmd.SetDefaultUrlFile(iniFile.GetIniString(secName2, "url", string.Empty), 0);

			// The sender and both parameter sets go to the new websqlcmd, which is returned as
			// built.
			websqlcmd ws = new websqlcmd(sender, dbparm, dbparm2);

            return ws;

        }

    }
}
