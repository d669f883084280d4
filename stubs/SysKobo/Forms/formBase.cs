// Stand-in for the SysKobo framework's base form: the INI file, the owner and its tab control.
using System;
using System.Drawing;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Stdlib;

namespace SysKobo.Forms
{
    public partial class formBase : Form
    {
        /// <summary>The INI section of this form.</summary>
        public string strAppName = string.Empty;

        public IniFileHandler iniFile = new IniFileHandler();

        /// <summary>The program's main window that this form works for.</summary>
        public formBase thisOwnerForms;

        /// <summary>The main window's tab control, where new tabs go.</summary>
        public TabControl tabCon;

        /// <summary>Opens the INI file and, when bColor is set, applies its colours.</summary>
        public virtual void form_Init(string iniFileName, bool bColor = true)
        {
            iniFile = new IniFileHandler(iniFileName);
            if (strAppName.Length == 0)
                strAppName = Name.Length > 0 ? Name : GetType().Name;
            if (bColor)
                ColorInfo.SetFormColor(this, iniFile, false);
        }

        public virtual void SetOwner(formBase owner, TabControl tabCon)
        {
            thisOwnerForms = owner;
            this.tabCon = tabCon;
        }

        /// <summary>The program's image list (32 plain images) at the given size.</summary>
        public ImageList ImageListToSize(int size)
        {
            var list = new ImageList { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
            for (int i = 0; i < 32; i++)
            {
                var bmp = new Bitmap(size, size);
                using (Graphics g = Graphics.FromImage(bmp))
                using (var brush = new SolidBrush(Color.FromArgb(255, (i * 70) % 256, (i * 130) % 256, (i * 200) % 256)))
                    g.FillRectangle(brush, 2, 2, size - 4, size - 4);
                list.Images.Add(bmp);
            }
            return list;
        }

        /// <summary>The extra WHERE condition of this workstation's menus; none is set here.</summary>
        public string GetSQL_Where(websqlcmd ws)
        {
            return string.Empty;
        }
    }
}
