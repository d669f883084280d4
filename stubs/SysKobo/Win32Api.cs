// Stand-in for the SysKobo framework's Win32 wrapper. The INI calls work on real INI files in
// managed code; the window calls have nothing to act on under X11 and do nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SysKobo
{
    public class Win32Api
    {
        public enum InternetOpenType
        {
            INTERNET_OPEN_TYPE_PRECONFIG = 0,
            INTERNET_OPEN_TYPE_DIRECT = 1,
            INTERNET_OPEN_TYPE_PROXY = 3,
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct INTERNET_PROXY_INFO
        {
            public InternetOpenType dwAccessType;
            public string lpszProxy;
            public string lpszProxyBypass;
        }

        static readonly object iniLock = new object();

        /// <summary>
        /// Reads a key of an INI file; sections and keys are case-insensitive. As on Windows, a null
        /// section lists the sections and a null key the keys of the section, each ended by '\0'.
        /// </summary>
        public static uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName)
        {
            string value = lpDefault ?? string.Empty;
            var names = new StringBuilder();
            lock (iniLock)
            {
                string section = null;
                foreach (string raw in ReadLines(lpFileName))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = line.Substring(1, line.Length - 2).Trim();
                        if (lpAppName == null) names.Append(section).Append('\0');
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    if (eq <= 0 || line.StartsWith(";") || !string.Equals(section, lpAppName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (lpKeyName == null)
                        names.Append(line.Substring(0, eq).Trim()).Append('\0');
                    else if (string.Equals(line.Substring(0, eq).Trim(), lpKeyName, StringComparison.OrdinalIgnoreCase))
                    {
                        value = line.Substring(eq + 1).Trim();
                        break;
                    }
                }
            }
            if (lpAppName == null || lpKeyName == null)
                value = names.ToString();
            // Windows, when a list of sections or keys does not fit nSize, cuts it, ends it with
            // two '\0' and returns nSize minus two; this stub cuts any result to nSize minus one
            // characters and returns that length.
            if (nSize > 0 && value.Length > nSize - 1)
                value = value.Substring(0, (int)nSize - 1);
            lpReturnedString.Clear();
            lpReturnedString.Append(value);
            return (uint)value.Length;
        }

        /// <summary>Writes a key of an INI file; a null value removes the key.</summary>
        public static bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName)
        {
            lock (iniLock)
            {
                var lines = new List<string>(ReadLines(lpFileName));
                int sectionAt = -1, end = lines.Count;
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i].Trim();
                    if (!(line.StartsWith("[") && line.EndsWith("]")))
                        continue;
                    if (sectionAt >= 0) { end = i; break; }
                    if (string.Equals(line.Substring(1, line.Length - 2).Trim(), lpAppName, StringComparison.OrdinalIgnoreCase))
                        sectionAt = i;
                }
                if (sectionAt < 0)
                {
                    if (lpString == null) return true;
                    lines.Add("[" + lpAppName + "]");
                    sectionAt = lines.Count - 1;
                    end = lines.Count;
                }
                // Windows deletes the whole section when lpKeyName is null; in this stub a null
                // key matches no line, and if lpString is not null a line of "=" followed by the
                // value is added.
                int keyAt = -1;
                for (int i = sectionAt + 1; i < end; i++)
                {
                    int eq = lines[i].IndexOf('=');
                    if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), lpKeyName, StringComparison.OrdinalIgnoreCase))
                    {
                        keyAt = i;
                        break;
                    }
                }
                string entry = lpKeyName + "=" + lpString;
                if (keyAt >= 0 && lpString == null) lines.RemoveAt(keyAt);
                else if (keyAt >= 0) lines[keyAt] = entry;
                else if (lpString != null)
                {
                    while (end > sectionAt + 1 && lines[end - 1].Trim().Length == 0) end--;
                    lines.Insert(end, entry);
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(lpFileName));
                Directory.CreateDirectory(dir);
                File.WriteAllLines(lpFileName, lines, Encoding.UTF8);
            }
            return true;
        }

        static string[] ReadLines(string fileName)
        {
            // Windows looks up a file name without a path in the Windows directory; here such a
            // name is taken relative to the current directory, and a missing file reads as having
            // no lines.
            return File.Exists(fileName) ? File.ReadAllLines(fileName, Encoding.UTF8) : new string[0];
        }

        public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent) { return IntPtr.Zero; }

        public static int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong) { return 0; }

        public static bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, int bRepaint) { return false; }

        public static bool IsWindow(IntPtr hWnd) { return false; }

        public static bool SetActiveWindow(IntPtr hWnd, bool topMost) { return false; }

        public static int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved) { return 0; }

        public static int UrlMkSetSessionOption(int dwOption, ref INTERNET_PROXY_INFO pBuffer, int dwBufferLength, int dwReserved) { return 0; }
    }
}
