/*
 * Serves as a base form for database-browser windows. It holds one websqlcmd service (wSrv) and
 * the DBparam it connects with, and its methods send their SQL through that service. A tree of
 * table names is filled from a query and used to build row-limited SELECT statements in each
 * database's dialect. SQL from an editor is run and shown in a grid. Excel or CSV rows are
 * imported into, or used to update, the table selected in the tree, with one generated statement
 * per row. GetDBService must create wSrv before the SQL methods run, and dbParam must be assigned
 * before it; RichTextBoxEx editors also get a shared context menu.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SysKobo.Controls;
using SysKobo.DBService;
using SysKobo.Forms;
using SysKobo.Stdlib;

namespace DBBrowser.UForm
{
	public class FormBaseMDI : formBase
	{
		private IContainer components;

		/// <summary>
		/// File-dialog filter in display|pattern pairs, five choices in all; the last one accepts
		/// any file.
		/// </summary>
		protected const string Filter = "SQLite (*.db)|*.db|Excel (*.xls;*.xlsx)|*.xls;*.xlsx|Access (*.mdb;*.accdb)|*.mdb;*.accdb|Csv (*.csv)|*.csv|All files(*.*)|*.*";
		protected ImageList imageList2;

		/// <summary>
		/// Shared by every SQL method here. GetDBService creates it on first use, or a caller can
		/// inject one through WebService.
		/// </summary>
		protected websqlcmd wSrv;

		protected ToolStripStatusLabel tssl;

		/// <summary>
		/// Public default for grid column auto-sizing; callers can override it per form.
		/// </summary>
		public DataGridViewAutoSizeColumnMode AutoSizeColumnMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

		public string strFileName = string.Empty;

		protected bool updatemode;

		public websqlcmd WebService
		{
			get
			{
				return wSrv;
			}
			set
			{
				wSrv = value;
			}
		}

		/// <summary>
		/// Connection parameters; GetDBService reads them when it builds wSrv, and they also supply
		/// the tree root label and the window caption.
		/// </summary>
		public DBparam dbParam;
		/// <summary>
		/// submit_sql uses this without a null check, so it has to be assigned before any query
		/// result is shown.
		/// </summary>
		public DataGridViewHelper ViewHelper;

		public FormBaseMDI()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs one SQL text against wSrv and, for a query, shows the result in dgv; bModeInit is
		/// passed to SetDataGridView.
		/// </summary>
		protected void submit_sql(DataGridViewCp dgv, string sql, bool bModeInit = true)
		{
			errinfo.Clear();
			string sqls = sql;
			// When ChekString finds the markers, a parameter dialog edits the SQL first.
			// Cancelling clears the parameter slots and abandons the run; OK replaces the text
			// with the dialog's result.
			if (ChekString(sql, "<p>", "</p>"))
			{
				using (formViewParam formViewParam = new formViewParam())
				{
					formViewParam.form_Init(iniFile.iniFileName, true);
					ThisToForm(formViewParam);
					formViewParam.sql = sql;
					formViewParam.idx = 0;
					formViewParam.sql = sql;
					if (formViewParam.ShowDialog(this) != DialogResult.OK)
					{
						pParamEmpty();
						return;
					}
					sqls = formViewParam.sql;
				}
			}
			// Logs the final SQL, after parameter substitution, before it is executed.
			errinfo.SendSyslogFormat(this, sqls);
			try
			{
				using (CCursor cCursor = new CCursor(this))
				{
					string lower = sqls.ToLower();
					// Keywords are tried in this order, and the first one found as a whole word
					// decides the path. Because the write keywords come before select, "update t
					// set a = 1 where b in (select c from u)" matches update at i=1 and runs as a
					// non-query. The \b boundary keeps a word such as "selected" from matching. If
					// no keyword is found, nothing is executed.
					string[] keywords = new string[8] { "insert", "update", "delete", "create", "drop", "select", "show", "pragma" };
					bool[] isNonQuery = new bool[8] { true, true, true, true, true, false, false, false };
					for (int i = 0; i < keywords.Length; i++)
					{
						if (System.Text.RegularExpressions.Regex.IsMatch(lower, "\\b" + keywords[i] + "\\b"))
						{
							if (isNonQuery[i])
							{
								wSrv.ExecuteNonQuery1(sqls);
								if (!IsDBError(this, wSrv, ""))
								{
									break;
								}
								return;
							}
							// Only the first table of the result is shown. Copy() gives the grid
							// its own table, separate from the returned DataSet.
							DataSet dataSet = wSrv.fill1(sqls);
							if (IsDBError(this, wSrv, ""))
							{
								return;
							}
							ViewHelper.SetDataGridView(dgv, dataSet.Tables[0].Copy(), string.Empty, bModeInit);
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				errinfo.MsgShow(this, ex);
			}

			pParamEmpty();
		}

		/// <summary>
		/// Returns true only for a selected child node, which is a table. It is false when there is
		/// no selection (the exception is caught), for a root node (its FullPath equals its Text),
		/// or for a node labelled with the database name.
		/// </summary>
		protected bool IsSelectedNode(TreeView tv)
		{
			bool result = true;
			try
			{
				if (tv.SelectedNode.Text == null)
				{
					result = false;
				}

				if (tv.SelectedNode.FullPath == tv.SelectedNode.Text)
				{
					result = false;
				}

				if (tv.SelectedNode.Text == dbParam.Database)
				{
					result = false;
				}
			}
			catch
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Builds the column list of a SELECT. While Tool.KeyIsShiftCtrl(true) holds, it lists the
		/// selected table's columns, one per line. Otherwise, or when no columns come back, it uses
		/// " * ".
		/// </summary>
		protected string CreateSelectSQL(TreeView tv)
		{
			string result = string.Empty;
			if (Tool.KeyIsShiftCtrl(true))
			{
				// ShowColumns gives the metadata query, and ShowColumnsName gives the result
				// column that holds each name. Only the first entry, columnNames[0], is read
				// below.
				string sql = wSrv.ShowColumns(tv.SelectedNode.Text);
				string[] columnNames = wSrv.ShowColumnsName();
				DataSet dataSet = wSrv.fill1(sql);
				if (dbsvex.IsServiceError(wSrv))
				{
					errinfo.MsgShow(this, wSrv);
					return " * " + Environment.NewLine;
				}

				for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
				{
					DataRow dataRow = dataSet.Tables[0].Rows[i];
					// Leading-comma layout, lowercased. For columns ID and Name the text is "   id
					// " + newline + " , name " + newline.
					if (i < 1)
					{
						result = result + string.Format("   {0} ", dataRow[columnNames[0]].ToString().ToLower()) + Environment.NewLine;
					}
					else
					{
						result = result + string.Format(" , {0} ", dataRow[columnNames[0]].ToString().ToLower()) + Environment.NewLine;
					}
				}
			}

			if (string.IsNullOrEmpty(result))
			{
				result = " * " + Environment.NewLine;
			}

			return result;
		}

		/// <summary>
		/// Runs sql, which lists tables, and fills tv. It adds a root label chosen by DBType, with
		/// one child per row. Returns false on a database error. On zero rows it returns true
		/// without adding anything, not even the root. MiddleRight and MiddleCenter are not read
		/// here.
		/// </summary>
		public bool Form_Tree_Data_Load(TreeView tv, string sql, string MiddleRight = "", string MiddleCenter = "")
		{
			string nameColumn = "TABLE_NAME";
			DataSet dataSet = wSrv.fill1(sql);
			if (IsDBError(this, wSrv, ""))
			{
				return false;
			}

			int count = dataSet.Tables[0].Rows.Count;
			if (count < 1)
			{
				return true;
			}

			switch (wSrv.DBType)
			{
				case DBparam.DBT.mysql:
				case DBparam.DBT.mydb:
				case DBparam.DBT.mynac:
					// MySQL-family types label the root with just the file-name part of Database;
					// Oracle uses the user id.
					tv.Nodes.Add(Path.GetFileName(dbParam.Database));
					break;
				case DBparam.DBT.oracle:
					tv.Nodes.Add(dbParam.Uid);
					break;
				case DBparam.DBT.access:
				case DBparam.DBT.sqlite:
					tv.Nodes.Add(dbParam.Database);
					break;
				default:
					tv.Nodes.Add(dbParam.Database);
					break;
			}

			bool bFound = false;
			// Prefers a column named exactly TABLE_NAME (the comparison is case-sensitive).
			// Otherwise it falls back to the first column. Each column name is also written to the
			// console.
			for (int i = 0; i < dataSet.Tables[0].Columns.Count; i++)
			{
				if (nameColumn == dataSet.Tables[0].Columns[i].ColumnName)
				{
					bFound = true;
				}

				Console.WriteLine(dataSet.Tables[0].Columns[i].ColumnName);
			}

			if (!bFound)
			{
				nameColumn = dataSet.Tables[0].Columns[0].ColumnName;
			}

			for (int j = 0; j < count; j++)
			{
				DataRow dataRow = dataSet.Tables[0].Rows[j];
				// Children always go under tv.Nodes[0], so the root added above is their parent
				// only when the tree was empty before the call. The name serves as both key and
				// text, with image index 1 and selected-image index 2.
				tv.Nodes[0].Nodes.Add(dataRow[nameColumn].ToString(), dataRow[nameColumn].ToString(), 1, 2);
			}

			tv.Nodes[0].Expand();
			return true;
		}

		/// <summary>
		/// Builds a SELECT on the selected table that returns at most limit rows, using each
		/// database's syntax. When bSort is set, it orders by the first column.
		/// </summary>
		protected string LimitSelect(TreeView tv, int limit, bool bSort)
		{
			string result = string.Empty;
			switch (wSrv.DBType)
			{
				case DBparam.DBT.sqlite:
				case DBparam.DBT.access:
				case DBparam.DBT.mysql:
				case DBparam.DBT.mydb:
				case DBparam.DBT.mynac:
					// For SQLite with limit 100 and bSort, the result is " SELECT ", " * ", " FROM
					// <table>", " order by 1 ", " LIMIT 100", each on its own line.
					result = " SELECT " + Environment.NewLine;
					result += CreateSelectSQL(tv);
					result = result + " FROM " + wSrv.TableNameModify(tv.SelectedNode.Text) + Environment.NewLine;
					if (bSort)
					{
						result = result + " order by 1 " + Environment.NewLine;
					}

					result = result + " LIMIT " + limit;
					break;
				case DBparam.DBT.oracle:
					result = " SELECT " + Environment.NewLine;
					result += CreateSelectSQL(tv);
					result = result + " FROM " + wSrv.TableNameModify(tv.SelectedNode.Text) + Environment.NewLine;
					// Oracle limits rows with a rownum condition, and any order by is appended
					// after it.
					result = result + " WHERE rownum <= " + limit;
					if (bSort)
					{
						result += Environment.NewLine;
						result += " order by 1 ";
					}
					break;
				case DBparam.DBT.mssql:
					// SQL Server places the row limit in the head as "top n", ahead of the column
					// list.
					result = " SELECT top " + limit + Environment.NewLine;
					result += CreateSelectSQL(tv);
					result = result + " FROM " + wSrv.TableNameModify(tv.SelectedNode.Text);
					if (bSort)
					{
						result += Environment.NewLine;
						result += " order by 1 ";
					}
					break;
				case DBparam.DBT.postgre:
					result = " SELECT " + Environment.NewLine;
					result += CreateSelectSQL(tv);
					result = result + " FROM " + wSrv.TableNameModify(tv.SelectedNode.Text) + Environment.NewLine;
					if (bSort)
					{
						result = result + " order by 1 " + Environment.NewLine;
					}

					// PostgreSQL uses "offset 0 limit n" after the optional order by.
					result = result + " offset 0 limit " + limit;
					break;
				default:
					// Any other database type gets no row limit at all.
					result = " SELECT " + Environment.NewLine;
					result += CreateSelectSQL(tv);
					result = result + " FROM " + wSrv.TableNameModify(tv.SelectedNode.Text);
					if (bSort)
					{
						result += Environment.NewLine;
						result += " order by 1 ";
					}
					break;
			}

			return result;
		}

		/// <summary>
		/// Sets the caption to user id and database, separated by two spaces, and clears the
		/// editor's current file name.
		/// </summary>
		protected void SetText(RichTextBoxEx textBox1)
		{
			Text = string.Format("{0}  {1}", dbParam.Uid, dbParam.Database);
			textBox1.strFileName = string.Empty;
		}

		/// <summary>
		/// Creates wSrv lazily and reports any connection error in a message box and on the
		/// console. Returns true when wSrv already existed or was created without its error flag
		/// set. Once wSrv is set, later calls skip creation and return true.
		/// </summary>
		protected bool GetDBService()
		{
			bool bError = false;
			errinfo.Clear();
			if (wSrv == null)
			{
				wSrv = new websqlcmd(this, dbParam, Public.c_dbLogpm);
				if (dbsvex.IsServiceError(wSrv))
				{
					MessageInfo(EditErrMsg(wSrv.DataBase, wSrv.ws_errorMsg, wSrv.ws_errorSql));
					Console.WriteLine(EditErrMsg(wSrv.DataBase, wSrv.ws_errorMsg, wSrv.ws_errorSql));
				}

				bError = wSrv.ws_errorFlg;
			}

			return !bError;
		}

		/// <summary>
		/// Clears the first row, eight slots, of the five parameter arrays inherited from formBase.
		/// It runs after each submit_sql and after a cancelled parameter dialog.
		/// </summary>
		protected void pParamEmpty()
		{
			for (int i = 0; i < 8; i++)
			{
				pName[0, i] = null;
				pValue[0, i] = null;
				pType[0, i] = null;
				pKey[0, i] = null;
				pIme[0, i] = null;
			}
		}

		/// <summary>
		/// Returns an empty string while no service has been created.
		/// </summary>
		public string ServiceVersion()
		{
			if (wSrv == null)
			{
				return string.Empty;
			}

			return wSrv.ServiceVersion();
		}

		public int GetConnectType()
		{
			return dbParam.ConnectType;
		}

		public int GetDBType()
		{
			return dbParam.DBtype;
		}

		/// <summary>
		/// Imports the rows of an Excel file into the selected table, one INSERT per row. A failing
		/// row is counted and skipped, and the other rows still go in. bdoublequotation wraps
		/// column names in double quotes. todate sends date-like values through wSrv.to_datestring
		/// instead of quoting them.
		/// </summary>
		protected void ExcelInport(TreeView tv, bool bdoublequotation, bool todate = true)
		{
			int errorCount = 0;
			DataSet dataSet = null;
			string msg = string.Empty;
			string quote = string.Empty;
			if (!IsSelectedNode(tv))
			{
				return;
			}

			errinfo.Clear();
			int importCount = 0;
			using (CCursor cCursor = new CCursor(this))
			{
				using (InportExcelClass inportExcelClass = new InportExcelClass())
				{
					dataSet = inportExcelClass.InportExcel(this, string.Empty, string.Empty);
					if (dataSet == null)
					{
						// These early returns happen before the try, so no summary message is
						// shown when nothing was read.
						return;
					}

					if (dataSet.Tables[0].Rows.Count < 1)
					{
						return;
					}
				}
			}
            
            {
				quote = (bdoublequotation ? "\"" : string.Empty);
				try
				{
					using (CCursor cCursor = new CCursor(this))
					{
						DataTable dataTable = dataSet.Tables[0];
						// Column names are lowercased, and the last one is closed with " ) VALUES
						// ( ". For columns A and B and the row (x, O'k), the statement is " insert
						// into T ( a, b ) VALUES ( 'x','O''k' )".
						string insertHead = " insert into " + wSrv.TableNameModify(tv.SelectedNode.Text) + " ( ";
						for (int i = 0; i < dataTable.Columns.Count - 1; i++)
						{
							insertHead = insertHead + quote + dataTable.Columns[i].ColumnName.ToLower() + quote + ", ";
						}

						insertHead = insertHead + quote + dataTable.Columns[dataTable.Columns.Count - 1].ColumnName.ToLower() + quote + " ) VALUES ( ";
						for (int j = 0; j < dataTable.Rows.Count; j++)
						{
							DataRow dataRow = dataTable.Rows[j];
							string cellValue = string.Empty;
							string insertSql = insertHead;
							for (int k = 0; k < dataTable.Columns.Count - 1; k++)
							{
								cellValue = dataRow[k].ToString();
								if (Tool.IsDate(cellValue))
								{
									if (todate)
									{
										insertSql = insertSql + wSrv.to_datestring(cellValue) + ",";
										continue;
									}

									// Values that are not converted are single-quoted, with
									// embedded quotes doubled.
									insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "',";
								}
								else
								{
									insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "',";
								}
							}

							cellValue = dataRow[dataTable.Columns.Count - 1].ToString();
							if (Tool.IsDate(cellValue))
							{
								if (todate)
								{
									insertSql = insertSql + wSrv.to_datestring(cellValue) + " )";
								}
								else
								{
									insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "' )";
								}
							}
							else
							{
								insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "' )";
							}

							wSrv.ExecuteNonQuery1(insertSql);
							if (dbsvex.IsServiceError(wSrv))
							{
								errorCount++;
								errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
								Console.WriteLine(wSrv.ws_errorMsg);
								// Only the first error text is kept for the final message. errinfo
								// is cleared so that the next row's error check starts fresh.
								if (string.IsNullOrEmpty(msg))
								{
									msg = wSrv.ws_errorMsg;
								}

								errinfo.Clear();
								continue;
							}

							importCount++;
						}
					}
				}
				finally
				{
					// Runs even when an exception escapes, and shows the import and error counts,
					// followed by the first error text if there was one.
					MessageInfo("インポート件数 : " + importCount + Environment.NewLine + "エラー件数 : " + errorCount);
					if (Tool.IsNoEmpty(msg))
					{
						MessageInfo(msg);
					}
				}
			}
		}

		/// <summary>
		/// Updates existing rows of the selected table from an Excel sheet, matching on the table's
		/// primary key. The sheet must hold a column for each key column, by name. Its first column
		/// is never written to the SET list. Returns made inside the try still reach finally, so
		/// the count message appears even then.
		/// </summary>
		protected void ExcelUpdate(TreeView tv)
		{
			if (!IsSelectedNode(tv))
			{
				return;
			}

			errinfo.Clear();
			int updateCount = 0;
			try
			{
				using (CCursor cCursor = new CCursor(this))
				{
					using (InportExcelClass inportExcelClass = new InportExcelClass())
					{
						string sql = wSrv.ShowPrimaryKey(tv.SelectedNode.Text);
						DataSet keyDataSet = wSrv.fill1(sql);
						if (dbsvex.IsServiceError(wSrv))
						{
							errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
							Console.WriteLine(wSrv.ws_errorMsg);
							return;
						}

						// With no primary key there is nothing to match rows on, so the update
						// stops and a message is shown.
						if (keyDataSet.Tables[0].Rows.Count < 1)
						{
							errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
							Console.WriteLine(wSrv.ws_errorMsg);
							MessageInfo("主キーが定義されていません。");
							return;
						}

						DataSet dataSet = inportExcelClass.InportExcel(this, string.Empty, string.Empty);
						if (dataSet == null)
						{
							return;
						}

						if (dataSet.Tables[0].Rows.Count < 1)
						{
							return;
						}

						DataTable dataTable = dataSet.Tables[0];
						sql = " update " + wSrv.TableNameModify(tv.SelectedNode.Text) + " set  ";
						for (int i = 0; i < dataTable.Rows.Count; i++)
						{
							DataRow dataRow = dataTable.Rows[i];
							string cmd = sql;
							// Starts at j = 1, which skips the sheet's first column. For key id
							// and columns id, name, age, one row gives " update T set  name =
							// 'a',age = '3' where id = '1'".
							for (int j = 1; j < dataTable.Columns.Count; j++)
							{
								cmd = cmd + dataTable.Columns[j].ColumnName + " = '" + dataRow[j].ToString().Replace("'", "''") + "',";
							}

							// Removes the trailing comma left by the SET loop.
							cmd = cmd.Remove(cmd.Length - 1, 1);
							for (int k = 0; k < keyDataSet.Tables[0].Rows.Count; k++)
							{
								DataRow keyRow = keyDataSet.Tables[0].Rows[k];
								string pkColumnName = keyRow[0].ToString();
								if (k < 1)
								{
									cmd += " where ";
								}
								else
								{
									cmd += " and ";
								}

								// Key columns are joined with " and ", and each key value is
								// looked up in the sheet row by the key column's name.
								cmd = cmd + pkColumnName + " = '" + dataRow[pkColumnName].ToString().Replace("'", "''") + "'";
							}

							wSrv.ExecuteNonQuery1(cmd);
							// A failed row is logged and skipped without being counted, and
							// errinfo is cleared before the next row.
							if (IsDBError(this, wSrv, ""))
							{
								errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
								errinfo.Clear();
								continue;
							}

							updateCount++;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageInfo(ex.Message);
			}
			finally
			{
				MessageInfo("アップデート件数 : " + updateCount);
			}
		}

		/// <summary>
		/// Imports CSV data through the FormInport dialog, which does the inserting. The header row
		/// is rewritten by TableOperation first. bdoublequotation and todate are not read here.
		/// </summary>
		protected void CsvArrayListInport(TreeView tv, bool bdoublequotation, bool todate = true)
		{
			if (!IsSelectedNode(tv))
			{
				return;
			}

			errinfo.Clear();
			ArrayList arrCsvData = null;
			using (new CCursor(this))
			{
				arrCsvData = GetArrCsvData(this, string.Empty, string.Empty, string.Empty);
				if (arrCsvData.Count < 1)
				{
					return;
				}
			}

			// The first element of the list is the header, a string array. GetSurround,
			// ColumnSplit and GetColumn turn it into the column form that replaces it at index 0.
			string[] header = (string[])arrCsvData[0];
			using (DBBrowser.InPort.TableOperation tableOperation = new DBBrowser.InPort.TableOperation())
			{
				tableOperation.GetSurround(wSrv);
				tableOperation.ColumnSplit(header, 0);
				arrCsvData[0] = tableOperation.GetColumn();
				using (FormInport formInport = new FormInport())
				{
					formInport.wSrv = wSrv;
					formInport.arrCsvData = arrCsvData;
					formInport.strBName = strCsvFileName;
					formInport.strTName = tv.SelectedNode.Text;
					formInport.strCName = string.Empty;
					// Seeds the dialog's counter at 1 and passes sqlcnt 32. After the dialog
					// closes, inscnt is read back as the processed count.
					formInport.inscnt = 1;
					formInport.sqlcnt = 32;
					formInport.ShowDialog(this);
					int inscnt = formInport.inscnt;
					// The denominator is arrCsvData.Count, which includes the header row.
					string message = string.Format("{0} / {1} 件処理しました。", inscnt, arrCsvData.Count);
					MessageInfo(message);
					if (Tool.IsNoEmpty(formInport.strErrMsg))
					{
						MessageInfo(formInport.strErrMsg);
					}
				}
			}
		}

		/// <summary>
		/// Works like ExcelInport for a CSV file read by InportCsv. Column names go through
		/// TableOperation.ColumnSplit with wSrv instead of being lowercased. The values, date
		/// handling, error counting and summary follow the same rules.
		/// </summary>
		protected void CsvInport(TreeView tv, bool bdoublequotation, bool todate = true)
		{
			int errorCount = 0;
			DataSet dataSet = null;
			string msg = string.Empty;
			string quote = string.Empty;
			if (!IsSelectedNode(tv))
			{
				return;
			}

			errinfo.Clear();
			int importCount = 0;
			using (new CCursor(this))
			{
				dataSet = InportCsv(this, string.Empty, "", "");
				if (dataSet == null)
				{
					return;
				}

				if (dataSet.Tables[0].Rows.Count < 1)
				{
					return;
				}
			}

			try
			{
				using (DBBrowser.InPort.TableOperation tableOperation = new DBBrowser.InPort.TableOperation())
				{
					using (new CCursor(this))
					{
						quote = (bdoublequotation ? "\"" : string.Empty);
						DataTable dataTable = dataSet.Tables[0];
						string insertHead = " insert into " + wSrv.TableNameModify(tv.SelectedNode.Text) + " ( ";
						for (int i = 0; i < dataTable.Columns.Count - 1; i++)
						{
							// Every column except the last is followed by ", ". The last one
							// closes the list below.
							string columnName = tableOperation.ColumnSplit(dataTable.Columns[i].ColumnName, wSrv);
							insertHead = insertHead + quote + columnName + quote + ", ";
						}

						string lastColumnName = tableOperation.ColumnSplit(dataTable.Columns[dataTable.Columns.Count - 1].ColumnName, wSrv);
						insertHead = insertHead + quote + lastColumnName + quote + " ) VALUES ( ";
						for (int j = 0; j < dataTable.Rows.Count; j++)
						{
							DataRow dataRow = dataTable.Rows[j];
							string cellValue = string.Empty;
							string insertSql = insertHead;
							for (int k = 0; k < dataTable.Columns.Count - 1; k++)
							{
								cellValue = dataRow[k].ToString();
								if (Tool.IsDate(cellValue))
								{
									if (todate)
									{
										insertSql = insertSql + wSrv.to_datestring(cellValue) + ",";
										continue;
									}

									insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "',";
								}
								else
								{
									insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "',";
								}
							}

							cellValue = dataRow[dataTable.Columns.Count - 1].ToString();
							if (Tool.IsDate(cellValue))
							{
								if (todate)
								{
									insertSql = insertSql + wSrv.to_datestring(cellValue) + " )";
								}
								else
								{
									insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "' )";
								}
							}
							else
							{
								insertSql = insertSql + "'" + cellValue.Replace("'", "''") + "' )";
							}

							wSrv.ExecuteNonQuery1(insertSql);
							if (dbsvex.IsServiceError(wSrv))
							{
								errorCount++;
								errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
								Console.WriteLine(wSrv.ws_errorMsg);
								if (string.IsNullOrEmpty(msg))
								{
									msg = wSrv.ws_errorMsg;
								}

								errinfo.Clear();
								continue;
							}

							importCount++;
						}
					}
				}
			}
			finally
			{
				MessageInfo("インポート件数 : " + importCount + Environment.NewLine + "エラー件数 : " + errorCount);
				if (Tool.IsNoEmpty(msg))
				{
					MessageInfo(msg);
				}
			}
		}

		/// <summary>
		/// Works like ExcelUpdate for CSV data. The primary key is checked before the file is read.
		/// GetArrCsvData rows are converted to a DataTable by ConvertTexttoExcel, and the first
		/// column is again left out of the SET list.
		/// </summary>
		protected void CsvUpDate(TreeView tv)
		{
			if (!IsSelectedNode(tv))
			{
				return;
			}

			errinfo.Clear();
			ArrayList arrCsvData = null;
			int updateCount = 0;
			try
			{
				using (new CCursor(this))
				{
					string sql = wSrv.ShowPrimaryKey(tv.SelectedNode.Text);
					DataSet keyDataSet = wSrv.fill1(sql);
					if (IsDBError(this, wSrv, ""))
					{
						errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
						return;
					}

					if (keyDataSet.Tables[0].Rows.Count < 1)
					{
						errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
						Console.WriteLine(wSrv.ws_errorMsg);
						MessageInfo("主キーが定義されていません。");
						return;
					}

					arrCsvData = GetArrCsvData(this, string.Empty, string.Empty, string.Empty);
					if (arrCsvData.Count < 1)
					{
						return;
					}

					// The converted table's column names must match the key column names, because
					// dataRow[pkColumnName] below looks values up by name.
					DataSet dataSet = ConvertTexttoExcel(arrCsvData);
					DataTable dataTable = dataSet.Tables[0];
					sql = " update " + wSrv.TableNameModify(tv.SelectedNode.Text) + " set  ";
					for (int i = 0; i < dataTable.Rows.Count; i++)
					{
						DataRow dataRow = dataTable.Rows[i];
						string cmd = sql;
						for (int j = 1; j < dataTable.Columns.Count; j++)
						{
							cmd = cmd + dataTable.Columns[j].ColumnName + " = '" + dataRow[j].ToString().Replace("'", "''") + "',";
						}

						cmd = cmd.Remove(cmd.Length - 1, 1);
						for (int k = 0; k < keyDataSet.Tables[0].Rows.Count; k++)
						{
							DataRow keyRow = keyDataSet.Tables[0].Rows[k];
							string pkColumnName = keyRow[0].ToString();
							if (k < 1)
							{
								cmd += " where ";
							}
							else
							{
								cmd += " and ";
							}

							cmd = cmd + pkColumnName + " = '" + dataRow[pkColumnName].ToString().Replace("'", "''") + "'";
						}

						wSrv.ExecuteNonQuery1(cmd);
						if (IsDBError(this, wSrv, ""))
						{
							errinfo.WarningLog(this, wSrv, MethodInfo.GetCurrentMethod().Name);
							errinfo.Clear();
							continue;
						}

						updateCount++;
					}
				}
			}
			catch (Exception ex)
			{
				MessageInfo(ex.Message);
			}
			finally
			{
				MessageInfo("アップデート件数 : " + updateCount);
			}
		}

		/// <summary>
		/// Inserts strInsert + strInsert2 at the caret and leaves the caret between them. For text
		/// "ab" with the caret at 1, inserting "(" and ")" gives "a()b" with the caret at 2.
		/// </summary>
		protected void TextInsert(RichTextBoxEx tb1, string strInsert, string strInsert2)
		{
			int selectionStart = tb1.SelectionStart;
			string strBefore = tb1.Text.Substring(0, selectionStart);
			string strAfter = tb1.Text.Substring(selectionStart);
			tb1.Text = strBefore + strInsert + strInsert2 + strAfter;
			tb1.SelectionStart = selectionStart + strInsert.Length;
			tb1.Focus();
		}

		/// <summary>
		/// Builds the editor's context menu. cmTxt_Opening reads Items[0] to Items[4] by position,
		/// so the first four entries and the separator must stay in this order.
		/// </summary>
		protected void SetContextMenuStrip(RichTextBox rt)
		{
			ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
			ToolStripMenuItem tmiSave = new ToolStripMenuItem("保存");
			ToolStripMenuItem tmiNewSave = new ToolStripMenuItem("名前を付けて保存");
			ToolStripMenuItem tmiLoad = new ToolStripMenuItem("ファイルを開く");
			ToolStripMenuItem tmiCmdTest = new ToolStripMenuItem("コマンドテスト");
			tmiCmdTest.Click += tmiTxtCmdTest_Click;
			ToolStripMenuItem tmiWordWrap = new ToolStripMenuItem("右端で折り返す");
			tmiWordWrap.Click += tmiTxtWordWrap_Click;
			tmiWordWrap.Checked = rt.WordWrap;
			tmiSave.Click += tmiTxtSave_Click;
			tmiNewSave.Click += tmiTxtNewSave_Click;
			tmiLoad.Click += tmiTxtLoad_Click;
			ToolStripMenuItem tmiSelAll = new ToolStripMenuItem("すべて選択");
			tmiSelAll.Click += tmiTxtSelAll_Click;
			ToolStripMenuItem tmiCut = new ToolStripMenuItem("切り取り");
			tmiCut.Click += tmiTxtCut_Click;
			ToolStripMenuItem tmiCopy = new ToolStripMenuItem("コピー");
			tmiCopy.Click += tmiTxtCopy_Click;
			ToolStripMenuItem tmiPaste = new ToolStripMenuItem("貼り付け");
			tmiPaste.Click += tmiTxtPaste_Click;
			// The tab-width item carries the editor in its Tag, and each child carries its width
			// as an int. tmiTabLength_Click reads both.
			ToolStripMenuItem tmiTabLength = new ToolStripMenuItem("タブ幅") { Tag = rt };
			foreach (int n in new int[] { 2, 4, 8 })
				tmiTabLength.DropDownItems.Add(new ToolStripMenuItem(n.ToString(), null, tmiTabLength_Click) { Tag = n });
			ToolStripMenuItem tmiFont = new ToolStripMenuItem("フォント", null, tmiTxtFont_Click);
			contextMenuStrip.Opening += cmTxt_Opening;
			contextMenuStrip.Items.AddRange(new ToolStripItem[13]
			{
				tmiSelAll,
				tmiCut,
				tmiCopy,
				tmiPaste,
				new ToolStripSeparator(),
				tmiLoad,
				tmiSave,
				tmiNewSave,
				tmiWordWrap,
				tmiTabLength,
				tmiFont,
				new ToolStripSeparator(),
				tmiCmdTest
			});
			rt.ContextMenuStrip = contextMenuStrip;
			tmiSave.ForeColor = Color.Black;
		}

		/// <summary>
		/// Finds the editor a menu item acts on, through the owning ContextMenuStrip's
		/// SourceControl. Returns null when the item is not owned by a ContextMenuStrip.
		/// </summary>
		protected RichTextBoxEx GetTxtBox(ToolStripMenuItem tmi)
		{
			if (tmi == null)
			{
				return null;
			}

			ContextMenuStrip contextMenuStrip = tmi.Owner as ContextMenuStrip;
			if (contextMenuStrip == null)
			{
				return null;
			}

			return contextMenuStrip.SourceControl as RichTextBoxEx;
		}

		protected void tmiTxtLoad_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				// The caption becomes whatever OpenSqlFile returns.
				Text = txtBox.OpenSqlFile();
			}
		}

		protected void rt_TextChanged(object sender, EventArgs e)
		{
			RichTextBox richTextBox = sender as RichTextBox;
			// Sets the sender's Tag to true when its text changes.
			richTextBox.Tag = true;
		}

		/// <summary>
		/// Adjusts the first five menu entries before the menu opens. Select All needs some text,
		/// and Cut and Copy need a selection. The separator shows whenever any of those four
		/// entries is visible.
		/// </summary>
		protected void cmTxt_Opening(object sender, CancelEventArgs e)
		{
			ContextMenuStrip contextMenuStrip = sender as ContextMenuStrip;
			if (contextMenuStrip != null)
			{
				ToolStripMenuItem tmiSelAll = contextMenuStrip.Items[0] as ToolStripMenuItem;
				ToolStripMenuItem tmiCut = contextMenuStrip.Items[1] as ToolStripMenuItem;
				ToolStripMenuItem tmiCopy = contextMenuStrip.Items[2] as ToolStripMenuItem;
				ToolStripMenuItem tmiPaste = contextMenuStrip.Items[3] as ToolStripMenuItem;
				ToolStripSeparator toolStripSeparator = contextMenuStrip.Items[4] as ToolStripSeparator;
				RichTextBoxEx richTextBoxEx = contextMenuStrip.SourceControl as RichTextBoxEx;
				if (richTextBoxEx != null)
				{
					bool bAnyShown = false;
					if (richTextBoxEx.TextLength > 0)
					{
						bAnyShown = true;
						tmiSelAll.Visible = true;
					}
					else
					{
						tmiSelAll.Visible = false;
					}

					if (richTextBoxEx.SelectedText.Length > 0)
					{
						tmiCut.Visible = true;
						tmiCopy.Visible = true;
						bAnyShown = true;
					}
					else
					{
						tmiCut.Visible = false;
						tmiCopy.Visible = false;
					}

					IDataObject dataObject = Clipboard.GetDataObject();
					bool bCanPaste = false;
					int formatCount = 0;
					string[] formats = dataObject != null ? dataObject.GetFormats() : new string[0];
					foreach (string format in formats)
					{
						formatCount++;
						if (richTextBoxEx.CanPaste(DataFormats.GetFormat(format)))
						{
							bCanPaste = true;
						}
					}

					// bCanPaste implies at least one format, so Paste is visible whenever the
					// clipboard holds any data. It is enabled only when the editor can paste one
					// of those formats; data in no pastable format shows Paste greyed out.
					if (bCanPaste || formatCount > 0)
					{
						tmiPaste.Visible = true;
						bAnyShown = true;
						if (bCanPaste)
						{
							tmiPaste.Enabled = true;
						}
						else
						{
							tmiPaste.Enabled = false;
						}
					}
					else
					{
						tmiPaste.Visible = false;
					}

					if (toolStripSeparator != null)
					{
						if (bAnyShown)
						{
							toolStripSeparator.Visible = true;
						}
						else
						{
							toolStripSeparator.Visible = false;
						}
					}
				}
			}
		}

		protected void tmiTxtPaste_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				try
				{
					// Any exception from Paste is caught and ignored.
					txtBox.Paste();
				}
				catch (Exception)
				{
				}
			}
		}

		protected void tmiTxtCopy_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				txtBox.Copy();
			}
		}

		protected void tmiTxtCut_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				txtBox.Cut();
			}
		}

		protected void tmiTxtSelAll_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				txtBox.SelectAll();
			}
		}

		/// <summary>
		/// Writes, without running it, a test SELECT that exercises the dialect helpers of wSrv. It
		/// uses today's date and the date 777 months earlier as quoted yyyyMMdd literals, and
		/// selects from dual.
		/// </summary>
		protected void tmiTxtCmdTest_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				string today = $"'{DateTime.Today.ToString("yyyyMMdd")}'";
				string pastDate = $"'{DateTime.Today.AddMonths(-777).ToString("yyyyMMdd")}'";
				string sql = "select " + Environment.NewLine;
				sql = sql + today + " 日付１," + Environment.NewLine;
				sql = sql + pastDate + " 日付２," + Environment.NewLine;
				sql = sql + wSrv.sysdate(false) + "\"sysdate(%Y%m%d)\"," + Environment.NewLine;
				sql = sql + wSrv.sysdate(true) + "\"sysdate(%Y/%m/%d)\"," + Environment.NewLine;
				sql = sql + wSrv.to_date(today, "'YYYYMMDD'") + " to_date, " + Environment.NewLine;
				sql = sql + wSrv.nvl("null", "123") + " nvl, " + Environment.NewLine;
				sql = sql + wSrv.lpad("dummy", 10, "1111111111") + " lpad," + Environment.NewLine;
				sql = sql + wSrv.TO_WAREKI(pastDate) + " TO_WAREKI," + Environment.NewLine;
				sql = sql + wSrv.curday("-10") + " curday, " + Environment.NewLine;
				sql = sql + wSrv.YEARS_OF_AGE(today, pastDate) + " YEARS_OF_AGE, " + Environment.NewLine;
				sql = sql + wSrv.YEARS_OF_AGE_DAY(today, pastDate) + " YEARS_OF_AGE_DAY, " + Environment.NewLine;
				sql = sql + wSrv.YEARS_OF_AGE_MON(today, pastDate) + " YEARS_OF_AGE_MON " + Environment.NewLine;
				sql += " from dual ";
				txtBox.Text = sql;
			}
		}

		protected void tmiTxtSave_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				txtBox.SaveSqlFile();
			}
		}

		protected void tmiTxtNewSave_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(tmi);
			if (txtBox != null)
			{
				txtBox.SaveNewSqlFile();
				// After Save As, the caption shows the new file name.
				Text = txtBox.strFileName;
			}
		}

		protected void tmiTxtWordWrap_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			RichTextBoxEx txtBox = GetTxtBox(toolStripMenuItem);
			if (txtBox != null)
			{
				// Flips WordWrap and keeps the check mark in step with the new value.
				toolStripMenuItem.Checked = (txtBox.WordWrap = !txtBox.WordWrap);
			}
		}

		/// <summary>
		/// Sets the editor's tab width from the clicked sub-item. The editor comes from the parent
		/// item's Tag, because GetTxtBox returns null for items owned by the drop-down.
		/// </summary>
		protected void tmiTabLength_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			// Clicking the width that is already checked does nothing.
			if (toolStripMenuItem.Checked)
			{
				return;
			}

			ToolStripMenuItem parentItem = toolStripMenuItem.OwnerItem as ToolStripMenuItem;
			if (parentItem == null)
			{
				return;
			}

			RichTextBoxEx richTextBoxEx = parentItem.Tag as RichTextBoxEx;
			if (richTextBoxEx == null)
			{
				return;
			}

			richTextBoxEx.TabSpaceLength = (int)toolStripMenuItem.Tag;
			// At most one width is checked at a time, so the loop stops after unchecking the first
			// checked one.
			foreach (ToolStripMenuItem dropDownItem in parentItem.DropDownItems)
			{
				if (dropDownItem.Checked)
				{
					dropDownItem.Checked = false;
					break;
				}
			}

			toolStripMenuItem.Checked = true;
		}

		protected void tmiTxtFont_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem tmi = sender as ToolStripMenuItem;
			RichTextBox richTextBox = GetTxtBox(tmi);
			if (richTextBox != null)
			{
				using (FontDialog fontDialog = new FontDialog())
				{
					// SelectionFont is null when the selection mixes fonts. In that case the
					// dialog opens with its default font.
					if (richTextBox.SelectionFont != null)
					{
						fontDialog.Font = richTextBox.SelectionFont;
					}

					if (fontDialog.ShowDialog(this) == DialogResult.OK)
					{
						// Only the selected text receives the chosen font.
						richTextBox.SelectionFont = fontDialog.Font;
					}
				}
			}
		}

        #region コード
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// Loads imageList2 from resources and names its images 0 to 2, then sets the form's base
		/// size, font scaling, icon and caption.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBaseMDI));
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "db_connect_b.ico");
            this.imageList2.Images.SetKeyName(1, "file_sq_b.ico");
            this.imageList2.Images.SetKeyName(2, "file_search_b.ico");
            // 
            // FormBaseMDI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 334);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormBaseMDI";
            this.Text = "FormBaseMDI";
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
