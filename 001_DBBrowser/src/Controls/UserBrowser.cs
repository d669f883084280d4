using System;
using System.Text;
using System.Windows.Forms;
using SysKobo.Forms;

namespace DBBrowser.Controls
{
    /// <summary>
    /// A web view over the WebBrowser control, for the launcher's portal panel and its browser
    /// tabs (bTab).
    /// </summary>
    public class UserBrowser : UserControl
    {
        protected formBase owner;
        protected TabControl tabCon;
        protected bool bTab;
        public WebBrowser webBrowser1;

        public UserBrowser()
        {
            webBrowser1 = new WebBrowser { Dock = DockStyle.Fill, Name = "webBrowser1" };
            Controls.Add(webBrowser1);
        }

        public void SetOwner(formBase owner, TabControl tabCon, bool bTab)
        {
            this.owner = owner;
            this.tabCon = tabCon;
            this.bTab = bTab;
        }

        public void ScriptErrorsSuppressed(bool b)
        {
            webBrowser1.ScriptErrorsSuppressed = b;
        }

        public virtual void Navigate(string url, bool bClear)
        {
            webBrowser1.Navigate(url);
        }

        /// <summary>Posts strParam (form data) to the URL.</summary>
        public virtual void Navigate(string url, string strParam, bool bClear)
        {
            webBrowser1.Navigate(url, string.Empty, Encoding.UTF8.GetBytes(strParam), "Content-Type: application/x-www-form-urlencoded");
        }
    }
}
