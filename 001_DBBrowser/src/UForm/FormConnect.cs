/*
 * Runs the connection dialog. On load, the fields take the INI default and the grid shows the
 * history. Clicking a history row copies that entry into the fields by its sid. OK saves the typed
 * entry to the history and the INI, then builds dbParam from the chosen DbmsList row. Delete
 * removes the current history row and reloads the grid. Every handler shares one connectList,
 * which is disposed with the form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SysKobo.Controls;
using SysKobo.DBService;
using SysKobo.Forms;

namespace DBBrowser.UForm
{
    /// <summary>
    /// The connection dialog: database type, server, database, user and password, with the
    /// connection history of ConnectList. The last connection is the INI default ([DataBase]).
    /// OK leaves the chosen connection in dbParam.
    /// </summary>
    public class FormConnect : formBase
    {
        /// <summary>
        /// Database types offered: name, DBparam.DBT value, ConnectType (3 = SQLite file,
        /// 4 = file chosen by extension, 0 = server).
        /// </summary>
        public static readonly object[,] DbmsList = {
            { "SQLite", DBparam.DBT.SQLite, 3 }, { "File", DBparam.DBT.SQLite, 4 },
            { "PostgreSQL", DBparam.DBT.PostgreSQL, 0 }, { "MySQL", DBparam.DBT.mysql, 0 }, { "MariaDB", DBparam.DBT.mydb, 0 },
            { "Oracle", DBparam.DBT.Oracle, 0 }, { "SQLServer", DBparam.DBT.SqlServer, 0 }, { "Access", DBparam.DBT.Access, 4 } };

        /// <summary>
        /// Holds a default DBparam until btnOK_Click replaces it, so a caller reading it after
        /// Cancel gets that default and not the typed fields.
        /// </summary>
        public DBparam dbParam = new DBparam();

        public ComboBox cmbDbms = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        public TextBox txtServer = new TextBox { Width = 200 };
        public TextBox txtDatabase = new TextBox { Width = 200 };
        public TextBox txtUser = new TextBox { Width = 200 };
        public TextBox txtPass = new TextBox { Width = 200, UseSystemPasswordChar = true };
        public DataGridViewCp gridHistory = new DataGridViewCp { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
        private Button btnFile = new Button { Text = "...", Width = 30 };
        private Button btnOK = new Button { Text = "OK", Dock = DockStyle.Right };
        private Button btnCancel = new Button { Text = "キャンセル", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        private Button btnDelete = new Button { Text = "履歴削除", Dock = DockStyle.Left };
        private ConnectList connectList = new ConnectList();

        public FormConnect()
        {
            Name = "FormConnect";
            Text = "接続先";
            Width = 560;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;
            // Items are added in DbmsList row order, so SelectedIndex is also the DbmsList row
            // index; GetFields and btnOK_Click depend on this.
            for (int i = 0; i < DbmsList.GetLength(0); i++)
                cmbDbms.Items.Add(DbmsList[i, 0]);
            var table = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 3, Height = 150 };
            string[] labels = { "DBMS", "サーバ", "データベース", "ユーザ", "パスワード" };
            Control[] boxes = { cmbDbms, txtServer, txtDatabase, txtUser, txtPass };
            for (int i = 0; i < labels.Length; i++)
            {
                table.Controls.Add(new Label { Text = labels[i], AutoSize = true }, 0, i);
                table.Controls.Add(boxes[i], 1, i);
            }
            // Column 2 of row 2 puts the file button beside txtDatabase, the third box, and the
            // chosen path lands in that field.
            table.Controls.Add(btnFile, 2, 2);
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            bottom.Controls.AddRange(new Control[] { btnOK, btnCancel, btnDelete });
            // The grid is added first so it docks last and fills the space that the top table and
            // bottom panel leave.
            Controls.Add(gridHistory);
            Controls.Add(table);
            Controls.Add(bottom);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Load += FormConnect_Load;
            btnOK.Click += btnOK_Click;
            btnDelete.Click += btnDelete_Click;
            btnFile.Click += btnFile_Click;
            gridHistory.CellClick += gridHistory_CellClick;
        }

        private void FormConnect_Load(object sender, EventArgs e)
        {
            // Fills the fields with the INI default entry before the history is shown.
            SetFields(connectList.GetIniString(iniFile));
            LoadHistory();
        }

        /// <summary>
        /// Shows the connection history (passwords left out).
        /// </summary>
        public void LoadHistory()
        {
            DataTable dt = connectList.ConnectionGet(this);
            gridHistory.DataSource = dt;
            // ConnectionGet may return null, and the pass column is hidden only when it exists.
            if (dt != null && gridHistory.Columns.Contains("pass"))
                gridHistory.Columns["pass"].Visible = false;
        }

        private void SetFields(dnsParam dp)
        {
            int i = cmbDbms.Items.IndexOf(dp.dbms);
            // A dbms name not in the list falls back to row 0. For example, "DB2" gives IndexOf
            // -1, so SQLite is selected.
            cmbDbms.SelectedIndex = i >= 0 ? i : 0;
            txtServer.Text = dp.server;
            txtDatabase.Text = dp.database;
            txtUser.Text = dp.user;
            txtPass.Text = dp.pass;
        }

        /// <summary>
        /// The entry as typed in the fields.
        /// </summary>
        public dnsParam GetFields()
        {
            // Guards against SelectedIndex -1 when nothing is selected: -1 becomes row 0, so dbms
            // is "SQLite" and connecttype is "3".
            int i = Math.Max(cmbDbms.SelectedIndex, 0);
            // The server, database and user values are trimmed, but the password is kept exactly
            // as typed.
            return new dnsParam
            {
                dbms = (string)DbmsList[i, 0],
                connecttype = DbmsList[i, 2].ToString(),
                server = txtServer.Text.Trim(),
                database = txtDatabase.Text.Trim(),
                user = txtUser.Text.Trim(),
                pass = txtPass.Text,
                driver = string.Empty, url = string.Empty, connection = string.Empty, pathreplace = string.Empty
            };
        }

        public void gridHistory_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicking the header row gives RowIndex -1, which is ignored here.
            if (e.RowIndex < 0 || e.RowIndex >= gridHistory.Rows.Count)
                return;
            // Row2Struct looks up the history entry by the row's sid and fills a fresh dnsParam,
            // which then overwrites every field.
            SetFields(connectList.Row2Struct(gridHistory.Rows[e.RowIndex].Cells["sid"].Value.ToString(), new dnsParam()));
        }

        /// <summary>
        /// Keeps the entry in the history and as the INI default, and hands it on in dbParam.
        /// </summary>
        public void btnOK_Click(object sender, EventArgs e)
        {
            dnsParam dp = GetFields();
            // The entry is written to the history and as the INI default before dbParam is built,
            // so the next load starts from it.
            connectList.ConnectionSet(this, dp);
            connectList.WriteIniString(dp, iniFile);

            int i = Math.Max(cmbDbms.SelectedIndex, 0);
            // The enum and ConnectType come from the same DbmsList row. "SQLite" and "File" share
            // DBT.SQLite but pass 3 and 4. "MariaDB", row 4, gives DBT.mydb with 0.
            dbParam = new DBparam((int)(DBparam.DBT)DbmsList[i, 1], (int)DbmsList[i, 2], dp.database);
            dbParam.Server = dp.server;
            dbParam.Uid = dp.user;
            dbParam.Pwd = dp.pass;
            // Setting DialogResult closes the modal dialog.
            DialogResult = DialogResult.OK;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (gridHistory.CurrentRow == null)
                return;
            DataGridViewRow r = gridHistory.CurrentRow;
            // The entry is deleted by the current row's dbms and sid, and the grid is reloaded to
            // reflect it.
            connectList.ConnectionDelete(this, r.Cells["dbms"].Value.ToString(), r.Cells["sid"].Value.ToString());
            LoadHistory();
        }

        private void btnFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                if (ofd.ShowDialog(this) == DialogResult.OK)
                    txtDatabase.Text = ofd.FileName;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // connectList lives as long as the form and is released with it.
            if (disposing)
                connectList.Dispose();
            base.Dispose(disposing);
        }
    }
}
