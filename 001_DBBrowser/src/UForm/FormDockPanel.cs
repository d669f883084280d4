/*
 * Hosts a database browser in docked panes: the constructor creates the DockPanel, and Load builds
 * the result grid, property grid, field grid, table tree and SQL editor, each inside its own
 * DockContent. Shown opens the connection according to dbParam.ConnectType (a CSV or other file,
 * an SQLite file, or anything else) and fills the tree with the table list. Selecting a tree node
 * runs a status query and a column query into the two side grids. Most context-menu commands write
 * SQL into textBox1 and run it into dataGridView1 through submit_sql. Grid layouts are loaded on
 * Load and saved on FormClosing, where wSrv is also disposed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.ComponentModel;

using DBBrowser.InPort;
using DBBrowser.SView;

using SysKobo.Controls;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;

using WeifenLuo.WinFormsUI.Docking;

namespace DBBrowser.UForm {
    /// <summary>
    /// Members used but not declared here, such as wSrv, dbParam, errinfo, ViewHelper, tssl,
    /// updatemode and imageList2, come from FormBaseMDI, along with helpers like submit_sql,
    /// SetText and GetDBService.
    /// </summary>
    public class FormDockPanel : FormBaseMDI
    {
        /// <summary>
        /// Parent of every pane. It is created in the constructor, so it already exists when Load's
        /// Create_* methods attach their DockContent to it.
        /// </summary>
        private DockPanel dockPanel;

        /// <summary>
        /// Result grid that receives the output of submit_sql. It is the only grid that update mode
        /// makes editable, and the only one whose table DB反映 writes back.
        /// </summary>
        public DataGridViewCp dataGridView1;
        /// <summary>
        /// Property grid. It shows the first row of the selected table's status query, turned into
        /// item/value pairs by Form_View_Data_Load2.
        /// </summary>
        private DataGridViewCp dataGridView2;
        /// <summary>
        /// Field grid. It is bound directly to the selected table's column query by
        /// Form_View_Data_Load3.
        /// </summary>
        private DataGridViewCp dataGridView3;
        private TreeView treeView1;

        /// <summary>
        /// SQL editor. Ctrl+Enter submits its whole text, and most menu commands overwrite its text
        /// before running it.
        /// </summary>
        public RichTextBoxEx textBox1;

        /// <summary>
        /// Docked panes that the show-all and hide-all menus move: index 0 is the editor, 1 the
        /// tree, 2 the property grid and 3 the field grid. The result grid is never stored here,
        /// and both menus skip null slots.
        /// </summary>
        private DockContent[] mForm;

        /// <summary>
        /// Tab captions, indexed by pane rather than by mForm slot: 0 result grid, 1 editor, 2
        /// tree, 3 property grid, 4 field grid.
        /// </summary>
        private readonly string[] strTitle = {"ﾃﾞｰﾀﾘｽﾄ", "SQLｽｸﾘﾌﾟﾄ", "ｴｸｽﾌﾟﾛｰﾗｰ", "ﾌﾟﾛﾊﾟﾃｨ", "ﾌｰﾙﾄﾞ"};

        public FormDockPanel()
        {
            // Skips the rest of the setup when the designer hosts the form.
            if (DesignMode == true)
                return;

            InitializeComponent();

            // The panel is added after InitializeComponent and docked Fill, so it takes the client
            // area that every later DockContent is shown into.
            this.dockPanel = new DockPanel();
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            this.Controls.Add(this.dockPanel);
            dockPanel.Theme = new VS2012BlueTheme();

            // Five slots, matching the five entries of strTitle.
            mForm	= new DockContent[5];
            // Starts with ConnectType 0 and an empty Database. Shown branches on both values, so
            // whatever the creator assigns to dbParam before showing the form decides how the
            // connection is opened.
            dbParam = new DBparam(0,string.Empty);
        }

        /// <summary>
        /// The panes must be created before any ViewHelper call below, because those calls
        /// dereference the grid fields that the Create_* methods assign.
        /// </summary>
        private void FormDockPanel_Load(object sender, EventArgs e)
        {
            if (DesignMode == true)
                return;

            // dataGridView1 is created first and shown as the document. The other panes dock right
            // or top around it.
            Create_dataGridView1(sender, e);
            Create_dataGridView2(sender, e);
            Create_dataGridView3(sender, e);
            
            Create_treeView1(sender, e);
            Create_textBox1(sender, e);

            dockPanel.UpdateDockWindowZOrder(DockStyle.Right, true);

            // The editor exists only after Create_textBox1, so its font can only be set here,
            // after the pane calls above.
            this.textBox1.Font	= ColorInfo.fontTextControl;
            this.textBox1.ShortcutsEnabled = true;

            base.CreateKeyData(1);
            errinfo.Clear();

            // ViewHelper has to exist before Set_SelectionChanged runs, because that method hooks
            // only when ViewHelper is non-null.
            this.ViewHelper = new DataGridViewHelper(this, null, base.GetImageList());

            this.ViewHelper.dataGridView_SetContextMenuStrip(this.dataGridView1);
            this.ViewHelper.dataGridView_SetContextMenuStrip(this.dataGridView2);
            this.ViewHelper.dataGridView_SetContextMenuStrip(this.dataGridView3);

            this.ViewHelper.dataGridView_RowPost(this.dataGridView1);
            this.ViewHelper.dataGridView_RowPost(this.dataGridView2);
            this.ViewHelper.dataGridView_RowPost(this.dataGridView3);

            // Each grid's stored auto-size modes are keyed by its Name, the same key FormClosing
            // uses when it saves them.
            this.ViewHelper.dataGridView_LoadAutoModes(this.dataGridView1.Name, this.dataGridView1);
            this.ViewHelper.dataGridView_LoadAutoModes(this.dataGridView2.Name, this.dataGridView2);
            this.ViewHelper.dataGridView_LoadAutoModes(this.dataGridView3.Name, this.dataGridView3);

            SetCellContentClick(this.dataGridView1);
            SetCellContentClick(this.dataGridView2);
            SetCellContentClick(this.dataGridView3);

            // Called without a label, so it hooks the status label only if tssl was already set by
            // an earlier call.
            Set_SelectionChanged();

            // Sorting is on by default, so the 500-row and all-data queries add ordering until the
            // user unchecks the item.
            先頭カラムでソートToolStripMenuItem.Checked = true;
        }
    
        /// <summary>
        /// Subscribes each handler only when EventDatum.IsGetEventID returns false for that event
        /// id. Passing bDoubleClick false leaves out the double-click handler.
        /// </summary>
        protected void SetCellContentClick(DataGridView indgv, bool bDoubleClick = true)
        {
            Console.WriteLine("SetCellContentClick : " + indgv.Name);

            if (EventDatum.IsGetEventID(indgv, "EVENT_DATAGRIDVIEWCELLCONTENTCLICK") == false)
                indgv.CellContentClick += new DataGridViewCellEventHandler(dataGridView_CellContentClick);

            if (bDoubleClick == true && EventDatum.IsGetEventID(indgv, "EVENT_DATAGRIDVIEWCELLCONTENTDOUBLECLICK") == false)
                indgv.CellContentDoubleClick += new DataGridViewCellEventHandler(dataGridView_CellContentDoubleClick);
        }

        /// <summary>
        /// Opens a cell's value as a link when the column header, upper-cased, occurs anywhere
        /// inside the configured WebColumnName string. For example, with a setting of
        /// "URL,HOMEPAGE", a header "url" matches at index 0, and so would a header "PAGE", because
        /// this is a substring test.
        /// </summary>
        protected void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;

            try
            {
                string strWebColumnName = Tool.GetAppSettings("WebColumnName", this.ViewHelper.urlcolumnName);

                if (strWebColumnName.IndexOf(dgv.Columns[e.ColumnIndex].HeaderText.ToUpper()) >= 0)
                {
                    // The cast throws if the cell is not a link cell, and indexing throws for a
                    // header click with row -1. Both cases end in the catch below.
                    DataGridViewLinkCell l = (DataGridViewLinkCell)dgv[e.ColumnIndex, e.RowIndex];
                    l.LinkVisited = true;

                    Console.WriteLine(l.Value.ToString());

                    // Hands the path-adjusted value to the shell through Process.Start, which
                    // launches whatever is associated with it.
                    System.Diagnostics.Process.Start(Tool.PathReplace(l.Value.ToString()));
                }
                else
                {
                    Console.WriteLine(dgv.Columns[e.ColumnIndex].HeaderText);
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the user sees nothing.
                Console.WriteLine(ex.ToString());
            }
        }

        protected void dataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Copies the whole grid to the clipboard only when Tool.KeyIsCtrlAlt(false) is true at
            // the moment of the double click.
            if (this.ViewHelper != null && Tool.KeyIsCtrlAlt(false) == true)
            {
                DataGridView dgv = sender as DataGridView;

                this.ViewHelper.dataGridToClipboard(dgv);
            }
        }

        /// <summary>
        /// Result grid: read-only at start, with contextMenuStrip3 attached, whose items handle
        /// update mode, DB reflection and row paste.
        /// </summary>
        private void Create_dataGridView1(object sender, EventArgs e)
        {
            this.dataGridView1 = new DataGridViewCp();
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip3;

            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.BorderStyle = BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ReadOnly = true;

            // The collection initializer on Controls calls Controls.Add, which places the grid in
            // the pane.
            DockContent f = new DockContent()
            {
                DockPanel = dockPanel,
                TabText = strTitle[0],
                Controls = { this.dataGridView1 }
            };

            // Shown as a document tab and not stored in mForm, so the show-all and hide-all menus
            // never move it.
            f.Show(dockPanel, DockState.Document);
        }

        /// <summary>
        /// The property grid shares contextMenuStrip2 with the field grid. That menu's Opening
        /// handler stores whichever grid opened it in its Tag.
        /// </summary>
        private void Create_dataGridView2(object sender, EventArgs e)
        {
            this.dataGridView2 = new DataGridViewCp();
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.Dock = DockStyle.Fill;
            this.dataGridView2.ContextMenuStrip = this.contextMenuStrip2;

            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AllowUserToDeleteRows = false;
            this.dataGridView2.AllowUserToOrderColumns = true;
            this.dataGridView2.ReadOnly = true;
            this.dataGridView2.BorderStyle = BorderStyle.None;
            this.dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;

            DockContent f = new DockContent();
            f.DockPanel = dockPanel;
            f.TabText = strTitle[3];
            f.Controls.Add(this.dataGridView2);
            f.Show(dockPanel, DockState.DockRight);

            mForm[2] = f;
        }

        /// <summary>
        /// Field grid, docked right with the same menu and settings as the property grid.
        /// </summary>
        private void Create_dataGridView3(object sender, EventArgs e)
        {
            this.dataGridView3 = new DataGridViewCp();
            this.dataGridView3.Name = "dataGridView3";
            this.dataGridView3.Dock = DockStyle.Fill;
            this.dataGridView3.ContextMenuStrip = this.contextMenuStrip2;

            this.dataGridView3.AllowUserToAddRows = false;
            this.dataGridView3.AllowUserToDeleteRows = false;
            this.dataGridView3.AllowUserToOrderColumns = true;
            this.dataGridView3.ReadOnly = true;
            this.dataGridView3.BorderStyle = BorderStyle.None;
            this.dataGridView3.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;

            DockContent f = new DockContent();
            f.DockPanel = dockPanel;
            f.TabText = strTitle[4];
            f.Controls.Add(this.dataGridView3);
            f.Show(dockPanel, DockState.DockRight);

            mForm[3] = f;
        }

        private void Create_treeView1(object sender, EventArgs e)
        {
            this.treeView1 = new TreeView();
            this.treeView1.Dock = DockStyle.Fill;

            this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
            this.treeView1.FullRowSelect = true;
            // Keeps the selected table highlighted while focus is in the editor or a grid.
            this.treeView1.HideSelection = false;
            this.treeView1.ImageList = this.imageList2;
            this.treeView1.SelectedImageIndex = 0;

            // AfterSelect runs queries, DoubleClick inserts text into the editor, and MouseDown
            // moves the selection under the cursor.
            this.treeView1.AfterSelect	+= new TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.DoubleClick	+= new EventHandler(this.treeView1_DoubleClick);
            this.treeView1.MouseDown	+= new MouseEventHandler(this.treeView1_MouseDown);

            DockContent f = new DockContent();
            f.DockPanel = dockPanel;
            f.TabText = strTitle[2];
            f.Controls.Add(this.treeView1);
            f.Show(dockPanel, DockState.DockRight);

            mForm[1] = f;
        }

        /// <summary>
        /// Selects the node under the cursor before the context menu opens, because every menu
        /// handler reads treeView1.SelectedNode. A click on empty space gives a null node and
        /// clears the selection, so the handlers' IsSelectedNode checks stop them.
        /// </summary>
        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            // カーソル位置からノードを選択
            System.Drawing.Point p   = treeView1.PointToClient(Cursor.Position);
            TreeNode	Node			= treeView1.GetNodeAt(p);
            // Changing the selection fires AfterSelect, so a right-click on another table also
            // runs that table's status and column queries.
            treeView1.SelectedNode	= Node;
        }

        /// <summary>
        /// Inserts the selected node's text (the table name) into the editor through TextInsert.
        /// Any exception is swallowed.
        /// </summary>
        private void treeView1_DoubleClick(object sender, System.EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            try
            {
                TextInsert(this.textBox1, treeView1.SelectedNode.Text, string.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on every selection change and refills the property and field grids for the newly
        /// selected table.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            errinfo.Clear();

            // ShowStatus and ShowColumns only return SQL text. Nothing reaches the database until
            // the loads below.
            string statusSql = wSrv.ShowStatus(treeView1.SelectedNode.Text);
            string columnsSql = wSrv.ShowColumns(treeView1.SelectedNode.Text);

            // A service error recorded while building the SQL stops the handler before either grid
            // is touched.
            if (dbsvex.IsServiceError(wSrv) == true)
                return;

            try
            {
                // Both loads run inside one CCursor scope, which is disposed once the field grid
                // is filled or an exception leaves the block.
                using (new CCursor(this))
                {
                    Form_View_Data_Load2(wSrv, statusSql, string.Empty, string.Empty);
                    Form_View_Data_Load3(wSrv, columnsSql, string.Empty, string.Empty);
                }
            }
            catch (Exception er)
            {
                errinfo.MsgShow(this, er);
            }
        }

        /// <summary>
        /// Turns the first result row into a two-column table with one row per source column. For
        /// example, columns Name, Rows and Engine with a first row of t1, 10 and X become the rows
        /// (Name, t1), (Rows, 10) and (Engine, X).
        /// </summary>
        public void Form_View_Data_Load2(webservice wSrv, string sql, string MiddleRight, string MiddleCenter)
        {
            DataSet ds = wSrv.fill1(sql);

            int cnum = ds.Tables[0].Columns.Count;
            int rnum = ds.Tables[0].Rows.Count;

            // A result with two or fewer columns, or with no rows, leaves the property grid
            // showing the previous table's data.
            if (cnum > 2 && rnum > 0)
            {
                DataRow r = ds.Tables[0].Rows[0];

                DataTable dt = new DataTable();
                dt.Columns.Add("項目");
                dt.Columns.Add("内容");

                for (int i = 0; i < cnum; i++)
                {
                    // r[i] can be DBNull, whose ToString gives an empty string, so null fields
                    // show as blank values.
                    dt.Rows.Add(new object[]{ ds.Tables[0].Columns[i].ColumnName, r[i].ToString()});
                }
        
                this.dataGridView2.DataSource = dt;

                for(int i=0; i < this.dataGridView2.ColumnCount; i++)
                {
                    this.dataGridView2.AutoResizeColumn(i, DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader);
                }

                this.dataGridView2.RowHeadersVisible = false;
            }
        }

        /// <summary>
        /// Binds the whole first table of the result to the field grid. The two alignment arguments
        /// are comma-separated column names, and an empty string skips them, as it does for the
        /// AfterSelect call.
        /// </summary>
        public void Form_View_Data_Load3(webservice wSrv, string sql, string MiddleRight, string MiddleCenter)
        {
            DataSet ds = wSrv.fill1(sql);

            // Checked after fill1, so a failed query returns here and the grid keeps its previous
            // contents.
            if (base.IsDBError(this, wSrv, "") == true)
                return;

            //クリアしないとエラーになる
            dataGridView3.Columns.Clear();

            this.dataGridView3.DataSource = ds.Tables[0];

            for (int i = 0; i < this.dataGridView3.ColumnCount; i++)
            {
                // Uses the inherited AutoSizeColumnMode. The property grid is resized with
                // DisplayedCellsExceptHeader instead.
                this.dataGridView3.AutoResizeColumn(i, AutoSizeColumnMode);
            }

            if (MiddleCenter.Length > 0)
            {
                string[] s = MiddleCenter.Split(',');

                for (int i = 0; i < s.Length; i++)
                {
                    // A name that is not a column makes Columns[...] null, and the resulting
                    // exception propagates to the caller's catch.
                    this.dataGridView3.Columns[s[i]].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
            }

            if (MiddleRight.Length > 0)
            {
                string[] s = MiddleRight.Split(',');

                for (int i = 0; i < s.Length; i++)
                {
                    this.dataGridView3.Columns[s[i]].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
            }

            this.dataGridView3.RowHeadersVisible = false;
        }

        /// <summary>
        /// SQL editor: tabs are accepted, lines are not wrapped, drop is allowed, and it is docked
        /// at the top as mForm[0].
        /// </summary>
        private void Create_textBox1(object sender, EventArgs e)
        {
            this.textBox1 = new RichTextBoxEx();

            this.textBox1.Multiline = true;
            this.textBox1.Dock = DockStyle.Fill;

            this.textBox1.AcceptsTab = true;
            this.textBox1.AllowDrop = true;
            this.textBox1.AutoIndent = false;
            this.textBox1.AutoWordSelection = true;
            this.textBox1.BorderStyle = BorderStyle.None;
            this.textBox1.ColorTrack = SystemColors.HotTrack;
            this.textBox1.WordWrap = false;

            // Hooked before the pane is shown, so Ctrl+Enter works as soon as the editor appears.
            this.textBox1.KeyDown += new KeyEventHandler(textBox1_KeyDown);

            DockContent f = new DockContent();
            f.DockPanel = dockPanel;
            f.TabText = strTitle[1];
            f.Controls.Add(this.textBox1);
            f.Show(dockPanel, DockState.DockTop);

            mForm[0] = f;

            SetContextMenuStrip(textBox1);
            // The TextChanged handler is added last, after the context menu has been set.
            this.textBox1.TextChanged += new EventHandler(rt_TextChanged);
        }

        /// <summary>
        /// Ctrl+Enter submits the entire editor text into the result grid. The third argument is
        /// false here and true in the menu commands.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Control == true) && (e.KeyCode == Keys.Return))
            {
                submit_sql(this.dataGridView1, this.textBox1.Text, false);

                // Suppressing the key press stops the Enter from inserting a line break into the
                // SQL.
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Remembers a label passed in, then hooks selection reporting only when the helper, the
        /// result grid and a label all exist. If an owner passes the label before Load, the call
        /// made from Load completes the hookup.
        /// </summary>
        public void Set_SelectionChanged(ToolStripStatusLabel sl = null)
        {
            if (sl != null)
                tssl = sl;

            if (this.ViewHelper != null && this.dataGridView1 != null && tssl != null)
            {
                this.ViewHelper.Set_SelectionChanged(this.dataGridView1, tssl);
            }
        }

        /// <summary>
        /// Returns the selected table name, or an empty string when nothing is selected.
        /// </summary>
        public string SelectedNode()
        {
            if (IsSelectedNode(treeView1) == false)
                return string.Empty;

            return treeView1.SelectedNode.Text;
        }

        public void OpenSqlFile()
        {
            // Parameters are emptied before the file is opened. The form caption becomes whatever
            // the editor's OpenSqlFile returns.
            this.pParamEmpty();

            this.Text = this.textBox1.OpenSqlFile();;
        }

        public void SaveSqlFile()
        {
            this.textBox1.SaveSqlFile();
        }

        /// <summary>
        /// Opens the data source only once the form is visible, so file dialogs and error messages
        /// have the form as their owner.
        /// </summary>
        private void FormDockPanel_Shown(object sender, EventArgs e)
        {
            try
            {
                // ConnectType 4 is file-based. A file whose extension, lower-cased, is ".csv" (for
                // example "Data.CSV") loads straight into the result grid with no tree. Any other
                // extension, or none, goes through GetDBService.
                if (this.dbParam.ConnectType == 4)
                {
                    // csvファイル
                    string sExt = System.IO.Path.GetExtension(dbParam.Database);

                    if (sExt.ToLower() == ".csv")
                    {
                        ArrayList arr = base.GetArrCsvData(this, dbParam.Database);

                        // An empty CSV returns from here, before the error display, the font reset
                        // and InitSql at the end of the method.
                        if (arr.Count < 1)
                            return;

                        DataSet ds = base.ConvertTexttoExcel(arr);

                        if (ds != null)
                        {
                            this.dataGridView1.DataSource = ds.Tables[0]; ;
                            // The caption is taken from the DataSet's Namespace as set by
                            // ConvertTexttoExcel.
                            this.Text = ds.Namespace;
                        }
                    }
                    else
                    {
                        if (dbParam.Database == string.Empty)
                        {
                            // Asks for a file only when no database path was supplied. Cancelling
                            // sets DialogResult to Cancel and returns without connecting.
                            using (OpenFileDialog ofd = new OpenFileDialog())
                            {
                                ofd.FileName = string.Empty;
                                ofd.Filter = Filter;

                                if (ofd.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                                {
                                    DialogResult = DialogResult.Cancel;

                                    return;
                                }

                                dbParam.Database = ofd.FileName;
                            }
                        }

                        if (this.GetDBService() == true)
                        {
                            // The caption is the file name followed by its directory.
                            this.Text = System.IO.Path.GetFileName(dbParam.Database) + "  " + System.IO.Path.GetDirectoryName(dbParam.Database);

                            // If the table list cannot be loaded, the handler returns here and
                            // skips the font and InitSql steps.
                            if (Form_Tree_Data_Load(this.treeView1, this.wSrv.ShowTables()) == false)
                                return;
                        }
                    }
                }
                else if (dbParam.ConnectType == 3)
                {
                    // sqliteファイル
                    if (dbParam.Database == string.Empty)
                    {
                        using (OpenFileDialog ofd = new OpenFileDialog())
                        {
                            ofd.FileName = string.Empty;
                            ofd.Filter = "SQLiteﾌｧｲﾙ(*.db)|*.db";

                            if (ofd.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                            {
                                DialogResult = DialogResult.Cancel;

                                return;
                            }

                            dbParam.Database = ofd.FileName;
                        }
                    }

                    // The type is set to SQLite before GetDBService runs, whatever the caller
                    // placed in DBtype.
                    this.dbParam.DBtype = (int)DBparam.DBT.SQLite;

                    if (this.GetDBService() == true)
                    {
                        this.Text = System.IO.Path.GetFileName(dbParam.Database) + "  " + System.IO.Path.GetDirectoryName(dbParam.Database);

                        if (Form_Tree_Data_Load(this.treeView1, this.wSrv.ShowTables()) == false)
                            return;
                    }
                }
                else
                {
                    if (this.GetDBService() == true)
                    {
                        // For server connections, SetText runs on the editor before the table list
                        // is loaded.
                        this.SetText(this.textBox1);
                        if (Form_Tree_Data_Load(this.treeView1, this.wSrv.ShowTables()) == false)
                            return;
                    }
                 }
            }
            catch (Exception er)
            {
                // Exceptions are stored rather than shown, then displayed once below together with
                // any errors the helpers recorded.
                errinfo.MsgSet(er);
            }

            if(errinfo.IsErr() == true)
                errinfo.MsgShow(this);

            this.textBox1.Font = ColorInfo.fontTextControl;
            // SelectionFont is set as well, so text typed at the caret uses the same font.
            this.textBox1.SelectionFont = ColorInfo.fontTextControl;

            this.textBox1.InitSql();
        }

        #region ToolStripMenuItem

        /// <summary>
        /// Builds a 500-row query for the selected table, with first-column ordering when that item
        /// is checked, then runs it into the result grid.
        /// </summary>
        private void 件データToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            this.textBox1.Text = LimitSelect(treeView1, 500, 先頭カラムでソートToolStripMenuItem.Checked);
        
            SetText(this.textBox1);
            submit_sql(this.dataGridView1, this.textBox1.Text, true);
        }

        /// <summary>
        /// Builds " SELECT ", a newline, the column list from CreateSelectSQL and " FROM
        /// &lt;table&gt;", adding a newline and " order by 1 " when the sort item is checked, then
        /// runs the result.
        /// </summary>
        private void 全データToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            this.textBox1.Text	 = " SELECT " + Environment.NewLine;
            this.textBox1.Text	+= CreateSelectSQL(this.treeView1);
            // The table name is passed through wSrv.TableNameModify, as in every other generated
            // statement in this class.
            this.textBox1.Text	+= " FROM " + this.wSrv.TableNameModify(this.treeView1.SelectedNode.Text);

            if (先頭カラムでソートToolStripMenuItem.Checked == true)
            {
                this.textBox1.Text	+= Environment.NewLine;
                this.textBox1.Text	+= " order by 1 ";
            }

            SetText(this.textBox1);
            submit_sql(this.dataGridView1, this.textBox1.Text, true);
        }

        /// <summary>
        /// Opens formSView1 for the selected table only when GetColumns reports at least one
        /// column.
        /// </summary>
        private void 抽出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            formSView1 f = new formSView1();

            f.strTableName	= treeView1.SelectedNode.Text;
            f.WebService	= this.wSrv;

            if (f.GetColumns() > 0)
            {
                f.CreateSelectControl(this);
                f.CreateSwapRowsandColumns();
                f.Show();
            }
        }

        private void 先頭カラムでソートToolStripMenuItem_Click(object sender, EventArgs e)
        {
            先頭カラムでソートToolStripMenuItem.Checked = !先頭カラムでソートToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Nodes are cleared before the table list is reloaded from the service.
        /// </summary>
        private void ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.treeView1.Nodes.Clear();
            Form_Tree_Data_Load(this.treeView1, this.wSrv.ShowTables());
        }

        /// <summary>
        /// The SQL comes entirely from wSrv.ShowTablesRows and does not depend on the tree
        /// selection.
        /// </summary>
        private void ﾃﾞｰﾀ件数一覧ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.textBox1.Text = wSrv.ShowTablesRows();

            SetText(this.textBox1);
            submit_sql(this.dataGridView1, this.textBox1.Text, true);
        }

        private void toolStripMenuItem8_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            // The count query runs and its single value lands in the result grid.
            string s1 = "select count(*) from " + wSrv.TableNameModify(treeView1.SelectedNode.Text);

            this.textBox1.Text = s1;
        
            SetText(this.textBox1);
            submit_sql(this.dataGridView1, this.textBox1.Text, true);
        }

        private void toolStripMenuItem9_Click(object sender, System.EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            string s1 = wSrv.ShowColumns(treeView1.SelectedNode.Text);
        
            this.textBox1.Text = s1;
            SetText(this.textBox1);
            submit_sql(this.dataGridView1, this.textBox1.Text, true);
        }

        private void 主キーToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            string s1 = wSrv.ShowPrimaryKey(treeView1.SelectedNode.Text);
        
            this.textBox1.Text = s1;
            SetText(this.textBox1);
            submit_sql(this.dataGridView1, this.textBox1.Text, true);
        }

        /// <summary>
        /// Mode 0 creates a table from Excel data, and the CSV handler below passes 1. The tree is
        /// reloaded only when InPortData returns true, so a new table appears there.
        /// </summary>
        private void excelToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            InPort.InPort inp = new InPort.InPort();

            // excel
            if (inp.InPortData(this, this.wSrv, 0) == true)
            {
                this.treeView1.Nodes.Clear();
                Form_Tree_Data_Load(this.treeView1, this.wSrv.ShowTables());
            }
        }

        private void csvToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            InPort.InPort inp = new InPort.InPort();

            // csv
            if (inp.InPortData(this, this.wSrv, 1) == true)
            {
                this.treeView1.Nodes.Clear();
                Form_Tree_Data_Load(this.treeView1, this.wSrv.ShowTables());
            }
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            // PerformClick first runs the 500-row query so the grid shows the data, then the
            // editor is replaced with a where/like template. The template is not executed.
            this.件データToolStripMenuItem.PerformClick();

            this.textBox1.Text = "select * from " + wSrv.TableNameModify(treeView1.SelectedNode.Text);
            this.textBox1.Text += " where    like '%%'";
        }

        private void 全削除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            // After a Yes answer, the DELETE statement is only written into the editor. It runs
            // when the user submits it, for example with Ctrl+Enter.
            if (MessageBox.Show("本当にDELETEするの？", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                this.textBox1.Text = "delete from " + wSrv.TableNameModify(treeView1.SelectedNode.Text);
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (IsSelectedNode(treeView1) == false)
                return;

            // As with DELETE, confirming only places the DROP statement in the editor.
            if (MessageBox.Show("本当にDROPするの？", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                this.textBox1.Text = "drop table " + wSrv.TableNameModify(treeView1.SelectedNode.Text);
            }
        }

        private void excelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both check states are passed through: the double-quotation item starts unchecked and
            // the Not Date item starts checked.
            ExcelInport(treeView1, doublequotationToolStripMenuItem.Checked, NotDateToolStripMenuItem.Checked);
        }

        private void csvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The DataSet item's check state chooses between the DataSet-based and the
            // ArrayList-based CSV import.
            if (dataSetToolStripMenuItem.Checked == true)
                CsvInport(treeView1, doublequotationToolStripMenuItem.Checked, NotDateToolStripMenuItem.Checked);
            else
                CsvArrayListInport(treeView1, doublequotationToolStripMenuItem.Checked, NotDateToolStripMenuItem.Checked);
        }

        private void dataSetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dataSetToolStripMenuItem.Checked = !dataSetToolStripMenuItem.Checked;
        }

        private void excelToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            ExcelUpdate(treeView1);
        }

        private void csvToolStripMenuItem3_Click(object sender, EventArgs e)
        {
            CsvUpDate(treeView1);
        }

        /// <summary>
        /// Puts the editor back at the top and every other tracked pane back on the right. Null
        /// slots are skipped.
        /// </summary>
        private void 全表示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (mForm[0] != null)
                mForm[0].DockState = DockState.DockTop;

	        for(int i=1; i < mForm.Length; i++)
            {
		        if(mForm[i] != null)
            		mForm[i].DockState = DockState.DockRight;
	        }
        }

        private void 非表示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
	        // Hides every tracked pane. The result grid is not in mForm and stays visible.
	        for(int i=0; i < mForm.Length; i++)
            {
		        if(mForm[i] != null)
            		mForm[i].DockState = DockState.Hidden;
	        }
        }

        private void 更新モードToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.ToolStripMenuItem tsmi = sender as System.Windows.Forms.ToolStripMenuItem;

            // The flag and the menu checkmark flip together, and both Opening handlers read that
            // checkmark to show the update items.
            tsmi.Checked = updatemode = !updatemode;

            if (updatemode == true)
            {
                // In update mode the grid is editable and accepts new rows, but row deletion stays
                // disabled.
                this.dataGridView1.AllowUserToAddRows = true;
                this.dataGridView1.AllowUserToDeleteRows = false;
                this.dataGridView1.AllowUserToOrderColumns = true;
                this.dataGridView1.ReadOnly = false;
            }
            else
            {
                this.dataGridView1.AllowUserToAddRows = false;
                this.dataGridView1.AllowUserToDeleteRows = false;
                // Leaving update mode also turns off column reordering, which Create_dataGridView1
                // originally allowed.
                this.dataGridView1.AllowUserToOrderColumns = false;
                this.dataGridView1.ReadOnly = true;
            }
        }

        /// <summary>
        /// Writes the edited result table back through wSrv.BuilderUpdate using the editor's SQL,
        /// then re-runs that SQL and tries to restore the scroll position.
        /// </summary>
        private void dB反映ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.MessageYesNo("更新します。よろしいですか？") != DialogResult.Yes)
                return;

            if (GetDBService() == false)
                return;

            try
            {
                // Saved before the update because the re-query rebinds the grid and resets
                // scrolling.
                int rowIndex = this.dataGridView1.FirstDisplayedScrollingRowIndex;

                using (new CCursor(this))
                {
                    DataSet ds = new DataSet();

                    // The cast requires the grid to be bound to a DataTable, and anything else
                    // throws into the catch. Copy is needed because a DataTable already owned by
                    // another DataSet cannot be added to a second one.
                    ds.Tables.Add(((DataTable)this.dataGridView1.DataSource).Copy());

                    this.wSrv.BuilderUpdate(ds, this.textBox1.Text);
                }

                if (base.IsDBError(this, wSrv, "") == true)
                    return;

                submit_sql(this.dataGridView1, this.textBox1.Text, false);

                // The position is restored only if the row still exists. For example, a saved
                // index of 120 with 100 rows returned leaves the grid at the top.
                if (rowIndex >= 0 && this.dataGridView1.RowCount > rowIndex)
                    this.dataGridView1.FirstDisplayedScrollingRowIndex = rowIndex;

            }
            catch (Exception d)
            {
                errinfo.MsgShow(this, d);
            }
        }

        /// <summary>
        /// Fills the current row from tab-separated clipboard text, which must hold at least as
        /// many fields as the grid has columns.
        /// </summary>
        private void 行ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] scb = Clipboard.GetText().Split(new char[] { '\x009' });

            if (scb.Length < this.dataGridView1.ColumnCount)
                return;

            if (this.dataGridView1.CurrentCell == null)
                return;

            Console.WriteLine(string.Format("LinePaste {0} {1}", scb.Length, this.dataGridView1.ColumnCount));

            // Extra fields are dropped from the front. For example, 5 fields and 3 columns give pi
            // = 2, so columns 0, 1 and 2 take fields 2, 3 and 4.
            int pi = scb.Length - this.dataGridView1.ColumnCount;

            DataGridViewRow scp = this.dataGridView1.Rows[this.dataGridView1.CurrentCell.RowIndex];

            for (int c = 0; c < this.dataGridView1.ColumnCount; c++)
            {
                // Cells holding Byte[] values are left unchanged.
                if (scp.Cells[c].ValueType.Name == "Byte[]")
                {
                }
                else
                    scp.Cells[c].Value = scb[c + pi];
            }
        }
        #endregion

        private void コピーToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.ToolStripMenuItem menuFromSrc = sender as System.Windows.Forms.ToolStripMenuItem;

            // The Tag was set to the menu's source grid in contextMenuStrip2_Opening, so the copy
            // acts on whichever side grid was right-clicked.
            DataGridView dgv = (DataGridView)menuFromSrc.Owner.Tag;
            Console.WriteLine(menuFromSrc.Owner.Tag.ToString());

            if (dgv != null)
            {
                this.ViewHelper.dataGridToClipboard(dgv);
            }
        }

        private void カラム一覧ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Always lists dataGridView1's columns, whichever grid opened the menu.
            this.ViewHelper.OutputColumnsTxt(this.dataGridView1);
        }

        #region STATUS関連
        /// <summary>
        /// Saves the three grid layouts under the same Name keys used in Load, then disposes wSrv
        /// if one was created.
        /// </summary>
        private void FormDockPanel_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if(tssl != null)
                tssl.Text = string.Empty;

            this.ViewHelper.dataGridView_SaveAutoModes(this.dataGridView1.Name, this.dataGridView1);
            this.ViewHelper.dataGridView_SaveAutoModes(this.dataGridView2.Name, this.dataGridView2);
            this.ViewHelper.dataGridView_SaveAutoModes(this.dataGridView3.Name, this.dataGridView3);

            if (wSrv != null) wSrv.Dispose();
        }

        /// <summary>
        /// Shows DB反映 and row paste only while update mode is checked. It also checks the
        /// date-format item when the current column's format string is "G", the general date/time
        /// pattern.
        /// </summary>
        private void contextMenuStrip3_Opening(object sender, CancelEventArgs e)
        {
            System.Windows.Forms.ToolStripMenuItem tsmi = this.contextMenuStrip3.Items["更新モードToolStripMenuItem"] as System.Windows.Forms.ToolStripMenuItem;

            if (tsmi.Checked == true)
            {
                this.contextMenuStrip3.Items["dB反映ToolStripMenuItem"].Visible = true;
                this.contextMenuStrip3.Items["行ToolStripMenuItem"].Visible = true;
            }
            else
            {
                this.contextMenuStrip3.Items["dB反映ToolStripMenuItem"].Visible = false;
                this.contextMenuStrip3.Items["行ToolStripMenuItem"].Visible = false;
            }

            // With no rows or no current cell there is no column to inspect, so only the
            // visibility is updated.
            if(dataGridView1.RowCount < 1 || dataGridView1.CurrentCell == null)
                return;

            errinfo.Clear();

            int colIndex = this.dataGridView1.CurrentCell.ColumnIndex;

            try
            {
                string colName     = this.dataGridView1.Columns[colIndex].Name;

                // The item is looked up by name. If no such item is present, the as-cast yields
                // null and the check is skipped.
                tsmi = (this.contextMenuStrip3.Items["日付フォーマットToolStripMenuItem"] as ToolStripMenuItem);

                if (tsmi != null)
                {
                    if (this.dataGridView1.Columns[colName].DefaultCellStyle.Format == "G")
                        tsmi.Checked = true;
                    else
                        tsmi.Checked = false;
                }
            }
            catch (Exception ev)
            {
                errinfo.MsgShow(this, ev);
            }
        }

        /// <summary>
        /// Applies the same updates as contextMenuStrip3_Opening, on contextMenuStrip3's items and
        /// dataGridView1's current cell.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            System.Windows.Forms.ToolStripMenuItem tsmi = this.contextMenuStrip3.Items["更新モードToolStripMenuItem"] as System.Windows.Forms.ToolStripMenuItem;

            if (tsmi.Checked == true)
            {
                this.contextMenuStrip3.Items["dB反映ToolStripMenuItem"].Visible = true;
                this.contextMenuStrip3.Items["行ToolStripMenuItem"].Visible = true;
            }
            else
            {
                this.contextMenuStrip3.Items["dB反映ToolStripMenuItem"].Visible = false;
                this.contextMenuStrip3.Items["行ToolStripMenuItem"].Visible = false;
            }

            if (dataGridView1.RowCount < 1 || dataGridView1.CurrentCell == null)
                return;

            errinfo.Clear();

            int colIndex = this.dataGridView1.CurrentCell.ColumnIndex;

            try
            {
                string colName     = this.dataGridView1.Columns[colIndex].Name;

                tsmi = (this.contextMenuStrip3.Items["日付フォーマットToolStripMenuItem"] as ToolStripMenuItem);

                if (tsmi != null)
                {
                    if (this.dataGridView1.Columns[colName].DefaultCellStyle.Format == "G")
                        tsmi.Checked = true;
                    else
                        tsmi.Checked = false;
                }
            }
            catch (Exception ev)
            {
                errinfo.MsgShow(this, ev);
            }
        }

        /// <summary>
        /// The source control is captured while the menu opens and kept in Tag, because the copy
        /// handler runs after the menu has closed.
        /// </summary>
        private void contextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            System.Windows.Forms.ContextMenuStrip cms = sender as System.Windows.Forms.ContextMenuStrip;

            cms.Tag = cms.SourceControl;
            Console.WriteLine(cms.SourceControl.Name);
        }
        #endregion

        #region コード

        /// <summary> 
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose( bool disposing )
        {
            // The three context menus are constructed with components, so disposing it releases
            // them. The docked panes and dockPanel are released by base.Dispose through Controls.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 件データToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 全データToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 抽出ToolStripMenuItem;
        /// <summary>
        /// Its Checked state is read by the 500-row and all-data handlers, and Load sets it to
        /// true.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem 先頭カラムでソートToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem テーブル情報ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem ﾃﾞｰﾀ件数一覧ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem 主キーToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem teburuToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem csvToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem 更新処理ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem 全削除ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem インポートToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem csvToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem doublequotationToolStripMenuItem;
        /// <summary>
        /// Passed to both import handlers, and checked by default in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem NotDateToolStripMenuItem;
        /// <summary>
        /// Toggled by its own Click handler, and read by the CSV import to choose the DataSet path.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem dataSetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem アップデートToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem csvToolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem 確認処理ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem キーマッチToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem csvToolStripMenuItem2;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem コピーToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem カラム一覧ToolStripMenuItem;
        /// <summary>
        /// Context menu attached to the result grid. Its update-mode items are shown and hidden by
        /// the Opening handlers.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip3;
        private System.Windows.Forms.ToolStripMenuItem showAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 全表示ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 非表示ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Its checkmark mirrors updatemode, and the Opening handlers read it by name.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem 更新モードToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dB反映ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 行ToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDockPanel));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.件データToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.全データToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.抽出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.先頭カラムでソートToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.テーブル情報ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ﾃﾞｰﾀ件数一覧ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.主キーToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.teburuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.excelToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.csvToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.更新処理ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.全削除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.インポートToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.excelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.csvToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.doublequotationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NotDateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataSetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.アップデートToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.excelToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.csvToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.確認処理ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.キーマッチToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.csvToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.コピーToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.カラム一覧ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.全表示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.非表示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.更新モードToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dB反映ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.行ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.contextMenuStrip3.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.Images.SetKeyName(0, "db_connect_b.ico");
            this.imageList2.Images.SetKeyName(1, "file_sq_b.ico");
            this.imageList2.Images.SetKeyName(2, "file_search_b.ico");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.件データToolStripMenuItem,
            this.全データToolStripMenuItem,
            this.抽出ToolStripMenuItem,
            this.先頭カラムでソートToolStripMenuItem,
            this.toolStripSeparator4,
            this.テーブル情報ToolStripMenuItem,
            this.teburuToolStripMenuItem,
            this.更新処理ToolStripMenuItem,
            this.toolStripSeparator2,
            this.インポートToolStripMenuItem1,
            this.アップデートToolStripMenuItem1,
            this.確認処理ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(160, 236);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // 件データToolStripMenuItem
            // 
            this.件データToolStripMenuItem.Name = "件データToolStripMenuItem";
            this.件データToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.件データToolStripMenuItem.Text = "500件表示";
            this.件データToolStripMenuItem.Click += new System.EventHandler(this.件データToolStripMenuItem_Click);
            // 
            // 全データToolStripMenuItem
            // 
            this.全データToolStripMenuItem.Name = "全データToolStripMenuItem";
            this.全データToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.全データToolStripMenuItem.Text = "全データ";
            this.全データToolStripMenuItem.Click += new System.EventHandler(this.全データToolStripMenuItem_Click);
            // 
            // 抽出ToolStripMenuItem
            // 
            this.抽出ToolStripMenuItem.Name = "抽出ToolStripMenuItem";
            this.抽出ToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.抽出ToolStripMenuItem.Text = "抽出";
            this.抽出ToolStripMenuItem.Click += new System.EventHandler(this.抽出ToolStripMenuItem_Click);
            // 
            // 先頭カラムでソートToolStripMenuItem
            // 
            this.先頭カラムでソートToolStripMenuItem.Name = "先頭カラムでソートToolStripMenuItem";
            this.先頭カラムでソートToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.先頭カラムでソートToolStripMenuItem.Text = "先頭カラムでソート";
            this.先頭カラムでソートToolStripMenuItem.Click += new System.EventHandler(this.先頭カラムでソートToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(156, 6);
            // 
            // テーブル情報ToolStripMenuItem
            // 
            this.テーブル情報ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem,
            this.toolStripSeparator5,
            this.ﾃﾞｰﾀ件数一覧ToolStripMenuItem,
            this.toolStripSeparator7,
            this.toolStripMenuItem8,
            this.toolStripMenuItem9,
            this.主キーToolStripMenuItem});
            this.テーブル情報ToolStripMenuItem.Name = "テーブル情報ToolStripMenuItem";
            this.テーブル情報ToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.テーブル情報ToolStripMenuItem.Text = "ﾃｰﾌﾞﾙの情報";
            // 
            // ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem
            // 
            this.ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem.Name = "ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem";
            this.ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem.Text = "ﾃｰﾌﾞﾙ一覧の再表示";
            this.ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem.Click += new System.EventHandler(this.ﾃｰﾌﾞﾙ一覧の再表示ToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(171, 6);
            // 
            // ﾃﾞｰﾀ件数一覧ToolStripMenuItem
            // 
            this.ﾃﾞｰﾀ件数一覧ToolStripMenuItem.Name = "ﾃﾞｰﾀ件数一覧ToolStripMenuItem";
            this.ﾃﾞｰﾀ件数一覧ToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.ﾃﾞｰﾀ件数一覧ToolStripMenuItem.Text = "ﾃﾞｰﾀ件数一覧";
            this.ﾃﾞｰﾀ件数一覧ToolStripMenuItem.Click += new System.EventHandler(this.ﾃﾞｰﾀ件数一覧ToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(171, 6);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(174, 22);
            this.toolStripMenuItem8.Text = "データ件数";
            this.toolStripMenuItem8.Click += new System.EventHandler(this.toolStripMenuItem8_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(174, 22);
            this.toolStripMenuItem9.Text = "カラムコメント";
            this.toolStripMenuItem9.Click += new System.EventHandler(this.toolStripMenuItem9_Click);
            // 
            // 主キーToolStripMenuItem
            // 
            this.主キーToolStripMenuItem.Name = "主キーToolStripMenuItem";
            this.主キーToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.主キーToolStripMenuItem.Text = "主キー";
            this.主キーToolStripMenuItem.Click += new System.EventHandler(this.主キーToolStripMenuItem_Click);
            // 
            // teburuToolStripMenuItem
            // 
            this.teburuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.excelToolStripMenuItem2,
            this.csvToolStripMenuItem1});
            this.teburuToolStripMenuItem.Name = "teburuToolStripMenuItem";
            this.teburuToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.teburuToolStripMenuItem.Text = "ﾃｰﾌﾞﾙの作成";
            // 
            // excelToolStripMenuItem2
            // 
            this.excelToolStripMenuItem2.Name = "excelToolStripMenuItem2";
            this.excelToolStripMenuItem2.Size = new System.Drawing.Size(101, 22);
            this.excelToolStripMenuItem2.Text = "Excel";
            this.excelToolStripMenuItem2.Click += new System.EventHandler(this.excelToolStripMenuItem2_Click);
            // 
            // csvToolStripMenuItem1
            // 
            this.csvToolStripMenuItem1.Name = "csvToolStripMenuItem1";
            this.csvToolStripMenuItem1.Size = new System.Drawing.Size(101, 22);
            this.csvToolStripMenuItem1.Text = "Csv";
            this.csvToolStripMenuItem1.Click += new System.EventHandler(this.csvToolStripMenuItem1_Click);
            // 
            // 更新処理ToolStripMenuItem
            // 
            this.更新処理ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripSeparator6,
            this.全削除ToolStripMenuItem,
            this.toolStripMenuItem1});
            this.更新処理ToolStripMenuItem.Name = "更新処理ToolStripMenuItem";
            this.更新処理ToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.更新処理ToolStripMenuItem.Text = "SQLの挿入";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(112, 22);
            this.toolStripMenuItem2.Text = "Like";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(109, 6);
            // 
            // 全削除ToolStripMenuItem
            // 
            this.全削除ToolStripMenuItem.Name = "全削除ToolStripMenuItem";
            this.全削除ToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.全削除ToolStripMenuItem.Text = "DELETE";
            this.全削除ToolStripMenuItem.Click += new System.EventHandler(this.全削除ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(112, 22);
            this.toolStripMenuItem1.Text = "DROP";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(156, 6);
            // 
            // インポートToolStripMenuItem1
            // 
            this.インポートToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.excelToolStripMenuItem,
            this.csvToolStripMenuItem,
            this.toolStripSeparator3,
            this.doublequotationToolStripMenuItem,
            this.NotDateToolStripMenuItem,
            this.dataSetToolStripMenuItem});
            this.インポートToolStripMenuItem1.Name = "インポートToolStripMenuItem1";
            this.インポートToolStripMenuItem1.Size = new System.Drawing.Size(159, 22);
            this.インポートToolStripMenuItem1.Text = "インポート";
            // 
            // excelToolStripMenuItem
            // 
            this.excelToolStripMenuItem.Name = "excelToolStripMenuItem";
            this.excelToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.excelToolStripMenuItem.Text = "Excel";
            this.excelToolStripMenuItem.Click += new System.EventHandler(this.excelToolStripMenuItem_Click);
            // 
            // csvToolStripMenuItem
            // 
            this.csvToolStripMenuItem.Name = "csvToolStripMenuItem";
            this.csvToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.csvToolStripMenuItem.Text = "Csv";
            this.csvToolStripMenuItem.Click += new System.EventHandler(this.csvToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(165, 6);
            // 
            // doublequotationToolStripMenuItem
            // 
            this.doublequotationToolStripMenuItem.Name = "doublequotationToolStripMenuItem";
            this.doublequotationToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.doublequotationToolStripMenuItem.Text = "double-quotation";
            // 
            // NotDateToolStripMenuItem
            // 
            this.NotDateToolStripMenuItem.Checked = true;
            this.NotDateToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.NotDateToolStripMenuItem.Name = "NotDateToolStripMenuItem";
            this.NotDateToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.NotDateToolStripMenuItem.Text = "Not Date";
            // 
            // dataSetToolStripMenuItem
            // 
            this.dataSetToolStripMenuItem.Name = "dataSetToolStripMenuItem";
            this.dataSetToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
            this.dataSetToolStripMenuItem.Text = "DataSet";
            this.dataSetToolStripMenuItem.Click += new System.EventHandler(this.dataSetToolStripMenuItem_Click);
            // 
            // アップデートToolStripMenuItem1
            // 
            this.アップデートToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.excelToolStripMenuItem1,
            this.csvToolStripMenuItem3});
            this.アップデートToolStripMenuItem1.Name = "アップデートToolStripMenuItem1";
            this.アップデートToolStripMenuItem1.Size = new System.Drawing.Size(159, 22);
            this.アップデートToolStripMenuItem1.Text = "アップデート";
            // 
            // excelToolStripMenuItem1
            // 
            this.excelToolStripMenuItem1.Name = "excelToolStripMenuItem1";
            this.excelToolStripMenuItem1.Size = new System.Drawing.Size(101, 22);
            this.excelToolStripMenuItem1.Text = "Excel";
            this.excelToolStripMenuItem1.Click += new System.EventHandler(this.excelToolStripMenuItem1_Click);
            // 
            // csvToolStripMenuItem3
            // 
            this.csvToolStripMenuItem3.Name = "csvToolStripMenuItem3";
            this.csvToolStripMenuItem3.Size = new System.Drawing.Size(101, 22);
            this.csvToolStripMenuItem3.Text = "Csv";
            this.csvToolStripMenuItem3.Click += new System.EventHandler(this.csvToolStripMenuItem3_Click);
            // 
            // 確認処理ToolStripMenuItem
            // 
            this.確認処理ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.キーマッチToolStripMenuItem,
            this.csvToolStripMenuItem2});
            this.確認処理ToolStripMenuItem.Enabled = false;
            this.確認処理ToolStripMenuItem.Name = "確認処理ToolStripMenuItem";
            this.確認処理ToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.確認処理ToolStripMenuItem.Text = "コンペア";
            // 
            // キーマッチToolStripMenuItem
            // 
            this.キーマッチToolStripMenuItem.Name = "キーマッチToolStripMenuItem";
            this.キーマッチToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.キーマッチToolStripMenuItem.Text = "Excel";
            // 
            // csvToolStripMenuItem2
            // 
            this.csvToolStripMenuItem2.Name = "csvToolStripMenuItem2";
            this.csvToolStripMenuItem2.Size = new System.Drawing.Size(101, 22);
            this.csvToolStripMenuItem2.Text = "Csv";
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.コピーToolStripMenuItem1,
            this.カラム一覧ToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(125, 48);
            this.contextMenuStrip2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip2_Opening);
            // 
            // コピーToolStripMenuItem1
            // 
            this.コピーToolStripMenuItem1.Name = "コピーToolStripMenuItem1";
            this.コピーToolStripMenuItem1.Size = new System.Drawing.Size(124, 22);
            this.コピーToolStripMenuItem1.Text = "コピー";
            this.コピーToolStripMenuItem1.Click += new System.EventHandler(this.コピーToolStripMenuItem1_Click);
            // 
            // カラム一覧ToolStripMenuItem
            // 
            this.カラム一覧ToolStripMenuItem.Name = "カラム一覧ToolStripMenuItem";
            this.カラム一覧ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            this.カラム一覧ToolStripMenuItem.Text = "カラム一覧";
            this.カラム一覧ToolStripMenuItem.Click += new System.EventHandler(this.カラム一覧ToolStripMenuItem_Click);
            // 
            // contextMenuStrip3
            // 
            this.contextMenuStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.更新モードToolStripMenuItem,
            this.dB反映ToolStripMenuItem,
            this.行ToolStripMenuItem});
            this.contextMenuStrip3.Name = "contextMenuStrip3";
            this.contextMenuStrip3.Size = new System.Drawing.Size(141, 98);
            this.contextMenuStrip3.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip3_Opening);
            // 
            // showAllToolStripMenuItem
            // 
            this.showAllToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.全表示ToolStripMenuItem,
            this.非表示ToolStripMenuItem});
            this.showAllToolStripMenuItem.Name = "showAllToolStripMenuItem";
            this.showAllToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.showAllToolStripMenuItem.Text = "ﾄﾞｯｷﾝｸﾞ表示";
            // 
            // 全表示ToolStripMenuItem
            // 
            this.全表示ToolStripMenuItem.Name = "全表示ToolStripMenuItem";
            this.全表示ToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.全表示ToolStripMenuItem.Text = "全表示";
            this.全表示ToolStripMenuItem.Click += new System.EventHandler(this.全表示ToolStripMenuItem_Click);
            // 
            // 非表示ToolStripMenuItem
            // 
            this.非表示ToolStripMenuItem.Name = "非表示ToolStripMenuItem";
            this.非表示ToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.非表示ToolStripMenuItem.Text = "非表示";
            this.非表示ToolStripMenuItem.Click += new System.EventHandler(this.非表示ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(137, 6);
            // 
            // 更新モードToolStripMenuItem
            // 
            this.更新モードToolStripMenuItem.Name = "更新モードToolStripMenuItem";
            this.更新モードToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.更新モードToolStripMenuItem.Text = "更新モード";
            this.更新モードToolStripMenuItem.Click += new System.EventHandler(this.更新モードToolStripMenuItem_Click);
            // 
            // dB反映ToolStripMenuItem
            // 
            this.dB反映ToolStripMenuItem.Name = "dB反映ToolStripMenuItem";
            this.dB反映ToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.dB反映ToolStripMenuItem.Text = "DB反映";
            this.dB反映ToolStripMenuItem.Click += new System.EventHandler(this.dB反映ToolStripMenuItem_Click);
            // 
            // 行ToolStripMenuItem
            // 
            this.行ToolStripMenuItem.Name = "行ToolStripMenuItem";
            this.行ToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
            this.行ToolStripMenuItem.Text = "行 Paste";
            this.行ToolStripMenuItem.Click += new System.EventHandler(this.行ToolStripMenuItem_Click);
            // 
            // FormDockPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 383);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormDockPanel";
            this.Text = "DBBrowser";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDockPanel_FormClosing);
            this.Load += new System.EventHandler(this.FormDockPanel_Load);
            this.Shown += new System.EventHandler(this.FormDockPanel_Shown);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.contextMenuStrip3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
