// Stand-in for the SysKobo framework's error holder: message boxes and the warning log.
using System;
using System.IO;
using System.Windows.Forms;
using SysKobo.DBService;

namespace SysKobo.Stdlib
{
    public static partial class errinfo
    {
        /// <summary>The last message set; Clear empties it.</summary>
        public static string strMsg = string.Empty;

        public static void Clear(bool bAll = true)
        {
            strMsg = string.Empty;
        }

        public static DialogResult MsgShow(Form owner, string msg)
        {
            strMsg = msg;
            return MessageBox.Show(owner, msg, Tool.AppName);
        }

        public static DialogResult MsgShow(Form owner, webservice ws)
        {
            return MsgShow(owner, ws.ws_errorMsg);
        }

        public static DialogResult MsgShow(Form owner, Exception ex)
        {
            return MsgShow(owner, ex.Message);
        }

        /// <summary>The warning log, [AppName].log in the personal folder.</summary>
        public static string LogFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Tool.AppName + ".log"); }
        }

        public static void WarningLog(object sender, string text, string method)
        {
            string from = sender == null ? string.Empty : sender.GetType().Name;
            try
            {
                File.AppendAllText(LogFile, string.Format("{0:yyyy/MM/dd HH:mm:ss}\t{1}\t{2}\t{3}{4}", DateTime.Now, from, method, text, Environment.NewLine));
            }
            catch (IOException) { }
        }

        public static void WarningLog(object sender, Exception ex, string method)
        {
            WarningLog(sender, ex.ToString(), method);
        }

        public static void SendSyslog(object sender, string tag, string msg)
        {
            WarningLog(sender, msg, "Syslog" + tag);
        }
    }
}
