namespace DBBrowser.Controls
{
    /// <summary>
    /// The WebView2 view. The WebView2 runtime does not exist on this platform: IsWebView2 says
    /// so, callers then take UserBrowser, and this view navigates through the WebBrowser control.
    /// </summary>
    public class UserWebView2 : UserBrowser
    {
        /// <summary>Above zero when the WebView2 runtime is installed.</summary>
        public static int IsWebView2()
        {
            return 0;
        }
    }
}
