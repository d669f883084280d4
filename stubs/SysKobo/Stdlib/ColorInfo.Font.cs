// Stand-in for the SysKobo framework's visual settings: the font of text controls.
using System.Drawing;

namespace SysKobo.Stdlib
{
    public static partial class ColorInfo
    {
        public static Font fontTextControl = new Font(FontFamily.GenericMonospace, 10F);
    }
}
