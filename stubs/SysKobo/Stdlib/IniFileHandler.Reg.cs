// Stand-in for the SysKobo framework: the per-user registry values, under HKCU\Software\[AppName]\[section].
using Microsoft.Win32;

namespace SysKobo.Stdlib
{
    public partial class IniFileHandler
    {
        static string RegKey(string section)
        {
            return @"Software\" + Tool.AppName + @"\" + section;
        }

        public string GetRegString(string section, string key, string defValue)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(RegKey(section)))
            {
                object v = k == null ? null : k.GetValue(key);
                return v == null ? defValue : v.ToString();
            }
        }

        public int GetRegInt(string section, string key, int defValue)
        {
            string s = GetRegString(section, key, string.Empty);
            return s.Length == 0 ? defValue : Tool.atoi(s);
        }

        public void WriteRegString(string section, string key, string value)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(RegKey(section)))
                k.SetValue(key, value ?? string.Empty);
        }
    }
}
