/*
 * Builds a launcher panel: a left column of seven tab pages filled with a grid of buttons, and a
 * right pane that shows a portal page, either in an embedded browser control or by moving an
 * external browser's window into the pane. On load it reads launcher rows and a per-tab button
 * count from the database, creates the tabs and buttons, then gives each button its text from the
 * settings file or, when that is blank, from the database row whose SID equals the button's index.
 * A click resolves a parameter set for the button and then opens a URL in a new browser tab,
 * starts a program (optionally handing its window to the owner form), or loads a class from an
 * assembly and calls a method that may return a tab page for the main form. Buttons with menu
 * titles get a drop-down menu whose entries pick one element of each multi-valued parameter. Tab
 * names, the selected tab, the portal URL and dropped files are written back to the settings file.
 */
using DBBrowser.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using SysKobo;
using SysKobo.Controls.DataGridMenu;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;
using UseDBAccess;
using UseDBAccess.UForm;

namespace SecondaryUse.UControl
{
	/// <summary>
	/// Relies on formBase for iniFile, Owner, thisOwnerForms and tabCon, which the methods below
	/// read but never assign.
	/// </summary>
	internal class UserControl05 : formBase
	{
		/// <summary>
		/// Data service connection opened on load and passed to GetLauncherData.
		/// </summary>
		private SysKobo.DBService.websqlcmd wSrv;

		/// <summary>
		/// Separator for every multi-valued string here: tab names and images, enable rules, menu
		/// titles, program paths, options and menu item tags.
		/// </summary>
		private const char delimiter = '^';

		private const string strNoExeFileMsg = " ファイルがありません！";

		public ToolStripStatusLabel toolLabel;

		/// <summary>
		/// Tables[0] holds the launcher rows keyed by SID, Tables[1] the parameter row for the
		/// per-tab button count; replaced on load, and null there if the query fails.
		/// </summary>
		private System.Data.DataSet gdSet = new System.Data.DataSet();

		/// <summary>
		/// All buttons of all tabs in one array; button j sits on tab j / nPageItem in row j %
		/// nPageItem, and j is also its SID and its settings key suffix.
		/// </summary>
		private Button[] bt;

		private TabPage[] tp;

		/// <summary>
		/// Embedded portal viewers, created lazily by UserBrowserNavigate and reused on later
		/// navigations.
		/// </summary>
		private UserBrowser portalBrowser;
		private UserWebView2 portalWebView2;

		/// <summary>
		/// PortalURL from the application settings; when empty, the home URL falls back to
		/// Sta.PortalURL in Load and on a pane click.
		/// </summary>
		private string constURL = string.Empty;

		/// <summary>
		/// Buttons per tab; the grid holds seven times this many, and the value must be final
		/// before UserControl5_Init runs.
		/// </summary>
		private int nPageItem = 20;

		private IContainer components;

		private SplitContainer splitContainer1;

		private TabControl tabControl1;

		private TabPage tabPage1;

		private TabPage tabPage2;

		private ContextMenuStrip contextMenuStrip1;

		private ToolStripMenuItem 常に手前に表示するToolStripMenuItem;

		private TabPage tabPage3;

		private TabPage tabPage4;

		private TabPage tabPage5;

		private ToolStripMenuItem 初期表示画面の変更ToolStripMenuItem;

		private ToolStripMenuItem タブの名前変更ToolStripMenuItem;

		private ToolStripMenuItem tOPを表示ToolStripMenuItem;

		private TabPage tabPage6;

		private ToolTip toolTip1;

		private TabPage tabPage7;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripMenuItem タブメニューの非表示ToolStripMenuItem;

		public UserControl05()
		{
			this.InitializeComponent();
			base.DesignMode.Equals(true);
		}

		/// <summary>
		/// Builds the tab headings and the button grid, so it runs after nPageItem is final.
		/// Example with nPageItem 20: 140 buttons, and button 45 goes to tab 2, row 5, at y = 45 +
		/// 33 * 5 = 210.
		/// </summary>
		private void UserControl5_Init()
		{
			this.tp = new TabPage[]
			{
				this.tabPage1,
				this.tabPage2,
				this.tabPage3,
				this.tabPage4,
				this.tabPage5,
				this.tabPage6,
				this.tabPage7
			};
			this.bt = new Button[this.nPageItem * 7];
			int nRow = 0;
			base.strAppName = base.Name;
			this.constURL = Tool.GetAppSettings("PortalURL", "", false);
			this.tabControl1.ImageList = base.ImageListToSize(16);
			// Default tab names and image indexes come from Sta as '^'-joined lists, overridden
			// per tab by settings keys TABPAGEi and TABIMAGEi; index i reads both lists, so each
			// needs at least seven entries.
			string[] strTabNames = UseDBAccess.Sta.LManu.Split(new char[]
			{
				delimiter
			});
			string[] strTabImages = UseDBAccess.Sta.LImage.Split(new char[]
			{
				delimiter
			});
			for (int i = 0; i < this.tp.Length; i++)
			{
				// A large heading label at the top of each page; the buttons start below it at y =
				// 45.
				Label label = new Label();
				this.tp[i].Controls.Add(label);
				label.Location = new Point(6, 12);
				label.Text = this.iniFile.GetIniString(base.strAppName, "TABPAGE" + i.ToString(), strTabNames[i]);
				label.Size = new Size(210, 27);
				label.AutoSize = true;
				label.Name = "label" + i.ToString();
				label.Font = new Font("MS UI Gothic", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 128);
				label.Tag = label.Name;
				if (strTabNames.Length >= i)
				{
					this.tp[i].Text = label.Text;
					this.tp[i].ImageIndex = this.iniFile.GetIniInt(base.strAppName, "TABIMAGE" + i.ToString(), Tool.atoi(strTabImages[i]));
				}
			}
			for (int j = 0; j < this.bt.Length; j++)
			{
				nRow = j % this.nPageItem;
				Button button = new Button();
				this.tp[j / this.nPageItem].Controls.Add(button);
				button.Location = new Point(6, 45 + 33 * nRow);
				button.Name = "button" + j.ToString();
				button.Size = new Size(210, 27);
				button.TabIndex = j;
				button.UseVisualStyleBackColor = true;
				this.bt[j] = button;
			}
			ColorInfo.SetFormColor(this, this.iniFile, false);
		}

		/// <summary>
		/// Runs two queries in one fill: launcher rows whose SID fits the current grid (0 to
		/// nPageItem * 7 - 1), at or below the user's menu level, narrowed by GetSQL_Where and
		/// joined to their enabled action title; and the lmenu_cnt parameter row. On a service
		/// error it shows the message and returns null.
		/// </summary>
		private System.Data.DataSet GetLauncherData(SysKobo.DBService.websqlcmd wSrv)
		{
			string[] strSQL = new string[2];
			strSQL[0] = string.Format("select a.* , b.title from DBB_LAUNCHER{0} a ", dbsvex.GetDBKbn());
			strSQL[0] += " left join dbb_action b on b.method = a.method and b.options = a.options and b.umuflg = 1 ";
			strSQL[0] += " where a.SID >= 0  and  a.SID < " + (this.nPageItem * 7).ToString();
			// IntPtr.Size is 8 in a 64-bit process, so a row with App 64 is read only there, App
			// 32 only in a 32-bit process, and App 0 in both.
			strSQL[0] += " and ( a.App = 0 or a.App = " + ((IntPtr.Size == 8) ? "64" : "32") + " ) ";
			strSQL[0] += " and a.MLEVEL <= " + Sta.MenuLevel;
			strSQL[0] += base.GetSQL_Where(wSrv);
			strSQL[1] = string.Format(" select * from DBB_PARAM{0} where PKEY = 'lmenu_cnt' ", dbsvex.GetDBKbn());
			System.Data.DataSet result = wSrv.fill(strSQL);
			if (dbsvex.IsServiceError(wSrv))
			{
				errinfo.MsgShow(base.Owner, wSrv);
				return null;
			}
			errinfo.WarningLog(this, Sta.ToStringParam2(), MethodBase.GetCurrentMethod().Name);
			return result;
		}

		/// <summary>
		/// Decides whether a launcher row may be used. A null row is never enabled; an enable value
		/// with fewer than two '^' parts always is. In mode 1 every listed path, after
		/// Tool.PathReplace, must exist: '1^a^b' is enabled only when both a and b exist. Any other
		/// mode leaves the row enabled.
		/// </summary>
		private bool IsEnableButton(Button bt, DataRow dr)
		{
			bool result;
			if (dr == null)
			{
				result = false;
			}
			else
			{
				string[] strEnable = dr["enable"].ToString().Split(new char[]
				{
					delimiter
				});
				if (strEnable.Length < 2)
				{
					result = true;
				}
				else
				{
					bool bExists = true;
					int nMode = Tool.atoi(strEnable[0]);
					if (nMode == 1)
					{
						for (int i = 1; i < strEnable.Length; i++)
						{
							string strPath = Tool.PathReplace(strEnable[i]);
							if (!File.Exists(strPath))
							{
								bExists = false;
								break;
							}
						}
					}
					if (bExists)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Applies a database row to a button unless bNoFile is set, in which case the button is
		/// left untouched. A disabled button returns early and gets no tooltip or menu.
		/// </summary>
		private void SetButton(Button bt, System.Data.DataRow dr, bool bNoFile)
		{
			if (!bNoFile)
			{
				bt.Text = dr["TEXT"].ToString();
				if (dr["enable"].ToString() != string.Empty)
				{
					bt.Enabled = this.IsEnableButton(bt, dr);
					if (!bt.Enabled)
					{
						return;
					}
				}
				if (dr["TOOLTIP"].ToString() != string.Empty)
				{
					this.toolTip1.SetToolTip(bt, dr["TOOLTIP"].ToString());
				}
				// A non-empty menutitle turns the button into a menu button: the click handler
				// attached earlier by SetButtonEvent is removed and a left press opens the menu
				// instead. Each item is tagged 'sid^index', e.g. '12^2' for the third title of SID
				// 12, which tsmiAppUser_Click splits to find the row and the entry.
				if (dr["menutitle"].ToString() != string.Empty)
				{
					bt.Click -= this.button3_Click;
					string[] strMenuTitles = dr["menutitle"].ToString().Split(new char[]
					{
						delimiter
					});
					ContextMenuStrip contextMenuStrip = null;
					contextMenuStrip = new ContextMenuStrip();
					contextMenuStrip.Name = "SyskoboReportMenuStrip" + dr["sid"].ToString();
					contextMenuStrip.AutoSize = true;
					for (int i = 0; i < strMenuTitles.Length; i++)
					{
						ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(strMenuTitles[i]);
						toolStripMenuItem.Name = strMenuTitles[i];
						toolStripMenuItem.Tag = dr["sid"].ToString() + delimiter + i.ToString();
						toolStripMenuItem.Visible = true;
						toolStripMenuItem.Click += this.tsmiAppUser_Click;
						contextMenuStrip.Items.Add(toolStripMenuItem);
					}
					bt.MouseDown += this.button_MouseDown;
					bt.ContextMenuStrip = contextMenuStrip;
				}
			}
		}

		/// <summary>
		/// Loads the assembly named by lp.strPrg, creates class strClass[nIndex] through its public
		/// parameterless constructor and calls strMethod[nIndex] with one MenuParam built from this
		/// control's owner, tab control, status label and lp. A non-null return must be a TabPage;
		/// it is added to the main tab control, as a duplicate only when nTabDup &gt; 0. Returns
		/// false after a message when the file, class or method is not found.
		/// </summary>
		private bool MethodInvoke(LParam lp, int nIndex)
		{
			lp.strPrg = Tool.PathReplace(lp.strPrg);
			Assembly assembly = this.LoadFromDll(lp.strPrg);
			if (assembly == null)
			{
				errinfo.MsgShow(base.Owner, "アプリケーションファイルが見つかりません。");
				return false;
			}
			Type type = assembly.GetType(lp.strClass[nIndex]);
			if (type == null)
			{
				errinfo.MsgShow(base.Owner, "Classの読み込みに失敗しました。");
				return false;
			}
			ConstructorInfo constructorInfo = type.GetConstructor(Type.EmptyTypes);
			object objInstance = constructorInfo.Invoke(new object[0]);
			MethodInfo method = type.GetMethod(lp.strMethod[nIndex]);
			if (method == null)
			{
				errinfo.MsgShow(base.Owner, "メソッドの読み込みに失敗しました。");
				return false;
			}
			SysKobo.Controls.DataGridMenu.MenuParam param = new SysKobo.Controls.DataGridMenu.MenuParam(this.thisOwnerForms, this.tabCon, null, lp.strTitle, lp.strParam, lp.strOptions, this.toolLabel, 0, false);
			param.bHideOwner = lp.bHideMain;
			object objTabPage = method.Invoke(objInstance, new object[]
			{
				param
			});
			if (objTabPage != null)
			{
				Sta.MainFormTabAdd((TabPage)objTabPage, this.tabCon, lp.nTabDup > 0);
			}
			return true;
		}

		/// <summary>
		/// Hands a started program to the owner form's public ShowInForm method, found by
		/// reflection and called with a title, a tooltip and the process. With no window title it
		/// waits up to lp.nInForm ms for the started process to go idle and passes that process.
		/// With a window title it waits up to nInForm ms for the started process to exit, then
		/// finds a process by that title through UsePublic.GetProcessId and passes that one
		/// instead.
		/// </summary>
		private bool ShowInForm(Process p, LParam lp, Button bt, string strWTitle)
		{
			bool result = false;
			try
			{
				if (strWTitle == string.Empty)
				{
					if (p != null)
					{
						p.WaitForInputIdle(lp.nInForm);
						MethodInfo method = this.thisOwnerForms.GetType().GetMethod("ShowInForm");
						if (method != null)
						{
							// Menu entries pass no button, so lp's title and tooltip are used; a
							// plain button passes its own text and tooltip. The result is the
							// negation of the owner's return value.
							if (bt == null)
							{
								result = !(bool)method.Invoke(this.thisOwnerForms, new object[]
								{
									lp.strTitle,
									lp.strtooltip,
									p
								});
							}
							else
							{
								result = !(bool)method.Invoke(this.thisOwnerForms, new object[]
								{
									bt.Text,
									this.toolTip1.GetToolTip(bt),
									p
								});
							}
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					p.WaitForExit(lp.nInForm);
					result = true;
				}
			}
			catch
			{
				// Any failure in the first stage sets result true, so in title mode the search by
				// window title still runs.
				result = true;
			}
			if (result && strWTitle != string.Empty)
			{
				int processId = UsePublic.GetProcessId(this, strWTitle, lp.nInForm, lp.nInLoop, null);
				if (processId >= 0)
				{
					p = Process.GetProcessById(processId);
					if (p != null)
					{
						if (!p.HasExited)
						{
							p.WaitForInputIdle(lp.nInForm);
							MethodInfo method = this.thisOwnerForms.GetType().GetMethod("ShowInForm");
							if (method != null)
							{
								if (bt == null)
								{
									result = !(bool)method.Invoke(this.thisOwnerForms, new object[]
									{
										lp.strTitle,
										lp.strtooltip,
										p
									});
								}
								else
								{
									result = !(bool)method.Invoke(this.thisOwnerForms, new object[]
									{
										bt.Text,
										this.toolTip1.GetToolTip(bt),
										p
									});
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// True when the current Windows user is in the built-in Administrators role; callers then
		/// start programs with the RunAs verb.
		/// </summary>
		private bool IsAdministrator()
		{
			WindowsIdentity current = WindowsIdentity.GetCurrent();
			WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
			return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
		}

		/// <summary>
		/// Runs one entry of a menu button. The tag 'sid^entry' names the button, whose index
		/// equals its SID, and the entry; parameters come from that button's settings, or from its
		/// database row when the settings name no program.
		/// </summary>
		public void tsmiAppUser_Click(object sender, EventArgs e)
		{
			try
			{
				using (new SysKobo.Stdlib.CCursor(base.Owner))
				{
					ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
					string[] strTag = toolStripMenuItem.Tag.ToString().Split(new char[]
					{
						delimiter
					});
					LParam lParam = new LParam();
					lParam.GetIniString(this.bt[Tool.atoi(strTag[0])], base.strAppName, this.iniFile.iniFileName);
					// The duplicate-tab check uses the title loaded for the whole button, before
					// the entry's own title replaces it below.
					if (lParam.nTabDup < 1 && Sta.MainFormTabFind(lParam.strTitle, this.tabCon) != null)
					{
						return;
					}
					if (string.IsNullOrEmpty(lParam.strPrg))
					{
						System.Data.DataTable dataTable = this.gdSet.Tables[0];
						dataTable.PrimaryKey = new DataColumn[]
						{
							dataTable.Columns["SID"]
						};
						lParam.GetMasterParam(dataTable.Rows.Find(strTag[0]));
					}
					// Each multi-valued parameter yields its element at nEntry, and a shorter
					// array gives an empty string; an empty program then ends the click silently.
					// Example: with entry 2 and only two window titles, strWTitle is empty.
					int nEntry = Tool.atoi(strTag[1]);
					lParam.strTitle = ((lParam.strMTitle.Length > nEntry) ? lParam.strMTitle[nEntry] : string.Empty);
					lParam.strPrg = ((lParam.strMPrg.Length > nEntry) ? lParam.strMPrg[nEntry] : string.Empty);
					lParam.strParam = ((lParam.strMParam.Length > nEntry) ? lParam.strMParam[nEntry] : string.Empty);
					string strWTitle = (lParam.strWTitle.Length > nEntry) ? lParam.strWTitle[nEntry] : string.Empty;
					string strMethod = (lParam.strMethod.Length > nEntry) ? lParam.strMethod[nEntry] : string.Empty;
					string strClass = (lParam.strClass.Length > nEntry) ? lParam.strClass[nEntry] : string.Empty;
					if (string.IsNullOrEmpty(lParam.strPrg))
					{
						return;
					}
					// Any program text containing 'http', in any case, opens as a browser tab;
					// otherwise a missing method or class means start a process, and both present
					// means MethodInvoke with the same entry index.
					if (lParam.strPrg.ToLower().IndexOf("http") >= 0)
					{
						this.ShowWebBrowser(lParam.strTitle, lParam);
					}
					else if (string.IsNullOrEmpty(strMethod) || string.IsNullOrEmpty(strClass))
					{
						ProcessStartInfo processStartInfo = new ProcessStartInfo();
						// RunAs is requested for rows marked OtherUser and whenever the user is
						// already an administrator.
						if (lParam.OtherUser > 0 || this.IsAdministrator())
						{
							processStartInfo.Verb = "RunAs";
						}
						// IsProgramFiles must run before FileName is set, because it rewrites
						// strPrg, strParam and WorkingDirectory, and it ends the click when the
						// program file is missing.
						if (!this.IsProgramFiles(lParam))
						{
							return;
						}
						processStartInfo.FileName = lParam.strPrg;
						processStartInfo.Arguments = lParam.strParam;
						processStartInfo.ErrorDialogParentHandle = base.Owner.Handle;
						processStartInfo.WorkingDirectory = lParam.WorkingDirectory;
						Process process = Process.Start(processStartInfo);
						errinfo.WarningLog(base.Owner, processStartInfo.FileName + " " + processStartInfo.Arguments, MethodBase.GetCurrentMethod().Name);
						// A positive nInForm passes the started program on to ShowInForm; with
						// npExit set the owner form closes right after the launch.
						if (lParam.nInForm > 0)
						{
							IntPtr handle = process.Handle;
							this.ShowInForm(process, lParam, null, strWTitle);
						}
						if (lParam.npExit > 0 && this.thisOwnerForms != null)
						{
							this.thisOwnerForms.Close();
						}
					}
					else if (!this.MethodInvoke(lParam, nEntry))
					{
						return;
					}
					// The clipboard text is set on every path that did not return early.
					if (!string.IsNullOrEmpty(lParam.strClip))
					{
						Clipboard.SetText(lParam.strClip);
					}
				}
			}
			catch (Exception ex)
			{
				errinfo.MsgShow(base.Owner, ex);
			}
		}

		/// <summary>
		/// Menu buttons open their menu at the cursor on a left press; a right press shows it
		/// through the ContextMenuStrip property itself.
		/// </summary>
		private void button_MouseDown(object sender, MouseEventArgs e)
		{
			Button button = sender as Button;
			if (e.Button == MouseButtons.Left)
			{
				button.ContextMenuStrip.Show(this, base.PointToClient(Cursor.Position));
			}
		}

		/// <summary>
		/// Skipped in the designer. The order matters: connect, query, settle nPageItem, build the
		/// grid, show the portal, then fill the buttons. A failed connection or query leaves the
		/// seven designer tabs empty.
		/// </summary>
		private void UserControl5_Load(object sender, EventArgs e)
		{
			if (!base.DesignMode)
			{
				this.wSrv = dbsvex.SetDataServer(base.Owner, "orcl_okitlhr", "");
				if (!dbsvex.IsServiceError(this.wSrv))
				{
					this.gdSet = this.GetLauncherData(this.wSrv);
					if (this.gdSet != null)
					{
						// The per-tab count from the parameter table replaces the default of 20
						// only when it is above zero; the grid size, the SID filter of the query
						// and the button layout all derive from nPageItem, so a larger count reads
						// the rows again.
						int nItemCount = Sta.dbb_param(this.gdSet.Tables[1]);
						if (nItemCount > this.nPageItem)
						{
							this.nPageItem = nItemCount;
							// If the second query fails, the first result is kept.
							this.gdSet = this.GetLauncherData(this.wSrv) ?? this.gdSet;
						}
						// A smaller positive count also shrinks the grid, without a new query:
						// with 10, only SIDs 0 to 69 are looked up and rows 70 to 139 stay unused
						// in the table.
						this.nPageItem = ((nItemCount > 0) ? nItemCount : this.nPageItem);
						this.UserControl5_Init();
						// The home URL is the settings key URL, defaulting to PortalURL from the
						// application settings or, when that is empty, to Sta.PortalURL.
						this.UserBrowserNavigate(this.iniFile.GetIniString(base.strAppName, "URL", (this.constURL == string.Empty) ? Sta.PortalURL : this.constURL));
						System.Data.DataTable dataTable = this.gdSet.Tables[0];
						// SID becomes the primary key so Rows.Find can fetch the row for button i
						// by its index.
						dataTable.PrimaryKey = new DataColumn[]
						{
							dataTable.Columns["sid"]
						};
						// Marks which tabs received at least one button, from the database or the
						// settings file; any tab left false is removed and disposed below.
						bool[] bTabUsed = new bool[this.tp.Length];
						int nTab = 0;
						bool bNoFile = false;
						for (int i = 0; i < this.bt.Length; i++)
						{
							// Settings come first: SetButtonEvent gives the button its stored
							// text, and any non-empty text marks its tab used and makes the
							// database row below be ignored.
							this.SetButtonEvent(this.bt[i], i);
							bTabUsed[i / this.nPageItem] |= this.bt[i].Text != string.Empty;
							DataRow dataRow = dataTable.Rows.Find(i.ToString());
							if (dataRow != null)
							{
								bNoFile = false;
								string strPrg = Tool.PathReplace(dataRow["prg"].ToString());
								// Only local program paths are checked; each '^'-separated path
								// with a folder part must exist, while a bare file name such as
								// 'x.exe' is never flagged.
								if (Tool.IsNoEmpty(strPrg) && !Tool.IsUrl(strPrg))
								{
									string[] strPaths = strPrg.Split(new char[]
									{
										delimiter
									});
									for (int j = 0; j < strPaths.Length; j++)
									{
										string path = strPaths[j];
										string directoryName = Path.GetDirectoryName(path);
										if (directoryName != string.Empty && !File.Exists(path))
										{
											bNoFile = true;
										}
									}
								}
								if (this.bt[i].Text == string.Empty)
								{
									// With bNoFile set the row's text and events are not applied, so
									// a button whose program file is missing stays blank, yet its
									// tab still counts as used.
									this.SetButton(this.bt[i], dataRow, bNoFile);
									nTab = i / this.nPageItem;
									bTabUsed[nTab] = true;
								}
								else
								{
									// Logs each button whose stored text overrides a database row.
									Console.WriteLine("★ {0} {1} {2} {3}", new object[]
									{
										Sta.strIniUser,
										base.strAppName,
										this.bt[i].Tag,
										this.bt[i].Text
									});
									bNoFile = true;
								}
							}
						}
						for (int k = 0; k < bTabUsed.Length; k++)
						{
							if (!bTabUsed[k])
							{
								this.tabControl1.TabPages.Remove(this.tp[k]);
								this.tp[k].Dispose();
							}
						}
						// Restores the tab index last saved by tabControl1_SelectedIndexChanged;
						// it counts only the tabs left after removal.
						this.tabControl1.SelectedIndex = Tool.atoi(this.iniFile.GetIniString(base.strAppName, "Tab", "0"));
					}
				}
			}
		}

		/// <summary>
		/// Shows a URL in the right pane. With Sta.PortalView below 2 it uses an embedded viewer,
		/// WebView2 when available and the older browser control otherwise, created once. Otherwise
		/// it starts the browser from the 'browser' app setting only when no window titled with
		/// Sta.PortalName is running, then moves that window into the pane; a browser already
		/// running is not sent the new URL, and a missing browser file returns without showing
		/// anything.
		/// </summary>
		private void UserBrowserNavigate(string strURL)
		{
			if (Sta.PortalView < 2)
			{
				if (UserWebView2.IsWebView2() > 0)
				{
					if (this.portalWebView2 == null)
					{
						this.portalWebView2 = new UserWebView2();
						this.portalWebView2.SetOwner(this.thisOwnerForms, this.tabCon, false);
						this.splitContainer1.Panel2.Controls.Add(this.portalWebView2);
						this.portalWebView2.Dock = DockStyle.Fill;
						this.portalWebView2.Location = new Point(0, 0);
						this.portalWebView2.Name = "userControl001";
						this.portalWebView2.Size = new Size(589, 668);
						this.portalWebView2.TabIndex = 0;
					}
					this.portalWebView2.Navigate(strURL, true);
				}
				else
				{
					if (this.portalBrowser == null)
					{
						this.portalBrowser = new UserBrowser();
						this.portalBrowser.SetOwner(this.thisOwnerForms, this.tabCon, false);
						this.splitContainer1.Panel2.Controls.Add(this.portalBrowser);
						this.portalBrowser.Dock = DockStyle.Fill;
						this.portalBrowser.Location = new Point(0, 0);
						this.portalBrowser.Name = "userControl001";
						this.portalBrowser.Size = new Size(589, 668);
						this.portalBrowser.TabIndex = 0;
					}
					this.portalBrowser.Navigate(strURL, true);
				}
			}
			else
			{
				if (this.GetBrowserProcess() == null)
				{
					string strBrowser = Tool.GetAppSettings("browser", "", false);
					if (!File.Exists(strBrowser))
					{
						return;
					}
					Process process = Process.Start(strBrowser, strURL);
					process.WaitForInputIdle();
				}
				this.ShowInForm();
			}
		}

		/// <summary>
		/// Finds a running process of the configured browser, by file name without extension, whose
		/// main window title contains Sta.PortalName; the first match wins, otherwise null.
		/// </summary>
		private Process GetBrowserProcess()
		{
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(Tool.GetAppSettings("browser", "", false));
			Process[] processesByName = Process.GetProcessesByName(fileNameWithoutExtension);
			if (processesByName.Length >= 1)
			{
				for (int i = 0; i < processesByName.Length; i++)
				{
					Process process = processesByName[i];
					Console.WriteLine("{0}/{1}/{2}", process.ProcessName, process.Id, process.MainWindowTitle);
					if (process.MainWindowTitle.Contains(Sta.PortalName))
					{
						return process;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Moves the portal browser's main window into the right pane and sizes it to fill the
		/// pane. The window handle is kept as text in the pane's Tag, and the resize handlers are
		/// detached before being attached again, so repeated calls leave one pair. Returns false
		/// when no browser is found or any step throws.
		/// </summary>
		private bool ShowInForm()
		{
			bool result;
			try
			{
				Process browserProcess = this.GetBrowserProcess();
				if (browserProcess == null)
				{
					result = false;
				}
				else
				{
					// Exited only logs; EnableRaisingEvents is needed for it to fire at all.
					browserProcess.EnableRaisingEvents = true;
					browserProcess.Exited += this.Process_Exited;
					Win32Api.SetParent(browserProcess.MainWindowHandle, this.splitContainer1.Panel2.Handle);
					Win32Api.SetWindowLong(browserProcess.MainWindowHandle, -16, 268500992u);
					Win32Api.MoveWindow(browserProcess.MainWindowHandle, 0, 0, this.splitContainer1.Panel2.Size.Width, this.splitContainer1.Panel2.Size.Height, 1);
					if (Tool.IsNoEmpty(this.splitContainer1.Panel2.Tag))
					{
						this.splitContainer1.Panel2.SizeChanged -= this.splitContainer1Panel2_MouseHover;
						this.splitContainer1.Panel2.MouseHover -= this.splitContainer1Panel2_MouseHover;
					}
					this.splitContainer1.Panel2.Tag = browserProcess.MainWindowHandle.ToString();
					this.splitContainer1.Panel2.SizeChanged += this.splitContainer1Panel2_MouseHover;
					this.splitContainer1.Panel2.MouseHover += this.splitContainer1Panel2_MouseHover;
					result = true;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Handles both SizeChanged and MouseHover of the pane: parses the handle from the first
		/// comma-separated part of Tag and, while that window still exists, resizes it to the pane.
		/// </summary>
		private void splitContainer1Panel2_MouseHover(object sender, EventArgs e)
		{
			Control control = sender as Control;
			if (control.Tag != null)
			{
				string[] strTag = control.Tag.ToString().Split(new char[]
				{
					','
				});
				if (Win32Api.IsWindow((IntPtr)int.Parse(strTag[0])))
				{
					Win32Api.MoveWindow((IntPtr)int.Parse(strTag[0]), 0, 0, control.Size.Width, control.Size.Height, 1);
				}
			}
		}

		/// <summary>
		/// Prepares button n once per load: Tag holds n as text, used both as the settings key
		/// suffix and as the SID to look up, and Text comes from settings key Text{n}, blank when
		/// absent. Every button accepts dropped files.
		/// </summary>
		private void SetButtonEvent(Button bt, int nTagIndex)
		{
			bt.Tag = nTagIndex.ToString();
			bt.Text = this.iniFile.GetIniString(base.strAppName, "Text" + nTagIndex.ToString(), string.Empty);
			bt.Click += this.button3_Click;
			bt.DragDrop += this.button3_DragDrop;
			bt.DragEnter += this.button3_DragEnter;
			bt.AllowDrop = true;
		}

		/// <summary>
		/// Opens lp's address in a new browser tab after Tool.UserReplace on address and
		/// parameters. Options are '^'-separated: five or more parts supply error suppression,
		/// proxy, bypass, user and password; fewer supply only the first.
		/// </summary>
		private void ShowWebBrowser(string name, LParam lp)
		{
			lp.strPrg = Tool.UserReplace(lp.strPrg);
			lp.strParam = Tool.UserReplace(lp.strParam);
			string[] strOption = lp.strOptions.Split(new char[]
			{
				delimiter
			});
			if (strOption.Length > 4)
			{
				this.ShowWebBrowser(this.tabCon, name, lp.strPrg, lp.strParam, strOption[0], strOption[1], strOption[2], strOption[3], strOption[4]);
			}
			else
			{
				if (strOption.Length > 0)
				{
					this.ShowWebBrowser(this.tabCon, name, lp.strPrg, lp.strParam, strOption[0], "", "", "", "");
				}
				else
				{
					this.ShowWebBrowser(this.tabCon, name, lp.strPrg, lp.strParam, string.Empty, "", "", "", "");
				}
			}
			if (!string.IsNullOrEmpty(lp.strClip))
			{
				Clipboard.SetText(lp.strClip);
			}
			errinfo.WarningLog(base.Owner, lp.strPrg, MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Builds a tab page holding a new WebView2 viewer when available, else the older browser
		/// control, navigates it and adds it to tabCon, allowing duplicate tabs. A non-empty proxy
		/// is applied through InternetOptionProxy before navigation; error suppression applies only
		/// to the older control, and a value bool.Parse rejects is ignored.
		/// </summary>
		public void ShowWebBrowser(System.Windows.Forms.TabControl tabCon, string name, string strPrg, string strParam, string ErrorsSuppressed, string proxy = "", string Bypass = "", string user = "", string pass = "")
		{
			TabPage tabPage = new TabPage();
			if (UserWebView2.IsWebView2() > 0)
			{
				UserWebView2 userWebView = new UserWebView2();
				userWebView.SetOwner(this.thisOwnerForms, tabCon, true);
				userWebView.Dock = DockStyle.Fill;
				userWebView.Location = new Point(3, 3);
				userWebView.MinimumSize = new Size(20, 20);
				userWebView.Name = "webBrowser1";
				userWebView.Size = new Size(673, 435);
				userWebView.TabIndex = 0;
				userWebView.BringToFront();
				if (proxy != string.Empty)
				{
					this.InternetOptionProxy(proxy, Bypass, user, pass);
				}
				if (strParam != string.Empty)
				{
					userWebView.Navigate(strPrg, strParam, true);
				}
				else
				{
					userWebView.Navigate(strPrg, true);
				}
				tabPage.Controls.Add(userWebView);
				tabPage.Name = "tabPage2";
				tabPage.TabIndex = 0;
				tabPage.ImageIndex = 0;
				tabPage.Text = name;
			}
			else
			{
				UserBrowser userBrowser = new UserBrowser();
				userBrowser.SetOwner(this.thisOwnerForms, tabCon, true);
				userBrowser.Dock = DockStyle.Fill;
				userBrowser.Location = new Point(3, 3);
				userBrowser.MinimumSize = new Size(20, 20);
				userBrowser.Name = "webBrowser1";
				userBrowser.Size = new Size(673, 435);
				userBrowser.TabIndex = 0;
				userBrowser.BringToFront();
				if (proxy != string.Empty)
				{
					this.InternetOptionProxy(proxy, Bypass, user, pass);
				}
				if (Tool.IsNoEmpty(ErrorsSuppressed))
				{
					try
					{
						userBrowser.ScriptErrorsSuppressed(bool.Parse(ErrorsSuppressed));
					}
					catch
					{
					}
				}
				if (strParam != string.Empty)
				{
					userBrowser.Navigate(strPrg, strParam, true);
				}
				else
				{
					userBrowser.Navigate(strPrg, true);
				}
				tabPage.Controls.Add(userBrowser);
				tabPage.Name = "tabPage2";
				tabPage.TabIndex = 0;
				tabPage.ImageIndex = 0;
				tabPage.Text = name;
			}
			Sta.MainFormTabAdd(tabPage, tabCon, true);
		}

		/// <summary>
		/// Sets session options through the URL moniker API, which act for the whole process rather
		/// than one tab: the user name and password only when a user name is given, then the proxy
		/// and its bypass list.
		/// </summary>
		public void InternetOptionProxy(string proxy, string Bypass = "", string username = "", string password = "")
		{
			if (username != string.Empty)
			{
				Win32Api.UrlMkSetSessionOption(43, username, username.Length, 0);
				Win32Api.UrlMkSetSessionOption(44, password, password.Length, 0);
			}
			SysKobo.Win32Api.INTERNET_PROXY_INFO proxyInfo = default(SysKobo.Win32Api.INTERNET_PROXY_INFO);
			proxyInfo.dwAccessType = SysKobo.Win32Api.InternetOpenType.INTERNET_OPEN_TYPE_PROXY;
			proxyInfo.lpszProxy = proxy;
			proxyInfo.lpszProxyBypass = Bypass;
			Win32Api.UrlMkSetSessionOption(38, ref proxyInfo, Marshal.SizeOf<SysKobo.Win32Api.INTERNET_PROXY_INFO>(proxyInfo), 0);
		}

		/// <summary>
		/// Resolves an assembly file: a file with the same name in the application folder wins, so
		/// 'sub\Tool.dll' loads Tool.dll from there when present; otherwise the path after
		/// Tool.PathReplace is used. Returns null for an empty name or a missing file.
		/// </summary>
		private Assembly LoadFromDll(string strDllName)
		{
			Assembly result;
			if (strDllName == string.Empty)
			{
				result = null;
			}
			else
			{
				Assembly assembly = null;
				string strAppDll = Tool.GetAppPath() + "\\" + Path.GetFileName(strDllName);
				if (File.Exists(strAppDll))
				{
					strDllName = strAppDll;
				}
				else
				{
					strDllName = Tool.PathReplace(strDllName);
				}
				if (File.Exists(strDllName))
				{
					assembly = Assembly.LoadFrom(strDllName);
				}
				result = assembly;
			}
			return result;
		}

		/// <summary>
		/// Runs a plain button. With Tool.KeyIsShiftCtrl(true) and Scroll Lock on, it opens Form02
		/// to edit this button's settings instead and takes the new text on OK. Otherwise
		/// parameters come from settings, or from the database row when settings name no program; a
		/// button with empty text does nothing.
		/// </summary>
		private void button3_Click(object sender, EventArgs e)
		{
			errinfo.Clear();
			Button button = sender as Button;
			if (Tool.KeyIsShiftCtrl(true) && Control.IsKeyLocked(Keys.Scroll))
			{
				using (Form02 form = new Form02())
				{
					form.form_Init(this.iniFile.iniFileName, true);
					form.strAppName = base.strAppName;
					form.inino = button.Tag.ToString();
					if (form.ShowDialog(this) == DialogResult.OK)
					{
						button.Text = form.Text;
					}
					return;
				}
			}
			LParam lParam = new LParam();
			lParam.GetIniString(button, base.strAppName, this.iniFile.iniFileName);
			if (!string.IsNullOrEmpty(button.Text))
			{
				if (string.IsNullOrEmpty(lParam.strPrg))
				{
					System.Data.DataTable dataTable = this.gdSet.Tables[0];
					dataTable.PrimaryKey = new DataColumn[]
					{
						dataTable.Columns["SID"]
					};
					DataRow dataRow = dataTable.Rows.Find(button.Tag.ToString());
					// The enable rule is checked again at click time, so files removed since load
					// stop the launch.
					if (!this.IsEnableButton(button, dataRow))
					{
						return;
					}
					lParam.GetMasterParam(dataRow);
				}
				if (!string.IsNullOrEmpty(lParam.strPrg))
				{
					// Rows with nCert above zero need Tool.IsCert to succeed; otherwise a message
					// is sent to syslog and shown.
					if (lParam.nCert > 0 && !Tool.IsCert("", "", ""))
					{
						string strMsg = "証明書がインストールされていません";
						errinfo.SendSyslog(this, string.Empty, strMsg);
						MessageBox.Show(this, strMsg, Tool.AppName);
					}
					else
					{
						if (lParam.nTabDup >= 1 || Sta.MainFormTabFind(lParam.strTitle, this.tabCon) == null)
						{
							try
							{
								// A URL opens as a browser tab only when nInForm is positive; a
								// URL with nInForm 0 falls through to Process.Start, skipping the
								// file check.
								if (Tool.IsUrl(lParam.strPrg) && lParam.nInForm > 0)
								{
									this.ShowWebBrowser(button.Text, lParam);
								}
								else
								{
									if (string.IsNullOrEmpty(lParam.strMethod[0]) || string.IsNullOrEmpty(lParam.strClass[0]))
									{
										// Checked again by button text, since the check above used
										// lParam.strTitle.
										if (lParam.nTabDup < 1 && Sta.MainFormTabFind(button.Text, this.tabCon) != null)
										{
											return;
										}
										ProcessStartInfo processStartInfo = new ProcessStartInfo();
										// wState 1 minimizes the main form before the launch.
										if (lParam.wState == 1)
										{
											MainForm mainForm = this.thisOwnerForms as MainForm;
											if (mainForm != null)
											{
												mainForm.WindowState = FormWindowState.Minimized;
											}
										}
										if (lParam.OtherUser > 0 || this.IsAdministrator())
										{
											processStartInfo.Verb = "RunAs";
										}
										if (!Tool.IsUrl(lParam.strPrg) && !this.IsProgramFiles(lParam))
										{
											return;
										}
										processStartInfo.FileName = lParam.strPrg;
										processStartInfo.Arguments = lParam.strParam;
										string strWTitle = lParam.strWTitle[0];
										processStartInfo.ErrorDialogParentHandle = base.Owner.Handle;
										processStartInfo.WorkingDirectory = lParam.WorkingDirectory;
										Process process = Process.Start(processStartInfo);
										errinfo.WarningLog(base.Owner, processStartInfo.FileName + " " + processStartInfo.Arguments, MethodBase.GetCurrentMethod().Name);
										if (lParam.nInForm > 0)
										{
											IntPtr handle = process.Handle;
											this.ShowInForm(process, lParam, button, strWTitle);
										}
										if (lParam.npExit > 0 && this.thisOwnerForms != null)
										{
											this.thisOwnerForms.Close();
										}
									}
									else
									{
										if (!this.MethodInvoke(lParam, 0))
										{
											return;
										}
									}
								}
							}
							catch (Exception ex)
							{
								errinfo.MsgShow(base.Owner, ex);
							}
							// The clipboard is still set after a launch exception, since the catch
							// above does not return.
							if (!string.IsNullOrEmpty(lParam.strClip))
							{
								try
								{
									Clipboard.SetText(lParam.strClip);
								}
								catch
								{
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Prepares a launch: expands paths in program and parameters, takes the working folder
		/// from the program's path, and fails with a message when a program with a folder part does
		/// not exist. Tool.UserReplace runs only after that check, so the existence test sees the
		/// path before user substitution.
		/// </summary>
		private bool IsProgramFiles(LParam lp)
		{
			lp.strPrg = Tool.PathReplace(lp.strPrg);
			lp.strParam = Tool.PathReplace(lp.strParam);
			lp.WorkingDirectory = Path.GetDirectoryName(lp.strPrg);
			if (Tool.IsNoEmpty(lp.WorkingDirectory) && !File.Exists(lp.strPrg))
			{
				errinfo.MsgShow(base.Owner, lp.strPrg + strNoExeFileMsg);
				return false;
			}
			lp.strPrg = Tool.UserReplace(lp.strPrg);
			lp.strParam = Tool.UserReplace(lp.strParam);
			return true;
		}

		/// <summary>
		/// Same resizing as the pane handler, for a tab page holding a window; when the window no
		/// longer exists the page is removed from tabCon.
		/// </summary>
		private void tabPage_MouseHover(object sender, EventArgs e)
		{
			TabPage tabPage = sender as TabPage;
			if (tabPage.Tag != null)
			{
				string[] strTag = tabPage.Tag.ToString().Split(new char[]
				{
					','
				});
				if (Win32Api.IsWindow((IntPtr)int.Parse(strTag[0])))
				{
					Win32Api.MoveWindow((IntPtr)int.Parse(strTag[0]), 0, 0, tabPage.Size.Width, tabPage.Size.Height, 1);
				}
				else
				{
					this.tabCon.TabPages.Remove(tabPage);
				}
			}
		}

		/// <summary>
		/// Logs the exit of the portal browser; reading its exit details may throw, which is logged
		/// instead.
		/// </summary>
		private void Process_Exited(object sender, EventArgs e)
		{
			try
			{
				Process process = sender as Process;
				Console.WriteLine("Process_Exited : {0} {1} {2}", process.Id, process.ExitCode, process.ExitTime);
			}
			catch (Exception ex)
			{
				errinfo.WarningLog(this, ex, MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Assigns the first dropped file to the button: its name without extension becomes the
		/// text, and text and full path are saved under the LParam key names with the button index
		/// as suffix. Removing the click handler before adding it leaves one subscription, and
		/// gives a menu button a plain click again.
		/// </summary>
		private void button3_DragDrop(object sender, DragEventArgs e)
		{
			Button button = sender as Button;
			button.Click -= this.button3_Click;
			string[] strFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
			button.Text = Path.GetFileNameWithoutExtension(strFiles[0]);
			button.Click += this.button3_Click;
			this.iniFile.WriteIniString(base.strAppName, LParam.KeyName[0] + button.Tag.ToString(), button.Text);
			this.iniFile.WriteIniString(base.strAppName, LParam.KeyName[1] + button.Tag.ToString(), strFiles[0]);
			Console.WriteLine("☆ {0} {1} {2} {3}", new object[]
			{
				Sta.strIniUser,
				base.strAppName,
				button.Tag,
				button.Text
			});
		}

		/// <summary>
		/// Allows a link drop only when every dropped path is an existing file; a folder or missing
		/// path leaves the effect at None.
		/// </summary>
		private void button3_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] strFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
				for (int i = 0; i < strFiles.Length; i++)
				{
					string path = strFiles[i];
					if (!File.Exists(path))
					{
						return;
					}
				}
				e.Effect = DragDropEffects.Link;
			}
		}

		/// <summary>
		/// The check mark mirrors the owner's TopMost each time the menu opens, and a click sets
		/// TopMost to the opposite of that mark.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			this.常に手前に表示するToolStripMenuItem.Checked = base.Owner.TopMost;
		}

		private void 常に手前に表示するToolStripMenuItem_Click(object sender, EventArgs e)
		{
			base.Owner.TopMost = !this.常に手前に表示するToolStripMenuItem.Checked;
		}

		/// <summary>
		/// Asks for a new home URL; InputBox returns an empty string on cancel, so only a changed,
		/// non-empty value is saved and shown.
		/// </summary>
		private void 初期表示画面の変更ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string strOldURL = this.iniFile.GetIniString(base.strAppName, "URL", this.constURL);
			string strURL = Microsoft.VisualBasic.Interaction.InputBox("初期表示を行うURLを入力してください。", this.thisOwnerForms.Text, strOldURL, -1, -1);
			if (strURL != string.Empty)
			{
				if (strOldURL != strURL)
				{
					this.iniFile.WriteIniString(base.strAppName, "URL", strURL);
					this.UserBrowserNavigate(strURL);
				}
			}
		}

		/// <summary>
		/// Saves the selected tab so Load can restore it.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			TabControl tabControl = (TabControl)sender;
			this.iniFile.WriteIniString(base.strAppName, "Tab", tabControl.SelectedIndex.ToString());
		}

		/// <summary>
		/// Keys by the page's designer TabIndex, 0 to 6, which keeps matching TABPAGEi from
		/// UserControl5_Init after unused tabs are removed; renaming the fourth designer page
		/// writes TABPAGE3.
		/// </summary>
		private void タブの名前変更ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string strOldName = this.iniFile.GetIniString(base.strAppName, "TABPAGE" + this.tabControl1.SelectedTab.TabIndex.ToString(), this.tabControl1.SelectedTab.Text);
			string strName = Microsoft.VisualBasic.Interaction.InputBox("タブ名称を入力してください。", this.thisOwnerForms.Text, strOldName, -1, -1);
			if (strName != string.Empty)
			{
				if (strOldName != strName)
				{
					this.iniFile.WriteIniString(base.strAppName, "TABPAGE" + this.tabControl1.SelectedTab.TabIndex.ToString(), strName);
					this.tabControl1.SelectedTab.Text = strName;
				}
			}
		}

		/// <summary>
		/// Goes back to the saved home URL; unlike Load, the fallback here is constURL alone,
		/// without Sta.PortalURL.
		/// </summary>
		private void tOPを表示ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string strURL = this.iniFile.GetIniString(base.strAppName, "URL", this.constURL);
			this.UserBrowserNavigate(strURL);
		}

		/// <summary>
		/// Draws a tab header: navy with white text for the selected tab, control colour with black
		/// text for the others, text centred and moved 6 pixels down.
		/// </summary>
		private void tabControl1_DrawItem(object sender, DrawItemEventArgs e)
		{
			SolidBrush backBrush;
			SolidBrush textBrush;
			if (this.tabControl1.SelectedIndex == e.Index)
			{
				backBrush = new SolidBrush(Color.Navy);
				textBrush = new SolidBrush(Color.White);
			}
			else
			{
				backBrush = new SolidBrush(SystemColors.Control);
				textBrush = new SolidBrush(Color.Black);
			}
			e.Graphics.FillRectangle(backBrush, e.Bounds);
			StringFormat stringFormat = new StringFormat();
			RectangleF layoutRectangle = new RectangleF(e.Bounds.X, e.Bounds.Y + 6, e.Bounds.Width, e.Bounds.Height);
			stringFormat.Alignment = StringAlignment.Center;
			e.Graphics.DrawString(this.tabControl1.TabPages[e.Index].Text, this.tabControl1.Font, textBrush, layoutRectangle, stringFormat);
		}

		/// <summary>
		/// Toggles the left tab column and keeps the check mark in step.
		/// </summary>
		private void タブメニューの非表示ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (this.タブメニューの非表示ToolStripMenuItem.Checked)
			{
				this.splitContainer1.Panel1Collapsed = false;
				this.タブメニューの非表示ToolStripMenuItem.Checked = false;
			}
			else
			{
				this.splitContainer1.Panel1Collapsed = true;
				this.タブメニューの非表示ToolStripMenuItem.Checked = true;
			}
		}

		/// <summary>
		/// Asks the external portal browser window, if any, to close, then releases this control's
		/// handle on the process.
		/// </summary>
		private void UserControl05_FormClosed(object sender, FormClosedEventArgs e)
		{
			Process browserProcess = this.GetBrowserProcess();
			if (browserProcess != null)
			{
				browserProcess.CloseMainWindow();
				browserProcess.Close();
				browserProcess.Dispose();
			}
		}

		/// <summary>
		/// Clicking the empty pane shows the home URL again, with the same defaults as Load.
		/// </summary>
		private void splitContainer1_Panel2_Click(object sender, EventArgs e)
		{
			this.UserBrowserNavigate(this.iniFile.GetIniString(base.strAppName, "URL", (this.constURL == string.Empty) ? Sta.PortalURL : this.constURL));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: a split container with the tab column fixed on the left, the right pane
		/// kept for the portal, and the context menu for the whole control; it also hooks Load and
		/// FormClosed.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.splitContainer1 = new SplitContainer();
			this.tabControl1 = new TabControl();
			this.tabPage1 = new TabPage();
			this.tabPage2 = new TabPage();
			this.tabPage3 = new TabPage();
			this.tabPage4 = new TabPage();
			this.tabPage5 = new TabPage();
			this.tabPage6 = new TabPage();
			this.tabPage7 = new TabPage();
			this.contextMenuStrip1 = new ContextMenuStrip(this.components);
			this.tOPを表示ToolStripMenuItem = new ToolStripMenuItem();
			this.常に手前に表示するToolStripMenuItem = new ToolStripMenuItem();
			this.初期表示画面の変更ToolStripMenuItem = new ToolStripMenuItem();
			this.タブの名前変更ToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.タブメニューの非表示ToolStripMenuItem = new ToolStripMenuItem();
			this.toolTip1 = new ToolTip(this.components);
			((ISupportInitialize)this.splitContainer1).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			base.SuspendLayout();
			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.FixedPanel = FixedPanel.Panel1;
			this.splitContainer1.Location = new Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
			this.splitContainer1.Panel2.Click += this.splitContainer1_Panel2_Click;
			this.splitContainer1.Size = new Size(883, 668);
			this.splitContainer1.SplitterDistance = 290;
			this.splitContainer1.TabIndex = 113;
			this.tabControl1.Alignment = TabAlignment.Left;
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Controls.Add(this.tabPage4);
			this.tabControl1.Controls.Add(this.tabPage5);
			this.tabControl1.Controls.Add(this.tabPage6);
			this.tabControl1.Controls.Add(this.tabPage7);
			this.tabControl1.Dock = DockStyle.Fill;
			this.tabControl1.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.tabControl1.HotTrack = true;
			this.tabControl1.ItemSize = new Size(50, 42);
			this.tabControl1.Location = new Point(0, 0);
			this.tabControl1.Multiline = true;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new Size(290, 668);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.SelectedIndexChanged += this.tabControl1_SelectedIndexChanged;
			this.tabPage1.AutoScroll = true;
			this.tabPage1.BorderStyle = BorderStyle.FixedSingle;
			this.tabPage1.Location = new Point(46, 4);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new Padding(3);
			this.tabPage1.Size = new Size(240, 660);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Menu1";
			this.tabPage1.UseVisualStyleBackColor = true;
			this.tabPage2.AutoScroll = true;
			this.tabPage2.BorderStyle = BorderStyle.FixedSingle;
			this.tabPage2.Location = new Point(46, 4);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new Padding(3);
			this.tabPage2.Size = new Size(240, 660);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Menu2";
			this.tabPage2.UseVisualStyleBackColor = true;
			this.tabPage3.AutoScroll = true;
			this.tabPage3.BorderStyle = BorderStyle.FixedSingle;
			this.tabPage3.Location = new Point(46, 4);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new Padding(3);
			this.tabPage3.Size = new Size(240, 660);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Menu3";
			this.tabPage3.UseVisualStyleBackColor = true;
			this.tabPage4.AutoScroll = true;
			this.tabPage4.BorderStyle = BorderStyle.FixedSingle;
			this.tabPage4.Location = new Point(46, 4);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Padding = new Padding(3);
			this.tabPage4.Size = new Size(240, 660);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Menu4";
			this.tabPage4.UseVisualStyleBackColor = true;
			this.tabPage5.AutoScroll = true;
			this.tabPage5.BorderStyle = BorderStyle.FixedSingle;
			this.tabPage5.Location = new Point(46, 4);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Padding = new Padding(3);
			this.tabPage5.Size = new Size(240, 660);
			this.tabPage5.TabIndex = 4;
			this.tabPage5.Text = "Menu5";
			this.tabPage5.UseVisualStyleBackColor = true;
			this.tabPage6.AutoScroll = true;
			this.tabPage6.BorderStyle = BorderStyle.FixedSingle;
			this.tabPage6.Location = new Point(46, 4);
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Padding = new Padding(3);
			this.tabPage6.Size = new Size(240, 660);
			this.tabPage6.TabIndex = 5;
			this.tabPage6.Text = "Menu6";
			this.tabPage6.UseVisualStyleBackColor = true;
			this.tabPage7.AutoScroll = true;
			this.tabPage7.BorderStyle = BorderStyle.FixedSingle;
			this.tabPage7.Location = new Point(46, 4);
			this.tabPage7.Name = "tabPage7";
			this.tabPage7.Padding = new Padding(3);
			this.tabPage7.Size = new Size(240, 660);
			this.tabPage7.TabIndex = 6;
			this.tabPage7.Text = "Menu7";
			this.tabPage7.UseVisualStyleBackColor = true;
			this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]
			{
				this.tOPを表示ToolStripMenuItem,
				this.常に手前に表示するToolStripMenuItem,
				this.初期表示画面の変更ToolStripMenuItem,
				this.タブの名前変更ToolStripMenuItem,
				this.toolStripSeparator1,
				this.タブメニューの非表示ToolStripMenuItem
			});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new Size(181, 120);
			this.contextMenuStrip1.Opening += this.contextMenuStrip1_Opening;
			this.tOPを表示ToolStripMenuItem.Name = "tOPを表示ToolStripMenuItem";
			this.tOPを表示ToolStripMenuItem.Size = new Size(180, 22);
			this.tOPを表示ToolStripMenuItem.Text = "TOPを表示";
			this.tOPを表示ToolStripMenuItem.Click += this.tOPを表示ToolStripMenuItem_Click;
			this.常に手前に表示するToolStripMenuItem.Name = "常に手前に表示するToolStripMenuItem";
			this.常に手前に表示するToolStripMenuItem.Size = new Size(180, 22);
			this.常に手前に表示するToolStripMenuItem.Text = "常に手前に表示する";
			this.常に手前に表示するToolStripMenuItem.Click += this.常に手前に表示するToolStripMenuItem_Click;
			this.初期表示画面の変更ToolStripMenuItem.Image = SecondaryUse.Properties.Resources.Picture;
			this.初期表示画面の変更ToolStripMenuItem.Name = "初期表示画面の変更ToolStripMenuItem";
			this.初期表示画面の変更ToolStripMenuItem.Size = new Size(180, 22);
			this.初期表示画面の変更ToolStripMenuItem.Text = "初期表示画面の変更";
			this.初期表示画面の変更ToolStripMenuItem.Click += this.初期表示画面の変更ToolStripMenuItem_Click;
			this.タブの名前変更ToolStripMenuItem.Name = "タブの名前変更ToolStripMenuItem";
			this.タブの名前変更ToolStripMenuItem.Size = new Size(180, 22);
			this.タブの名前変更ToolStripMenuItem.Text = "タブの名前変更";
			this.タブの名前変更ToolStripMenuItem.Click += this.タブの名前変更ToolStripMenuItem_Click;
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(177, 6);
			this.タブメニューの非表示ToolStripMenuItem.Name = "タブメニューの非表示ToolStripMenuItem";
			this.タブメニューの非表示ToolStripMenuItem.Size = new Size(180, 22);
			this.タブメニューの非表示ToolStripMenuItem.Text = "タブメニューの非表示";
			this.タブメニューの非表示ToolStripMenuItem.Click += this.タブメニューの非表示ToolStripMenuItem_Click;
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ShowAlways = true;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
			base.ClientSize = new Size(883, 668);
			this.ContextMenuStrip = this.contextMenuStrip1;
			base.Controls.Add(this.splitContainer1);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Name = "UserControl05";
			this.FormClosed += this.UserControl05_FormClosed;
			this.Load += this.UserControl5_Load;
			this.splitContainer1.Panel1.ResumeLayout(false);
			((ISupportInitialize)this.splitContainer1).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.contextMenuStrip1.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
