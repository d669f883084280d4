// Stand-in for the SysKobo framework's static helpers.
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Forms;

namespace SysKobo.Stdlib
{
    public static partial class Tool
    {
        /// <summary>The program's name: message captions and the name of its INI file.</summary>
        public static string AppName = (Assembly.GetEntryAssembly() ?? typeof(Tool).Assembly).GetName().Name;

        public static string GetAppPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, '/');
        }

        public static string GetIniFile()
        {
            return Path.Combine(GetAppPath(), AppName + ".ini");
        }

        /// <summary>Reads appSettings of the program's config file; the INI's [AppSettings] section may override it.</summary>
        public static string GetAppSettings(string key, string defValue, bool bWrite)
        {
            string value = new IniFileHandler().GetIniString("AppSettings", key, string.Empty);
            if (value.Length == 0)
                value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defValue : value;
        }

        /// <summary>True when a client certificate is in the current user's personal store.</summary>
        public static bool IsCert(string subject, string issuer, string thumbprint)
        {
            var store = new System.Security.Cryptography.X509Certificates.X509Store(
                System.Security.Cryptography.X509Certificates.StoreName.My,
                System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            try
            {
                store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadOnly);
                foreach (var cert in store.Certificates)
                {
                    if ((subject.Length == 0 || cert.Subject.Contains(subject)) &&
                        (issuer.Length == 0 || cert.Issuer.Contains(issuer)) &&
                        (thumbprint.Length == 0 || string.Equals(cert.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase)))
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                store.Close();
            }
        }

        public static bool IsNoEmpty(object o)
        {
            return o != null && o != DBNull.Value && o.ToString().Trim().Length > 0;
        }

        public static bool IsUrl(string s)
        {
            return !string.IsNullOrEmpty(s) && (s.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || s.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
        }

        public static bool KeyIsShiftCtrl(bool bBoth)
        {
            Keys k = Control.ModifierKeys;
            return bBoth ? (k & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control) : (k & (Keys.Shift | Keys.Control)) != 0;
        }

        /// <summary>Loads a class from a DLL, first from the program's folder.</summary>
        public static Type LoadClass(formBase owner, string dllFile, string className)
        {
            try
            {
                string path = Path.Combine(GetAppPath(), Path.GetFileName(dllFile));
                if (!File.Exists(path)) path = PathReplace(dllFile);
                return Assembly.LoadFrom(path).GetType(className, true);
            }
            catch (Exception ex)
            {
                errinfo.WarningLog(owner, ex, "LoadClass");
                return null;
            }
        }

        /// <summary>Expands %VAR% environment variables and @@APP@@ (the program's folder).</summary>
        public static string PathReplace(string s)
        {
            if (s == null) return string.Empty;
            return Environment.ExpandEnvironmentVariables(s.Replace("@@APP@@", GetAppPath()));
        }

        /// <summary>Replaces the login placeholders @@ID@@ and @@PASS@@.</summary>
        public static string UserReplace(string s)
        {
            if (s == null) return string.Empty;
            return s.Replace("@@ID@@", Public.ps_user_id).Replace("@@PASS@@", Public.ps_user_pass);
        }

        public static int atoi(string s)
        {
            if (s == null) return 0;
            s = s.Trim();
            int end = 0;
            if (end < s.Length && (s[end] == '-' || s[end] == '+')) end++;
            while (end < s.Length && char.IsDigit(s[end])) end++;
            int n;
            return int.TryParse(s.Substring(0, end), out n) ? n : 0;
        }
    }
}
