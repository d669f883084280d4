// Stand-in for the SysKobo framework's static helpers used by the grid views and their menus.
using System;
using System.Globalization;

namespace SysKobo.Stdlib
{
    public static partial class Tool
    {
        /// <summary>Replaces @@PARAMS0@@, @@PARAMS1@@, ... with the values, then the login placeholders.</summary>
        public static string UserReplace(string s, string[] values)
        {
            if (s == null) return string.Empty;
            for (int i = values.Length - 1; i >= 0; i--)
                s = s.Replace("@@PARAMS" + i + "@@", values[i]);
            return UserReplace(s);
        }

        /// <summary>A stored text part ready to join: null gives an empty string, trailing blanks are dropped.</summary>
        public static string ToEDString(string s)
        {
            return s == null ? string.Empty : s.TrimEnd();
        }

        public static bool IsNumeric(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d);
        }
    }
}
