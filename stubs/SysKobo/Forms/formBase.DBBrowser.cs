// Stand-in for the SysKobo framework's base form: messages, DB errors, SQL parameters and CSV reading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Stdlib;

namespace SysKobo.Forms
{
    public partial class formBase
    {
        /// <summary>SQL parameters of this form: row = key set, column = one of 8 parameters.</summary>
        public string[,] pName, pValue, pType, pKey, pIme;

        /// <summary>The CSV file that GetArrCsvData read last.</summary>
        public string strCsvFileName = string.Empty;

        /// <summary>mono raises Shown of a form without window (not top-level, not yet in a container) before
        /// its Load; here Shown waits for the window and comes after Load, as on Windows.</summary>
        protected override void OnShown(EventArgs e)
        {
            if (TopLevel || IsHandleCreated)
            {
                base.OnShown(e);
                return;
            }
            EventHandler created = null;
            created = (s, a) =>
            {
                HandleCreated -= created;
                BeginInvoke((Action)(() => base.OnShown(e)));
            };
            HandleCreated += created;
        }

        public virtual DialogResult MessageInfo(string msg)
        {
            return MessageBox.Show(this, msg, Tool.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public virtual DialogResult MessageYesNo(string msg)
        {
            return MessageBox.Show(this, msg, Tool.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public string EditErrMsg(string database, string errorMsg, string errorSql)
        {
            return string.Format("{0}{1}{2}{1}{3}", database, Environment.NewLine, errorMsg, errorSql).TrimEnd();
        }

        /// <summary>Shows the service's error, if any; true when there was one.</summary>
        public bool IsDBError(Form owner, webservice ws, string msg)
        {
            if (ws == null || !ws.ws_errorFlg)
                return false;
            string text = EditErrMsg(msg, ws.ws_errorMsg, ws.ws_errorSql);
            errinfo.WarningLog(owner, text, "IsDBError");
            MessageInfo(text.Trim());
            return true;
        }

        /// <summary>True when text holds a start marker followed by an end marker.</summary>
        public bool ChekString(string text, string start, string end)
        {
            int i = text == null ? -1 : text.IndexOf(start, StringComparison.OrdinalIgnoreCase);
            return i >= 0 && text.IndexOf(end, i + start.Length, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public void CreateKeyData(int rows)
        {
            pName = new string[rows, 8];
            pValue = new string[rows, 8];
            pType = new string[rows, 8];
            pKey = new string[rows, 8];
            pIme = new string[rows, 8];
        }

        /// <summary>Hands this form's SQL parameters to another form.</summary>
        public void ThisToForm(formBase f)
        {
            if (pName == null) CreateKeyData(1);
            f.pName = pName;
            f.pValue = pValue;
            f.pType = pType;
            f.pKey = pKey;
            f.pIme = pIme;
            f.thisOwnerForms = this;
        }

        public ImageList GetImageList()
        {
            return ImageListToSize(16);
        }

        /// <summary>Reads a CSV file (empty name: asks for one) into string[] lines; filter and title are for the dialog.</summary>
        public ArrayList GetArrCsvData(formBase sender, string file, string filter = "", string title = "")
        {
            var list = new ArrayList();
            if (string.IsNullOrEmpty(file))
            {
                using (var ofd = new OpenFileDialog())
                {
                    ofd.Filter = string.IsNullOrEmpty(filter) ? "CSVﾌｧｲﾙ(*.csv;*.txt)|*.csv;*.txt|すべてのﾌｧｲﾙ(*.*)|*.*" : filter;
                    if (!string.IsNullOrEmpty(title)) ofd.Title = title;
                    if (ofd.ShowDialog(sender) != DialogResult.OK)
                        return list;
                    file = ofd.FileName;
                }
            }
            strCsvFileName = file;
            if (sender != null && sender != this) sender.strCsvFileName = file;
            foreach (string line in SplitLines(ReadText(file)))
                list.Add(SplitCsv(line));
            return list;
        }

        /// <summary>UTF-8 when the bytes are valid UTF-8, else Shift_JIS.</summary>
        static string ReadText(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            try
            {
                return new UTF8Encoding(false, true).GetString(b).TrimStart('\uFEFF');
            }
            catch (DecoderFallbackException)
            {
                return Encoding.GetEncoding("shift_jis").GetString(b);
            }
        }

        /// <summary>Lines of the text; a line break inside quotes stays in the field.</summary>
        static List<string> SplitLines(string text)
        {
            var lines = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') quoted = !quoted;
                if (!quoted && (c == '\r' || c == '\n'))
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    if (sb.Length > 0) lines.Add(sb.ToString());
                    sb.Length = 0;
                    continue;
                }
                sb.Append(c);
            }
            if (sb.Length > 0) lines.Add(sb.ToString());
            return lines;
        }

        static string[] SplitCsv(string line)
        {
            var fields = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else sb.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { fields.Add(sb.ToString()); sb.Length = 0; }
                else sb.Append(c);
            }
            fields.Add(sb.ToString());
            return fields.ToArray();
        }

        /// <summary>CSV lines as a table: line 0 names the columns; the DataSet's Namespace is the file.</summary>
        public DataSet ConvertTexttoExcel(ArrayList lines)
        {
            return ToDataSet(lines, true);
        }

        DataSet ToDataSet(ArrayList lines, bool bHead)
        {
            var ds = new DataSet { Namespace = strCsvFileName };
            var dt = new DataTable(Path.GetFileNameWithoutExtension(strCsvFileName));
            int cols = 0;
            foreach (string[] f in lines) cols = Math.Max(cols, f.Length);
            string[] head = bHead && lines.Count > 0 ? (string[])lines[0] : new string[0];
            for (int i = 0; i < cols; i++)
            {
                string name = i < head.Length && head[i].Trim().Length > 0 ? head[i].Trim() : "Column" + (i + 1);
                while (dt.Columns.Contains(name)) name += "_";
                dt.Columns.Add(name, typeof(string));
            }
            for (int r = bHead ? 1 : 0; r < lines.Count; r++)
                dt.Rows.Add((object[])lines[r]);
            ds.Tables.Add(dt);
            return ds;
        }

        /// <summary>A CSV file with a header line as a DataSet; null when no file is chosen.</summary>
        public DataSet InportCsv(formBase sender, string file, string filter, string title)
        {
            ArrayList lines = GetArrCsvData(sender, file, filter, title);
            return lines.Count == 0 ? null : ToDataSet(lines, true);
        }

        /// <summary>A CSV file without header line as a DataSet (columns Column1...); null when no file is chosen.</summary>
        public DataSet InportCsvNoHead(formBase sender, string file, string filter, string title)
        {
            ArrayList lines = GetArrCsvData(sender, file, filter, title);
            return lines.Count == 0 ? null : ToDataSet(lines, false);
        }
    }
}
