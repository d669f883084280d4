/*
 * Lists the public methods that .NET assemblies define, one grid row per method, either for every
 * .exe and .dll in a chosen folder or for a single chosen file. Load sets the inherited database
 * parameters, adds two toolbar buttons and opens the folder dialog at once. Both paths build a
 * fresh table with CreateTable, fill it through GetAssembly and hand it to the inherited grid
 * through DTable and SetDataGridView. The last folder and file chosen are saved in the ini file
 * under this form's Name, so each dialog reopens at the previous choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Data;
using System.Windows.Forms;

using SysKobo;
using SysKobo.Forms;
using SysKobo.Stdlib;
using SysKobo.DBService;

using UseDBAccess.USuccession;


namespace UseDBAccess.UForm
{
    public class formView7 : Succession03
    {
        #region 定義
        /// <summary>
        /// These are built in Load, not by the designer, and are appended after the inherited
        /// toolbar items.
        /// </summary>
        private ToolStripSeparator toolStripSeparatorO1;
        private ToolStripSeparator toolStripSeparatorO2;
        private ToolStripButton toolStripButtonO1;
        private ToolStripButton toolStripButtonO2;

        private System.ComponentModel.IContainer components;
        #endregion

        public formView7()
        {
            InitializeComponent();

            if (DesignMode)
            {
                return;
            }
        }

        /// <summary>
        /// Appends one row for each public method on each type of the assembly at FileName. Any
        /// exception, such as a file that is not a .NET assembly, silently ends work on that file,
        /// and any rows already added stay in dt.
        /// </summary>
        private void GetAssembly(DataTable dt, String FileName)
        {
            try
            {
                Assembly asm = Assembly.LoadFrom(FileName);
                if (asm == null)
                {
                    this.MessageInfo("アプリケーションファイルが見つかりません。");
                    return;
                }
                Type[] types = asm.GetTypes();
                foreach (Type type in types)
                {
                    // GetMethods with no flags returns public instance and static methods,
                    // including inherited ones.
                    MethodInfo[] methods = type.GetMethods();
                    string szFileName = System.IO.Path.GetFileName(FileName);
                    foreach (MethodInfo method in methods)
                    {
                        // Inherited methods belong to another module, so their Module.Name differs
                        // from this file's name and they are dropped; only methods defined in this
                        // file are listed.
                        if (szFileName == method.Module.Name)   // 拡張子を含む汎用モジュール名
                        {
                            // The eight values fill the columns by position, so their order must
                            // match the column order in CreateTable.
                            dt.Rows.Add(szFileName,      // 汎用モジュール名
                                        method.Name,    // メソッド名
                                        method.ToString(),    // メソッド名
                                        method.Attributes,    // メソッドの属性
                                        type.FullName,      // このメンバの完全限定名
                                        type.DeclaringType, // このメンバを宣言するクラス
                                        type.BaseType,   // 直接の継承元
                                        type.Attributes     // クラスの属性
                                        );
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void formView7_Load(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            // Same connection, replacement-parameter and AccessLogOut setup as the other
            // Succession03 screens, done before the toolbar is built.
            this.MenuLevel = Sta.MenuLevel;
            SetDBMS(dbsvex.SetDBParam(this, "orcl_rentanex"), dbsvex.SetDBParam(this, "errorlog"));
            this.SetReplaceParams(new object[] { Public.ps_user_id, Public.ps_user_pass, Public.ps_department, Public.ps_professioncode, Public.ps_patientno });

            AccessLogOut = iniFile.GetIniBool(Application.ProductName, "AccessLogOut", true);

            toolStripButtonO1 = new ToolStripButton();
            toolStripButtonO2 = new ToolStripButton();
            toolStripSeparatorO1 = new ToolStripSeparator();
            toolStripSeparatorO2 = new ToolStripSeparator();

            toolStripButtonO1.Alignment = ToolStripItemAlignment.Left;
            toolStripButtonO1.Image = Properties.Resources.Print;
            toolStripButtonO1.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonO1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonO1.Name = "toolStripButtonO1";
            toolStripButtonO1.Size = new System.Drawing.Size(72, 36);
            toolStripButtonO1.Text = "フォルダ検索";
            toolStripButtonO1.Click += new EventHandler(button01_Click);

            toolStripButtonO2.Alignment = ToolStripItemAlignment.Left;
            toolStripButtonO2.Image = Properties.Resources.Print;
            toolStripButtonO2.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButtonO2.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonO2.Name = "toolStripButtonO2";
            toolStripButtonO2.Size = new System.Drawing.Size(72, 36);
            toolStripButtonO2.Text = "ファイル選択";
            toolStripButtonO2.Click += new EventHandler(button02_Click);

            toolStripSeparatorO1.Alignment = ToolStripItemAlignment.Left;
            toolStripSeparatorO1.Name = "toolStripSeparatorO1";
            toolStripSeparatorO1.Size = new System.Drawing.Size(6, 31);

            toolStripSeparatorO2.Alignment = ToolStripItemAlignment.Left;
            toolStripSeparatorO2.Name = "toolStripSeparatorO2";
            toolStripSeparatorO2.Size = new System.Drawing.Size(6, 31);

            // Left alignment with AddRange places separator, folder button, separator and file
            // button after the existing items, in that order.
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripSeparatorO1, toolStripButtonO1, toolStripSeparatorO2, toolStripButtonO2 });

            // When the form is hosted as a child control rather than as a top-level window, the
            // inherited toolStripButton2 is hidden.
            if(!this.TopLevel)  toolStripButton2.Visible = false;

            // The folder dialog opens while the form loads; if the user cancels, the grid is left
            // as it was.
            GetAsmList();
        }

        /// <summary>
        /// Lets the user pick a folder, then lists every .exe and .dll directly inside it through
        /// GetAssembly and replaces the grid contents with the result.
        /// </summary>
        private void GetAsmList()
        {
            string dirPath = string.Empty;
            using (FolderBrowserDialog DirectoryBrowserDialog = new FolderBrowserDialog())
            {
                DirectoryBrowserDialog.Description = "フォルダを選択して下さい。";
                // Starts from the folder stored last time; the ini read yields an empty string
                // when nothing has been stored yet.
                DirectoryBrowserDialog.SelectedPath = iniFile.GetIniString(this.Name, "SelectedPath", "");
                DirectoryBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                DirectoryBrowserDialog.ShowNewFolderButton = false;

                //ダイアログを表示し、戻り値がOKの場合は選択したディレクトリを表示する
                if (DirectoryBrowserDialog.ShowDialog(this) == DialogResult.OK)
                {
                    dirPath = DirectoryBrowserDialog.SelectedPath;

                    // The folder is saved only when the user confirms with OK.
                    iniFile.WriteIniString(this.Name, "SelectedPath", dirPath);
                }
            }
            // Cancelling leaves dirPath empty, so the method returns before the grid is touched.
            if (dirPath == string.Empty) return;

            DataTable dt = CreateTable();

            // The patterns are run as two separate passes, so all .exe rows come before all .dll
            // rows.
            string[] files = { "*.exe", "*.dll" };
            foreach (string file in files)
            {
                DirectoryInfo Folder = new DirectoryInfo(dirPath);
                // TopDirectoryOnly means subfolders are not searched.
                FileInfo[] Items = Folder.GetFiles(file, SearchOption.TopDirectoryOnly);

                foreach (FileInfo Item in Items)
                {
                    // This is a substring test on the full path, so any file whose path contains
                    // this name is skipped before it is loaded.
                    if (Item.FullName.IndexOf("PegasusImaging.WinForms.TwainPro4.dll") >= 0) continue;

                    Console.WriteLine(Item.FullName);
                    GetAssembly(dt, Item.FullName);
                }
            }

            // The new table replaces the old one instead of being merged, and SetDataGridView then
            // displays it.
            this.DTable = dt;
            this.SetDataGridView("");

        }

        private void button01_Click(object sender, EventArgs e)
        {
            GetAsmList();
        }

        /// <summary>
        /// Builds an empty table with eight string columns. Their order is the positional contract
        /// that Rows.Add in GetAssembly depends on.
        /// </summary>
        private DataTable CreateTable()
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("ファイル名", typeof(System.String));     // 汎用モジュール名
            dt.Columns.Add("Method", typeof(System.String));              // メソッド名
            dt.Columns.Add("名前", typeof(System.String));           // メソッド名
            dt.Columns.Add("Method属性", typeof(System.String));        // メソッドの属性
            dt.Columns.Add("完全限定名", typeof(System.String));  // このメンバの完全限定名
            dt.Columns.Add("このメンバを宣言するクラス", typeof(System.String));  // このメンバを宣言するクラス
            dt.Columns.Add("直接の継承元", typeof(System.String));        // 直接の継承元
            dt.Columns.Add("属性", typeof(System.String));           // クラスの属性

            return dt;
        }

        private void button02_Click(object sender, EventArgs e)
        {
            string FileName = string.Empty;
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                //OpenFileDialogクラスのインスタンスを作成
                openFileDialog1.Filter = "ﾌｧｲﾙ(*.exe;*.com;*.dll)|*.exe;*.com;*.dll";
                // Preselects the file chosen last time, or an empty name when none is stored.
                openFileDialog1.FileName = iniFile.GetIniString(this.Name, "FileName", "");

                //ダイアログを表示し、戻り値がOKの場合は選択したファイル名を表示する
                if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    FileName = openFileDialog1.FileName;
                    iniFile.WriteIniString(this.Name, "FileName", FileName);
                }
            }
            // Cancelling leaves FileName empty and returns without changing the grid.
            if (FileName == string.Empty) return;    // ファイル名がnullの場合処理を抜ける

            DataTable dt = CreateTable();
            // Only this one file is read, so the folder scan's skipped name does not apply here;
            // the dialog filter also offers .com files.
            GetAssembly(dt, FileName);

            this.DTable = dt;
            this.SetDataGridView("");

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formView7));
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Size = new System.Drawing.Size(711, 369);
            // 
            // formView7
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(711, 400);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "formView7";
            this.Text = "Assembly";
            this.Load += new System.EventHandler(this.formView7_Load);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
