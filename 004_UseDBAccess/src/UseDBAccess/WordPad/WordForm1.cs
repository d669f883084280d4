/*
 * A small text editor form. The File menu clears the text box, loads a file into it or writes it
 * out, always as UTF-8, and strFileName records which file the text belongs to, with empty meaning
 * none yet. SetTitle shows that name in the window title after each change. Overwrite save falls
 * back to Save As when there is no name. Save As, once a name is picked, calls back into overwrite
 * save for the actual write, so both paths share one writer and one error report.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;

namespace UseDBAccess.WordPad
{
    /// <summary>
    /// ワードパッド: a plain text editor that opens and saves text files.
    /// </summary>
    public class WordForm1 : formBase
    {
        /// <summary>The file being edited; empty for a new text.</summary>
        public string strFileName = string.Empty;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem ファイルToolStripMenuItem;
        private ToolStripMenuItem 新規ToolStripMenuItem;
        private ToolStripMenuItem 開くToolStripMenuItem;
        private ToolStripMenuItem 上書き保存ToolStripMenuItem;
        private ToolStripMenuItem 名前を付けて保存ToolStripMenuItem;
        private ToolStripMenuItem 閉じるToolStripMenuItem;
        public TextBox textBox1;

        public WordForm1()
        {
            InitializeComponent();
        }

        private void SetTitle()
        {
            // Only the file part of the path is shown, so a file named a.txt in any folder gives
            // "a.txt - ワードパッド"; an empty name gives "無題 - ワードパッド".
            Text = (strFileName.Length == 0 ? "無題" : Path.GetFileName(strFileName)) + " - ワードパッド";
        }

        private void 新規ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textBox1.Clear();
            strFileName = string.Empty;
            SetTitle();
        }

        private void 開くToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "テキスト ファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*";
                if (ofd.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    // strFileName and the title change only after the read succeeds, so a failed
                    // open keeps the previous text and name.
                    textBox1.Text = File.ReadAllText(ofd.FileName, Encoding.UTF8);
                    strFileName = ofd.FileName;
                    SetTitle();
                }
                catch (Exception ex)
                {
                    errinfo.MsgShow(this, ex);
                }
            }
        }

        private void 上書き保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (strFileName.Length == 0)
            {
                // With no file yet, Save As picks one and calls back here. If its dialog is
                // cancelled, nothing is written and strFileName stays empty.
                名前を付けて保存ToolStripMenuItem_Click(sender, e);
                return;
            }
            try
            {
                File.WriteAllText(strFileName, textBox1.Text, Encoding.UTF8);
                SetTitle();
            }
            catch (Exception ex)
            {
                errinfo.MsgShow(this, ex);
            }
        }

        private void 名前を付けて保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var sfd = new SaveFileDialog())
            {
                sfd.Filter = "テキスト ファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*";
                sfd.FileName = strFileName;
                if (sfd.ShowDialog(this) != DialogResult.OK) return;
                // The name is taken before anything is written. If the write then fails,
                // strFileName and later overwrite saves already point at the newly chosen file.
                strFileName = sfd.FileName;
            }
            // This runs after the dialog is disposed. A dialog that returned OK has set a file
            // name, so overwrite save writes the file instead of coming back here.
            上書き保存ToolStripMenuItem_Click(sender, e);
        }

        private void 閉じるToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ファイルToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.新規ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.上書き保存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.名前を付けて保存ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.閉じるToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ファイルToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // ファイルToolStripMenuItem
            // 
            this.ファイルToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.新規ToolStripMenuItem,
            this.開くToolStripMenuItem,
            this.上書き保存ToolStripMenuItem,
            this.名前を付けて保存ToolStripMenuItem,
            this.閉じるToolStripMenuItem});
            this.ファイルToolStripMenuItem.Name = "ファイルToolStripMenuItem";
            this.ファイルToolStripMenuItem.Text = "ファイル(&F)";
            this.新規ToolStripMenuItem.Name = "新規ToolStripMenuItem";
            this.新規ToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            this.新規ToolStripMenuItem.Text = "新規(&N)";
            this.新規ToolStripMenuItem.Click += new System.EventHandler(this.新規ToolStripMenuItem_Click);
            this.開くToolStripMenuItem.Name = "開くToolStripMenuItem";
            this.開くToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            this.開くToolStripMenuItem.Text = "開く(&O)...";
            this.開くToolStripMenuItem.Click += new System.EventHandler(this.開くToolStripMenuItem_Click);
            this.上書き保存ToolStripMenuItem.Name = "上書き保存ToolStripMenuItem";
            this.上書き保存ToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
            this.上書き保存ToolStripMenuItem.Text = "上書き保存(&S)";
            this.上書き保存ToolStripMenuItem.Click += new System.EventHandler(this.上書き保存ToolStripMenuItem_Click);
            this.名前を付けて保存ToolStripMenuItem.Name = "名前を付けて保存ToolStripMenuItem";
            this.名前を付けて保存ToolStripMenuItem.Text = "名前を付けて保存(&A)...";
            this.名前を付けて保存ToolStripMenuItem.Click += new System.EventHandler(this.名前を付けて保存ToolStripMenuItem_Click);
            this.閉じるToolStripMenuItem.Name = "閉じるToolStripMenuItem";
            this.閉じるToolStripMenuItem.Text = "閉じる(&X)";
            this.閉じるToolStripMenuItem.Click += new System.EventHandler(this.閉じるToolStripMenuItem_Click);
            // 
            // textBox1
            // 
            this.textBox1.AcceptsReturn = true;
            this.textBox1.AcceptsTab = true;
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.WordWrap = false;
            // 
            // WordForm1
            // 
            this.ClientSize = new System.Drawing.Size(700, 500);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "WordForm1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "無題 - ワードパッド";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
