/*
 * Holds the launch settings for one menu button or entry, filled either from an INI section or
 * from a database row. GetIniString builds each key from a base name plus the button's Tag text,
 * while GetMasterParam reads fixed column names. Multi-value settings are stored as one string and
 * split on '^' into parallel arrays. Both methods overwrite the same public fields, so the values
 * come from whichever method ran last.
 */
using System;
using SysKobo.Stdlib;
using System.Data;

namespace UseDBAccess
{
    public class LParam
    {
        /// <summary>
        /// Separator for the multi-value INI settings; GetMasterParam splits on the literal '^',
        /// which is the same character.
        /// </summary>
        const char delimiter = '^';
        public bool bParamOP = false;
        public int nTabDup = 0;
        public int nInForm = 0;
        public int nInLoop = 0;
        public int npExit = 0;
        public int nCert = 0;
        public int OtherUser = 0;
        public int wState = 0;
        public bool bHideMain = false;


        public string strTitle = string.Empty;
        public string strPrg = string.Empty;
        public string strParam = string.Empty;
        public string strClip = string.Empty;
        public string strOptions=string.Empty;
        public string[] strMethod;
        public string[] strClass;
        public string[] strWTitle;
        public string[] strMTitle;
        public string[] strMParam;
        public string[] strMPrg;
        public string[] strMEnable;
        public string strtooltip = string.Empty;
        public string WorkingDirectory = string.Empty;

        /// <summary>
        /// Key base names used by position in GetIniString, e.g. index 0 with a button Tag of 3
        /// gives the key "Text3"; the later keys there are written inline instead of taken from
        /// this array.
        /// </summary>
        public static string[] KeyName = { "Text", "Prg", "Param", "Clipboard", "ParamOP", "method", "class", "InForm" , "WTitle" };

        public void GetIniString(System.Windows.Forms.Button bt, string strAppName, string strIniFile)
        {
            IniFileHandler iniFile = new IniFileHandler(strIniFile);
            // bt.Tag must be set, since calling ToString on a null Tag throws
            // NullReferenceException.
            strTitle = iniFile.GetIniString(strAppName, KeyName[0] + bt.Tag.ToString(), string.Empty);
            strPrg = iniFile.GetIniString(strAppName, KeyName[1] + bt.Tag.ToString(), string.Empty);
            strParam = iniFile.GetIniString(strAppName, KeyName[2] + bt.Tag.ToString(), string.Empty);
            strClip = iniFile.GetIniString(strAppName, KeyName[3] + bt.Tag.ToString(), string.Empty);
            bParamOP = iniFile.GetIniBool(strAppName, KeyName[4] + bt.Tag.ToString(), false);
            // Splitting an empty value yields a one-element array holding "", so these array
            // fields are never null after this method; "a^b" gives {"a","b"}.
            strMethod = (iniFile.GetIniString(strAppName, KeyName[5] + bt.Tag.ToString(), string.Empty)).Split(delimiter);
            strClass = (iniFile.GetIniString(strAppName, KeyName[6] + bt.Tag.ToString(), string.Empty)).Split(delimiter);
            nInForm = iniFile.GetIniInt(strAppName, KeyName[7] + bt.Tag.ToString(), 0);
            strWTitle = (iniFile.GetIniString(strAppName, KeyName[8] + bt.Tag.ToString(), string.Empty)).Split(delimiter);
            strOptions = iniFile.GetIniString(strAppName, "Options" + bt.Tag.ToString(), string.Empty);
            nTabDup = iniFile.GetIniInt(strAppName, "TabDup" + bt.Tag.ToString(), 0);
            nInLoop = iniFile.GetIniInt(strAppName, "InLoop" + bt.Tag.ToString(), 0);
            npExit = iniFile.GetIniInt(strAppName, "InPExit" + bt.Tag.ToString(), 0);
            nCert = iniFile.GetIniInt(strAppName, "Cert" + bt.Tag.ToString(), 0);
            strtooltip = iniFile.GetIniString(strAppName, "tooltip" + bt.Tag.ToString(), string.Empty);
            bHideMain = iniFile.GetIniBool(strAppName, "HideMain" + bt.Tag.ToString(), false);
            wState = iniFile.GetIniInt(strAppName, "wstate" + bt.Tag.ToString(), 0);
            strMTitle = (iniFile.GetIniString(strAppName, "menuTitle" + bt.Tag.ToString(), string.Empty)).Split(delimiter);
            strMPrg = (iniFile.GetIniString(strAppName, "menuPrg" + bt.Tag.ToString(), string.Empty)).Split(delimiter);
            strMParam = (iniFile.GetIniString(strAppName, "menuParam" + bt.Tag.ToString(), string.Empty)).Split(delimiter);
            strMEnable = (iniFile.GetIniString(strAppName, "menuEnable" + bt.Tag.ToString(), string.Empty)).Split(delimiter);
            // The INI layout has no key for this value, so it is reset to 0 rather than left from
            // an earlier row.
            OtherUser = 0;
        }

        public void GetMasterParam(DataRow dr)
        {
            // A null row leaves every field as it was.
            if (dr == null) return;

            // A DBNull value converts to an empty string, so a null "text" column also falls back
            // to "title".
            strTitle = dr["text"].ToString();
            if (strTitle == string.Empty)
                strTitle = dr["title"].ToString();
            strPrg = dr["Prg"].ToString();
            strParam = dr["Param"].ToString();
            strClip = dr["Clipboard"].ToString();
            strOptions = dr["options"].ToString();
            // Only the exact text "1" counts as true; "True" or "Y" give false.
            bParamOP = (dr["ParamOP"].ToString() == "1");
            OtherUser = Tool.atoi(dr["OTHERUSER"].ToString());

            npExit = Tool.atoi(dr["pexit"].ToString());
            nCert = Tool.atoi(dr["cert"].ToString());
            nTabDup = Tool.atoi(dr["tabdup"].ToString());
            nInForm = Tool.atoi(dr["inform"].ToString());
            nInLoop = Tool.atoi(dr["inloop"].ToString());
            strtooltip = dr["tooltip"].ToString();
            bHideMain = (dr["hidemain"].ToString() == "1");
            strMethod = dr["method"].ToString().Split('^');
            strClass = dr["class"].ToString().Split('^');

            wState = Tool.atoi(dr["wstate"].ToString());
            strWTitle = dr["wtitle"].ToString().Split('^');
            strMTitle = dr["menutitle"].ToString().Split('^');
            strMPrg = dr["menuprg"].ToString().Split('^');
            strMParam = dr["menuparam"].ToString().Split('^');
            // The menu enable flags come from the column "enable", not "menuenable".
            strMEnable = dr["enable"].ToString().Split('^');
        }
    }
}
