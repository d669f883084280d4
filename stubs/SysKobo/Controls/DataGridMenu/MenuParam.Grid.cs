// Stand-in for the SysKobo framework: the parameters of a grid's menus (owner, tab control, grid, status label, menu level).
using System.Windows.Forms;
using SysKobo.Forms;

namespace SysKobo.Controls.DataGridMenu
{
    public partial class MenuParam
    {
        public MenuParam(formBase fOwner, TabControl tabCon, DataGridView dgv, ToolStripStatusLabel toolLabe, int menuLevel, bool bForced)
            : this(fOwner, tabCon, dgv, string.Empty, string.Empty, string.Empty, toolLabe, menuLevel, bForced)
        {
        }
    }
}
