/*
 * 実行 starts one Excel and one Word instance, then walks the folder's files (not subfolders),
 * sorted by path. Each cell value or paragraph goes through AddText, which keeps non-empty texts
 * containing dFindTxt, ignoring case. dTable and dFindTxt are results the caller reads after
 * DialogResult OK, and dTable is built anew on each run. An error in one file is logged and the
 * loop moves on. Both applications are quit after the loop.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

using SysKobo.Forms;
using SysKobo.Stdlib;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// Office文書のテキスト抽出: reads the text of the Excel (.xlsx) and Word (.docx) files of a
    /// folder through Excel and Word into dTable (FILENAME, PLACE, TEXT), keeping the texts that
    /// hold dFindTxt.
    /// </summary>
    public class Office2Txt : formBase
    {
        /// <summary>
        /// Null until a run succeeds.
        /// </summary>
        public DataTable dTable;
        public string dFindTxt = string.Empty;

        private Label label1;
        private Label label2;
        public TextBox textBox1;
        public TextBox textBox2;
        private Button button1;
        private Button buttonOK;
        private Button buttonCancel;

        public Office2Txt()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            using (var fbd = new FolderBrowserDialog())
            {
                fbd.SelectedPath = textBox1.Text;
                if (fbd.ShowDialog(this) == DialogResult.OK) textBox1.Text = fbd.SelectedPath;
            }
        }

        /// <summary>実行: reads the files; a missing folder keeps the dialog open.</summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(textBox1.Text))
            {
                errinfo.MsgShow(this, "フォルダが見つかりません。");
                return;
            }
            // Stored before reading, because AddText reads it for every text.
            dFindTxt = textBox2.Text;
            dTable = new DataTable("Office2Txt");
            dTable.Columns.Add("FILENAME");
            dTable.Columns.Add("PLACE");
            dTable.Columns.Add("TEXT");
            var excel = new Excel.Application();
            var word = new Word.Application();
            using (CCursor c = new CCursor(this))
            {
                foreach (string file in Directory.GetFiles(textBox1.Text).OrderBy(f => f))
                {
                    // "~$" files are the lock files of open documents.
                    if (Path.GetFileName(file).StartsWith("~$")) continue;
                    try
                    {
                        // Lowercased so that .XLSX also matches. Any other extension, such as .xls
                        // or .doc, is skipped.
                        string ext = Path.GetExtension(file).ToLower();
                        if (ext == ".xlsx") ReadExcel(excel, file);
                        else if (ext == ".docx") ReadWord(word, file);
                    }
                    catch (Exception ex)
                    {
                        // Only logged, so one unreadable file does not stop the other files.
                        errinfo.WarningLog(this, ex, "Office2Txt " + file);
                    }
                }
            }
            excel.Quit();
            word.Quit();
            // Setting DialogResult closes the modal dialog and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }

        private void AddText(string file, string place, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            // An empty search text keeps every non-empty text. With "abc", the text "xABCx" is
            // kept.
            if (dFindTxt.Length > 0 && text.IndexOf(dFindTxt, StringComparison.OrdinalIgnoreCase) < 0) return;
            dTable.Rows.Add(file, place, text);
        }

        /// <summary>The cells from A1 to the last used cell of each sheet (Excel leaves out the furigana).</summary>
        private void ReadExcel(Excel.Application excel, string file)
        {
            Excel.Workbook book = excel.Workbooks.Open(file);
            for (int i = 1; i <= book.Worksheets.Count; i++)
            {
                var sheet = (Excel.Worksheet)book.Worksheets[i];
                // The range starts at A1 even when the used area starts later, so r and c equal
                // the sheet's row and column numbers. A null Value2 converts to an empty string,
                // which AddText drops.
                Excel.Range all = sheet.Range["A1", sheet.UsedRange];
                for (int r = 1; r <= all.Rows.Count; r++)
                    for (int c = 1; c <= all.Columns.Count; c++)
                        AddText(file, sheet.Name + "!" + ColumnName(c) + r, Convert.ToString(all[r, c].Value2));
            }
            // Closes without saving.
            book.Close(false);
        }

        private static string ColumnName(int c)
        {
            // Builds the letters in base 26 by recursion. 27 gives (26/26 = 1 → "A") plus "A", so
            // "AA"; 53 gives "B" plus "A", so "BA".
            return (c > 26 ? ColumnName((c - 1) / 26) : string.Empty) + (char)('A' + (c - 1) % 26);
        }

        /// <summary>The paragraphs, numbered from 1. Add opens a copy of the file, which stays as it is.</summary>
        private void ReadWord(Word.Application word, string file)
        {
            Word.Document doc = word.Documents.Add(file);
            // Word ends each paragraph with \r, so the split gives one entry per paragraph. The
            // empty entry after the final mark is dropped by AddText.
            string[] paragraphs = doc.Content.Text.Split('\r');
            doc.Close(false);
            for (int n = 0; n < paragraphs.Length; n++)
                AddText(file, (n + 1).ToString(), paragraphs[n]);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "フォルダ";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(80, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(300, 19);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(385, 10);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(35, 23);
            this.button1.Text = "...";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Text = "検索文字";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(80, 42);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(200, 19);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(264, 80);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.Text = "実行";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(345, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // Office2Txt
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(435, 115);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Office2Txt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Office文書のテキスト抽出";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
