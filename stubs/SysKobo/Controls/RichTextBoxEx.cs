// Stand-in for the SysKobo framework's SQL editor: SQL files, auto indent, keyword colour and tab width.
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SysKobo.Controls
{
    public partial class RichTextBoxEx : RichTextBox
    {
        const string SqlFilter = "SQLﾌｧｲﾙ(*.sql)|*.sql|ﾃｷｽﾄﾌｧｲﾙ(*.txt)|*.txt|すべてのﾌｧｲﾙ(*.*)|*.*";
        static readonly Regex Keywords = new Regex(@"\b(select|from|where|and|or|not|order|group|by|having|insert|into|values|update|set|delete|create|drop|table|join|left|inner|on|as|like|in|is|null|union|all|distinct|limit)\b", RegexOptions.IgnoreCase);

        /// <summary>The SQL file being edited; empty for a new text.</summary>
        public string strFileName = string.Empty;

        /// <summary>Enter keeps the indent of the line above.</summary>
        public bool AutoIndent { get; set; }

        /// <summary>The colour of SQL keywords.</summary>
        public Color ColorTrack { get; set; } = SystemColors.HotTrack;

        int tabSpaceLength = 4;

        /// <summary>The tab width in spaces.</summary>
        public int TabSpaceLength
        {
            get { return tabSpaceLength; }
            set
            {
                tabSpaceLength = value;
                int w = TextRenderer.MeasureText(new string(' ', 10), Font).Width / 10 * value;
                var tabs = new int[32];
                for (int i = 0; i < tabs.Length; i++) tabs[i] = w * (i + 1);
                int start = SelectionStart, len = SelectionLength;
                SelectAll();
                SelectionTabs = tabs;
                Select(start, len);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (AutoIndent && e.KeyCode == Keys.Enter && !e.Control)
            {
                int line = GetLineFromCharIndex(SelectionStart);
                string text = line < Lines.Length ? Lines[line] : string.Empty;
                string indent = text.Substring(0, text.Length - text.TrimStart(' ', '\t').Length);
                SelectedText = Environment.NewLine + indent;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>Starts the text afresh: keyword colour and no pending change.</summary>
        public void InitSql()
        {
            int start = SelectionStart;
            foreach (Match m in Keywords.Matches(Text))
            {
                Select(m.Index, m.Length);
                SelectionColor = ColorTrack;
            }
            Select(start, 0);
            SelectionColor = ForeColor;
            Modified = false;
        }

        /// <summary>Asks for an SQL file and loads it; returns the file name (empty on cancel).</summary>
        public string OpenSqlFile()
        {
            using (var ofd = new OpenFileDialog { Filter = SqlFilter })
            {
                if (ofd.ShowDialog(FindForm()) != DialogResult.OK)
                    return strFileName;
                return OpenSqlFile(ofd.FileName);
            }
        }

        public string OpenSqlFile(string file)
        {
            Text = File.ReadAllText(file, Encoding.UTF8);
            strFileName = file;
            InitSql();
            return strFileName;
        }

        /// <summary>Saves to the current file; a new text asks for a name.</summary>
        public void SaveSqlFile()
        {
            if (strFileName.Length == 0)
                SaveNewSqlFile();
            else
                SaveSqlFile(strFileName);
        }

        public void SaveNewSqlFile()
        {
            using (var sfd = new SaveFileDialog { Filter = SqlFilter, FileName = Path.GetFileName(strFileName) })
            {
                if (sfd.ShowDialog(FindForm()) == DialogResult.OK)
                    SaveSqlFile(sfd.FileName);
            }
        }

        public void SaveSqlFile(string file)
        {
            File.WriteAllText(file, Text, Encoding.UTF8);
            strFileName = file;
            Modified = false;
        }
    }
}
