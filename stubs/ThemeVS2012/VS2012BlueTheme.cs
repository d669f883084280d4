// Stand-in for DockPanelSuite's VS2012BlueTheme (package ThemeVS2012, not served here): a theme that takes
// the factories, palette and services of the library's own internal DefaultTheme.
using System;
using System.Reflection;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2012BlueTheme : ThemeBase
    {
        public VS2012BlueTheme()
        {
            Type t = typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme", true);
            var theme = (ThemeBase)Activator.CreateInstance(t, true);
            foreach (PropertyInfo p in typeof(DockPanelExtender).GetProperties())
                if (p.CanRead && p.CanWrite)
                    p.SetValue(Extender, p.GetValue(theme.Extender, null), null);
            Extender.AutoHideStripFactory = new AutoHideStripFactory(theme.Extender.AutoHideStripFactory);
            ColorPalette = theme.ColorPalette;
            ImageService = theme.ImageService;
            PaintingService = theme.PaintingService;
            Skin = theme.Skin;
            ShowAutoHideContentOnHover = theme.ShowAutoHideContentOnHover;
            ToolStripRenderer = (System.Windows.Forms.ToolStripRenderer)typeof(ThemeBase)
                .GetProperty("ToolStripRenderer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(theme, null);
        }

        /// <summary>The library's auto-hide strip, kept behind the docked windows: it spans the whole panel and
        /// mono gives child windows no Region, so in front it would hide them.</summary>
        class AutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            readonly DockPanelExtender.IAutoHideStripFactory inner;

            public AutoHideStripFactory(DockPanelExtender.IAutoHideStripFactory inner)
            {
                this.inner = inner;
            }

            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                AutoHideStripBase strip = inner.CreateAutoHideStrip(panel);
                panel.Layout += (s, e) =>
                {
                    if (strip.Parent == panel && panel.Controls.GetChildIndex(strip) != panel.Controls.Count - 1)
                        strip.SendToBack();
                };
                return strip;
            }
        }
    }
}
