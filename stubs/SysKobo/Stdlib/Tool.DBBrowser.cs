// Stand-in for the SysKobo framework's static helpers: the ones the database browser calls.
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace SysKobo.Stdlib
{
    public static partial class Tool
    {
        /// <summary>The product name of the program (AssemblyProduct), else its name.</summary>
        public static string ProductName
        {
            get
            {
                var a = (AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly() ?? typeof(Tool).Assembly, typeof(AssemblyProductAttribute));
                return a == null || a.Product.Length == 0 ? AppName : a.Product;
            }
        }

        public static string GetAppSettings(string key, string defValue)
        {
            return GetAppSettings(key, defValue, false);
        }

        /// <summary>The user's personal (documents) folder, without a trailing separator.</summary>
        public static string GetPersonalPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal).TrimEnd('\\', '/');
        }

        /// <summary>True for a date text such as 2024/03/05, 2024-03-05 10:00 or 20240305.</summary>
        public static bool IsDate(string s)
        {
            DateTime d;
            if (string.IsNullOrEmpty(s)) return false;
            s = s.Trim();
            if (DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return true;
            return s.IndexOfAny(new char[] { '/', '-' }) > 0 && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        /// <summary>s when it is not empty, else def.</summary>
        public static string IsString(string s, string def)
        {
            return string.IsNullOrEmpty(s) ? def : s;
        }

        /// <summary>Ctrl or Alt held; bBoth: both held.</summary>
        public static bool KeyIsCtrlAlt(bool bBoth)
        {
            Keys k = Control.ModifierKeys;
            return bBoth ? (k & (Keys.Control | Keys.Alt)) == (Keys.Control | Keys.Alt) : (k & (Keys.Control | Keys.Alt)) != 0;
        }

        /// <summary>The text doubled-quoted for use inside a '...' SQL literal.</summary>
        public static string ToDBString(this string s)
        {
            return s == null ? string.Empty : s.Replace("'", "''");
        }
    }
}
