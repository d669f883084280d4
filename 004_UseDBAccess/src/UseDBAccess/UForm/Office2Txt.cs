using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

using SysKobo.Forms;
using SysKobo.Stdlib;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// Office文書のテキスト抽出: reads the text of the Excel (.xlsx) and Word (.docx) files of a
    /// folder into dTable (FILENAME, PLACE, TEXT), keeping the texts that hold dFindTxt.
    /// </summary>
    public class Office2Txt : formBase
    {
        public DataTable dTable;
        public string dFindTxt = string.Empty;

        private Label label1;
        private Label label2;
        public TextBox textBox1;
        public TextBox textBox2;
        public CheckBox checkBox1;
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
            dFindTxt = textBox2.Text;
            dTable = new DataTable("Office2Txt");
            dTable.Columns.Add("FILENAME");
            dTable.Columns.Add("PLACE");
            dTable.Columns.Add("TEXT");
            SearchOption opt = checkBox1.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            using (CCursor c = new CCursor(this))
            {
                foreach (string file in Directory.GetFiles(textBox1.Text, "*.*", opt).OrderBy(f => f))
                {
                    // "~$" files are the lock files of open documents.
                    if (Path.GetFileName(file).StartsWith("~$")) continue;
                    try
                    {
                        string ext = Path.GetExtension(file).ToLower();
                        if (ext == ".xlsx") ReadExcel(file);
                        else if (ext == ".docx") ReadWord(file);
                    }
                    catch (Exception ex)
                    {
                        errinfo.WarningLog(this, ex, "Office2Txt " + file);
                    }
                }
            }
            DialogResult = DialogResult.OK;
        }

        private void AddText(string file, string place, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            if (dFindTxt.Length > 0 && text.IndexOf(dFindTxt, StringComparison.OrdinalIgnoreCase) < 0) return;
            dTable.Rows.Add(file, place, text);
        }

        private void ReadExcel(string file)
        {
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(file, false))
            {
                WorkbookPart wb = doc.WorkbookPart;
                SharedStringTable sst = wb.SharedStringTablePart != null ? wb.SharedStringTablePart.SharedStringTable : null;
                foreach (Sheet sheet in wb.Workbook.Descendants<Sheet>())
                {
                    var ws = wb.GetPartById(sheet.Id) as WorksheetPart;
                    if (ws == null) continue;
                    foreach (Cell cell in ws.Worksheet.Descendants<Cell>())
                    {
                        string text;
                        if (cell.DataType != null && cell.DataType.Value == CellValues.SharedString && sst != null)
                            text = sst.ElementAt(int.Parse(cell.CellValue.Text)).InnerText;
                        else if (cell.DataType != null && cell.DataType.Value == CellValues.InlineString)
                            text = cell.InlineString.InnerText;
                        else
                            text = cell.CellValue != null ? cell.CellValue.Text : string.Empty;
                        AddText(file, sheet.Name + "!" + cell.CellReference, text);
                    }
                }
            }
        }

        private void ReadWord(string file)
        {
            using (WordprocessingDocument doc = WordprocessingDocument.Open(file, false))
            {
                int n = 0;
                foreach (var p in doc.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>())
                {
                    n++;
                    AddText(file, n.ToString(), p.InnerText);
                }
            }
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
            this.checkBox1 = new System.Windows.Forms.CheckBox();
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
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(290, 44);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Text = "サブフォルダも検索";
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
            this.Controls.Add(this.checkBox1);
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
