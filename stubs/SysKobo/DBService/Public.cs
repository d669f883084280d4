// Stand-in for the SysKobo framework: the login session shared by the whole program.
namespace SysKobo.DBService
{
    public partial class Public
    {
        public static string ps_user_id = string.Empty;
        public static string ps_user_name = string.Empty;
        public static string ps_user_pass = string.Empty;
        public static string ps_mainbranch = string.Empty;
        public static string ps_professioncode = string.Empty;
        public static string ps_department = string.Empty;
        public static string ps_wardcode = string.Empty;
        public static string ps_patientno = string.Empty;
    }
}
