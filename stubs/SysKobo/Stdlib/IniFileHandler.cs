// Stand-in for the SysKobo framework: the instance INI API over Win32Api's managed INI files.
using System;
using System.Text;

namespace SysKobo.Stdlib
{
    public partial class IniFileHandler
    {
        public string iniFileName { get; set; }

        /// <summary>Opens the program's own INI file, [AppName].ini in the program's folder.</summary>
        public IniFileHandler() : this(Tool.GetIniFile()) { }

        public IniFileHandler(string fileName)
        {
            iniFileName = fileName;
        }

        public string GetIniString(string section, string key, string defValue)
        {
            var sb = new StringBuilder(4096);
            Win32Api.GetPrivateProfileString(section, key, defValue, sb, (uint)sb.Capacity, iniFileName);
            return sb.ToString();
        }

        public int GetIniInt(string section, string key, int defValue)
        {
            string s = GetIniString(section, key, string.Empty);
            return s.Length == 0 ? defValue : Tool.atoi(s);
        }

        public bool GetIniBool(string section, string key, bool defValue)
        {
            string s = GetIniString(section, key, string.Empty).Trim();
            if (s.Length == 0) return defValue;
            bool b;
            return bool.TryParse(s, out b) ? b : Tool.atoi(s) != 0;
        }

        public bool WriteIniString(string section, string key, string value)
        {
            return Win32Api.WritePrivateProfileString(section, key, value, iniFileName);
        }
    }
}
