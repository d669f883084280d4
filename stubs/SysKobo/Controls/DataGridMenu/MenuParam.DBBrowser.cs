// Stand-in for the SysKobo framework: the data and connection a menu call hands on.
using System.Data;
using SysKobo.DBService;

namespace SysKobo.Controls.DataGridMenu
{
    public partial class MenuParam
    {
        /// <summary>The data the entry point read (tables chosen by nDBNo).</summary>
        public DataSet dSet;

        /// <summary>The connection of the calling form.</summary>
        public DBparam dbpara = new DBparam();
    }
}
