// Stand-in for the SysKobo framework's extra grid menu items; its swap item hands the grid to UseDBAccess.MainTabApp.Swap_Rows_and_Columns.
using System;
using System.Reflection;
using System.Windows.Forms;
using SysKobo.Controls.DataGridMenu;
using SysKobo.Stdlib;

namespace SysKobo.Controls
{
    public partial class MenuItemEx
    {
        public MenuParam mp;
        public string[] strParams;

        public MenuItemEx(MenuParam mp, params object[] args)
        {
            this.mp = mp;
            strParams = Array.ConvertAll(args, a => a == null ? string.Empty : a.ToString());
        }

        /// <summary>Adds 「行と列の入れ替え」 to the grid's context menu.</summary>
        public void SetSwapRowsAndColumns(DataGridView dgv)
        {
            if (dgv.ContextMenuStrip == null)
                dgv.ContextMenuStrip = new ContextMenuStrip();
            var item = new ToolStripMenuItem("行と列の入れ替え") { Name = "SwapRowsAndColumns" };
            item.Click += (s, e) => SwapRowsAndColumns(dgv);
            dgv.ContextMenuStrip.Items.Add(item);
        }

        /// <summary>Shows the selected rows with rows and columns swapped (entry point UseDBAccess.MainTabApp.Swap_Rows_and_Columns).</summary>
        public void SwapRowsAndColumns(DataGridView dgv)
        {
            mp.dgv = dgv;
            Type t = Tool.LoadClass(mp.fOwner, "UseDBAccess.dll", "UseDBAccess.MainTabApp");
            if (t == null) return;
            try
            {
                t.GetMethod("Swap_Rows_and_Columns").Invoke(Activator.CreateInstance(t), new object[] { mp });
            }
            catch (TargetInvocationException ex)
            {
                errinfo.MsgShow(mp.fOwner, ex.InnerException ?? ex);
            }
        }
    }
}
