// Stand-in for the SysKobo framework: the SQL command service.
namespace SysKobo.DBService
{
    public partial class websqlcmd : webservice
    {
        public websqlcmd(object sender, DBparam main, DBparam errLog) : base(sender, main, errLog) { Connect(); }
    }
}
