/*
 * Wraps the Win32 private-profile calls to read or write several keys of one INI section in a
 * single call, with keys and values given as ';'-joined lists.
 */
using System;
using System.Linq;
using System.Text;
using SysKobo;

namespace UseDBAccess.INI
{
    internal class IniFileHandler
    {
        /*例）
         * 取得 GetIniString("ConnectionString","Driver;Server;Database;Uid;Pwd;Timeout","C:\***\*.ini")
         * 書き込み WriteIniString("ConnectionString","Uid8;Pwd8","admin;admin","C:\***\*.ini")
         */

        public static string GetIniString(string lpAppName, string lpKeyName, string lpFileName)
        {
            string[] keys = lpKeyName.Split(';');

            // Each value is read into a 1024-character buffer, so longer values come back cut
            // short.
            var sb = new StringBuilder(1024);
            string wstr = string.Empty;
            string sepa = string.Empty;
            // Values are joined with ';' in key order, and a missing key leaves an empty slot,
            // e.g. Uid;Pwd with only Uid=admin present gives admin;.
            foreach (var key in keys)
            {
                Win32Api.GetPrivateProfileString(lpAppName, key, string.Empty, sb, (uint)sb.Capacity, lpFileName);
                wstr += sepa;
                wstr += sb.ToString();
                sepa = ";";
            }

            return wstr;
        }

        public static void WriteIniString(string lpAppName, string lpKeyName, string strValue, string lpFileName)
        {
            string[] keys = lpKeyName.Split(';');
            string[] vals = strValue.Split(';');
            // Keys and values pair by position; when the counts differ nothing is written.
            if (keys.Count() != vals.Count())
            {
                return;
            }

            for (var i = 0; i < keys.Count(); i++)
            {
                Win32Api.WritePrivateProfileString(lpAppName, keys[i], vals[i], lpFileName);
            }
        }
    }
}
