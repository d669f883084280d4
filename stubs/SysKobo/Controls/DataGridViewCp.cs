// Stand-in for the SysKobo framework's grid control: a double-buffered DataGridView.
using System.Windows.Forms;

namespace SysKobo.Controls
{
    public partial class DataGridViewCp : DataGridView
    {
        public DataGridViewCp()
        {
            DoubleBuffered = true;
        }
    }
}
