/*
 * On Load, fills the source list with INI sections that have a positive DBtype. Choosing a source
 * lists its tables. 作成 reads each checked table whole from the source and rebuilds it in the
 * SQLite file through CopyTable. SqliteType maps each DataColumn's .NET type to a column type, and
 * Quote escapes table and column names. The first error on either connection stops the run with a
 * message. Tables copied before that stay in the file, and the status label keeps the name of the
 * table that failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

namespace UseDBAccess.UForm
{
    /// <summary>
    /// SQLiteファイル作成: copies the chosen tables of a data source into a new SQLite file.
    /// </summary>
    public class FormOra2Lite : formBase
    {
        private Label label1;
        private Label label2;
        private Label label3;
        public ComboBox comboBox1;
        public CheckedListBox checkedListBox1;
        public TextBox textBox1;
        private Button button1;
        private Button button2;
        private Button button3;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;

        public FormOra2Lite()
        {
            InitializeComponent();
        }

        private void FormOra2Lite_Load(object sender, EventArgs e)
        {
            // Keeps the designer from reading the INI file.
            if (DesignMode) return;
            // The data sources of the INI file: the sections that name a DBtype.
            foreach (string section in iniFile.GetIniString(null, null, string.Empty).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
                if (iniFile.GetIniInt(section, "DBtype", 0) > 0) comboBox1.Items.Add(section);
            // The default is set only when the box is empty, and is placed in the user's Personal
            // (Documents) folder.
            if (textBox1.Text.Length == 0)
                textBox1.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SecondaryUse.sqlite");
        }

        /// <summary>Lists the tables of the chosen data source.</summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first so tables of the previous source never remain, even when the new query
            // fails.
            checkedListBox1.Items.Clear();
            using (CCursor c = new CCursor(this))
            using (websqlcmd ws = dbsvex.SetDataServer(this, comboBox1.Text, ""))
            {
                // ShowTables yields the SQL text that lists the tables; the first column of each
                // returned row is taken as a table name.
                DataSet ds = ws.fill(new string[] { ws.ShowTables() });
                if (dbsvex.IsServiceError(ws))
                {
                    errinfo.MsgShow(this, ws);
                    return;
                }
                foreach (DataRow r in ds.Tables[0].Rows)
                    checkedListBox1.Items.Add(r[0].ToString());
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            using (var sfd = new SaveFileDialog())
            {
                sfd.Filter = "SQLite (*.sqlite;*.db)|*.sqlite;*.db|すべてのファイル (*.*)|*.*";
                sfd.FileName = textBox1.Text;
                // Cancel keeps the old path.
                if (sfd.ShowDialog(this) == DialogResult.OK) textBox1.Text = sfd.FileName;
            }
        }

        /// <summary>作成: each checked table is made anew in the SQLite file and its rows copied.</summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (checkedListBox1.CheckedItems.Count == 0 || textBox1.Text.Trim().Length == 0)
            {
                errinfo.MsgShow(this, "データソース、テーブルと作成するファイルを指定してください。");
                return;
            }
            int nTables = 0, nRows = 0;
            using (CCursor c = new CCursor(this))
            using (websqlcmd ws = dbsvex.SetDataServer(this, comboBox1.Text, ""))
            using (websqlcmd lite = new websqlcmd(this, new DBparam((int)DBparam.DBT.SQLite, 3, textBox1.Text.Trim()), null))
            {
                foreach (object item in checkedListBox1.CheckedItems)
                {
                    string table = item.ToString();
                    toolStripStatusLabel1.Text = table;
                    // Repaints at once, because the loop runs on the UI thread and no paint
                    // messages are handled until it ends.
                    statusStrip1.Refresh();
                    DataSet ds = ws.fill(new string[] { "select * from " + table });
                    if (dbsvex.IsServiceError(ws))
                    {
                        errinfo.MsgShow(this, ws);
                        return;
                    }
                    if (!CopyTable(lite, table, ds.Tables[0]))
                    {
                        errinfo.MsgShow(this, lite);
                        return;
                    }
                    // Counts only tables whose rows were all inserted.
                    nRows += ds.Tables[0].Rows.Count;
                    nTables++;
                }
            }
            toolStripStatusLabel1.Text = string.Format("{0} テーブル {1} 件を作成しました。", nTables, nRows);
        }

        private static string Quote(string name)
        {
            // Inner quotes are doubled, so my"tab becomes "my""tab".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static string SqliteType(Type t)
        {
            if (t == typeof(byte[])) return "BLOB";
            // bool is stored as INTEGER. Types not listed here, such as string and DateTime, fall
            // through to TEXT.
            if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte) || t == typeof(bool)) return "INTEGER";
            if (t == typeof(decimal) || t == typeof(double) || t == typeof(float)) return "REAL";
            return "TEXT";
        }

        /// <summary>Makes the table anew in the SQLite file and copies the rows into it; false on error.</summary>
        private static bool CopyTable(websqlcmd lite, string table, DataTable dt)
        {
            var cols = new List<string>();
            var marks = new List<string>();
            foreach (DataColumn col in dt.Columns)
            {
                cols.Add(Quote(col.ColumnName) + " " + SqliteType(col.DataType));
                // Parameter names follow the column ordinals (@p0, @p1, …), matching the order of
                // ItemArray in each insert.
                marks.Add("@p" + col.Ordinal);
            }
            // Dropped and re-created, so each run replaces the table. For example, ID int and NAME
            // string give create table "T" ("ID" INTEGER, "NAME" TEXT).
            lite.ExecuteNonQuery(new string[] { "drop table if exists " + Quote(table), "create table " + Quote(table) + " (" + string.Join(", ", cols) + ")" });
            string insert = "insert into " + Quote(table) + " values (" + string.Join(", ", marks) + ")";
            // The flag is checked before every row, so a failed create skips all inserts and the
            // first failed insert stops the loop.
            for (int i = 0; i < dt.Rows.Count && !lite.ws_errorFlg; i++)
                lite.ExecuteNonQueryParam(insert, dt.Rows[i].ItemArray);
            return !lite.ws_errorFlg;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "データソース";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(100, 12);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(260, 20);
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Text = "テーブル";
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Location = new System.Drawing.Point(100, 42);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(360, 200);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 257);
            this.label3.Name = "label3";
            this.label3.Text = "作成ファイル";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(100, 254);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(320, 19);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(425, 252);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(35, 23);
            this.button1.Text = "...";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(304, 290);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.Text = "作成";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(385, 290);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.Text = "閉じる";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // FormOra2Lite
            // 
            this.ClientSize = new System.Drawing.Size(475, 345);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormOra2Lite";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SQLiteファイル作成";
            this.Load += new System.EventHandler(this.FormOra2Lite_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
