// Stand-in for the SysKobo framework: the INI file of a user.
using System.IO;

namespace SysKobo.Stdlib
{
    public static partial class Tool
    {
        /// <summary>[user].ini in the program's folder; no user gives the program's own INI file.</summary>
        public static string GetIniFile(string user)
        {
            return string.IsNullOrEmpty(user) ? GetIniFile() : Path.Combine(GetAppPath(), user + ".ini");
        }
    }
}
