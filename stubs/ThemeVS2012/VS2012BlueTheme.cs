// Stand-in for DockPanelSuite's VS2012BlueTheme (package ThemeVS2012, not served here): a theme that takes
// the factories, palette and services of the library's own internal DefaultTheme, with a tab strip of its own.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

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
            Extender.DockPaneStripFactory = new DockPaneStripFactory();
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

        /// <summary>The library's own pane strip has no height and draws nothing, so of the contents that
        /// share a pane only the active one could be seen. This one draws a tab for each; a click on a tab
        /// brings its content to the front.</summary>
        class DockPaneStripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
            {
                return new TabStrip(pane);
            }
        }

        class TabStrip : DockPaneStripBase
        {
            public TabStrip(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            }

            protected override int MeasureHeight() => Font.Height + 8;

            protected override void OnRefreshChanges() => Invalidate();

            protected override void EnsureTabVisible(IDockContent content) { }

            public override GraphicsPath GetOutline(int index) => new GraphicsPath();

            int TabWidth(Tab tab) => Math.Min(TextRenderer.MeasureText(tab.Content.DockHandler.TabText, Font).Width + 12, Width / Tabs.Count);

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                for (int i = 0; i < Tabs.IndexOf(tab); i++)
                    x += TabWidth(Tabs[i]);
                return new Rectangle(x, 0, TabWidth(tab), Height);
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point))
                        return i;
                return -1;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                foreach (Tab tab in Tabs)
                {
                    Rectangle r = GetTabBounds(tab);
                    r.Width--;
                    r.Height--;
                    if (tab.Content == DockPane.ActiveContent)
                        e.Graphics.FillRectangle(SystemBrushes.Window, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, r, SystemColors.ControlText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }
    }
}
