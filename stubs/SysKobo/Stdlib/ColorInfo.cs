// Stand-in for the SysKobo framework's visual settings, read from section [Color] of an INI file.
using System.Drawing;
using System.Windows.Forms;

namespace SysKobo.Stdlib
{
    public static partial class ColorInfo
    {
        public static bool SetFormColor(Form f, IniFileHandler ini, bool bAll)
        {
            string back = ini == null ? string.Empty : ini.GetIniString("Color", "BackColor", string.Empty);
            if (back.Length == 0) return false;
            f.BackColor = ColorTranslator.FromHtml(back);
            return true;
        }
    }
}
