// Stand-in for the SysKobo framework's error holder: the held error, the service warning and the SQL log.
using System;
using System.Windows.Forms;
using SysKobo.DBService;

namespace SysKobo.Stdlib
{
    public static partial class errinfo
    {
        public static bool IsErr()
        {
            return strMsg.Length > 0;
        }

        /// <summary>Holds an error without showing it.</summary>
        public static void MsgSet(string msg)
        {
            strMsg = msg ?? string.Empty;
        }

        public static void MsgSet(Exception ex)
        {
            MsgSet(ex.Message);
        }

        /// <summary>Shows the held error, if any.</summary>
        public static DialogResult MsgShow(Form owner)
        {
            return IsErr() ? MessageBox.Show(owner, strMsg, Tool.AppName) : DialogResult.None;
        }

        public static void WarningLog(object sender, webservice ws, string method)
        {
            WarningLog(sender, ws.ws_errorMsg + "\t" + ws.ws_errorSql, method);
        }

        /// <summary>Logs an executed statement.</summary>
        public static void SendSyslogFormat(object sender, string sql)
        {
            SendSyslog(sender, "SQL", sql);
        }
    }
}
