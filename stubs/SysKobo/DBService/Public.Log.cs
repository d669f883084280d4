// Stand-in for the SysKobo framework: the connection of the error-log database (INI section [errorlog]).
namespace SysKobo.DBService
{
    public partial class Public
    {
        public static DBparam c_dbLogpm = dbsvex.SetDBParam(null, "errorlog");
    }
}
