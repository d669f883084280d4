// Stand-in for the SysKobo framework: the key derived from a text, used as a local file's password.
using System;
using System.Security.Cryptography;
using System.Text;

namespace SysKobo.DBService
{
    public partial class dbsvex
    {
        /// <summary>Derives a fixed key from text (SHA-256, Base64); bUpper upper-cases it, bShort keeps 16 characters.</summary>
        public static string ChangeParam(string text, bool bUpper, bool bShort)
        {
            string s;
            using (var sha = SHA256.Create())
                s = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
            if (bShort) s = s.Substring(0, 16);
            return bUpper ? s.ToUpperInvariant() : s;
        }
    }
}
