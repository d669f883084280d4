// Stand-in for the SysKobo framework: the kind of a data source.
namespace SysKobo.DBService
{
    public partial class dbsvex
    {
        public static bool IsSQLite(DBparam p)
        {
            return p != null && p.DBtype == (int)DBparam.DBT.SQLite;
        }
    }
}
