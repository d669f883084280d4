using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Threading;

namespace UseDBAccess
{
    /// <summary>
    /// Helpers shared by the launcher and the grid menus for programs they start.
    /// </summary>
    public static class UsePublic
    {
        /// <summary>
        /// Looks nLoop times, nWait ms apart, for a process whose main window title contains
        /// strWTitle. Returns its id, or -1.
        /// </summary>
        public static int GetProcessId(object sender, string strWTitle, int nWait, int nLoop, string strProcessName = null)
        {
            for (int i = 0; i < System.Math.Max(nLoop, 1); i++)
            {
                foreach (Process p in Process.GetProcesses())
                {
                    if (!string.IsNullOrEmpty(p.MainWindowTitle) && p.MainWindowTitle.Contains(strWTitle))
                    {
                        return p.Id;
                    }
                }
                Thread.Sleep(nWait);
            }
            return -1;
        }

        /// <summary>
        /// True when the host answers a ping; an unknown host does not.
        /// </summary>
        public static bool pingSender(string host)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(host, 1000).Status == IPStatus.Success;
                }
            }
            catch (PingException)
            {
                return false;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }
    }
}
