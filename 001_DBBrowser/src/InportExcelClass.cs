/*
 * Loads one worksheet of an Excel workbook into a DataSet, using either an OLE DB provider or
 * Excel COM automation depending on the "InportExcelType" app setting. InportExcel opens a file
 * dialog when no path is given, then hands off to one of the two readers. Each reader asks the
 * user to pick a sheet through formSelect when there are several, fills one table named after that
 * sheet and sets the DataSet Namespace to the file path. Failures and cancels are recorded in the
 * shared errinfo state, and the caller gets null.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SysKobo.Stdlib;
using SysKobo.Forms;
using SysKobo.DBService;
using System.Data.OleDb;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using DBBrowser.UForm;

namespace DBBrowser {
	public class InportExcelClass : IDisposable {
		#region dispose
		/// --------------------------------------------------------------
		/// <summary>
		///     リソースの破棄 </summary>
		/// --------------------------------------------------------------
		public void Dispose() {
		}

		#endregion

		// フィルターの設定
		const string openFileDialogFilter2 = "Excelﾌｧｲﾙ(*.xls;*.xlsx;*.xlsm)|*.xls;*.xlsx;*.xlsm|All Files (*.*)|*.*";
		const string strCancel = "キャンセル";

		/// --------------------------------------------------------------
		/// <summary>
		///     Excelを読み込んで(つづき)可能な場合はテーブルを作る</summary>
		/// <returns>
		///		成否</returns>
		/// --------------------------------------------------------------
		public DataSet InportExcel(object sender, string strFile, string strInitialDirectory) {
			Form parent = sender as Form;

			// If an error is already recorded in errinfo, the import stops here and the caller
			// gets null, the same result as a cancelled dialog.
			if (errinfo.IsErr()) {
				return null;
			}

			// The file dialog opens only when the path is empty; a path that is passed in is used
			// as is.
			if (strFile == string.Empty) {
				using (OpenFileDialog OpenFileDialog1 = new OpenFileDialog()) {
					OpenFileDialog1.FileName = strFile;
					OpenFileDialog1.Filter = openFileDialogFilter2;
					OpenFileDialog1.InitialDirectory = strInitialDirectory;
					OpenFileDialog1.Title = "Excelﾌｧｲﾙを開く";

					if (OpenFileDialog1.ShowDialog(parent) != DialogResult.OK) {
						// A cancel records a message in errinfo rather than throwing, so the
						// caller sees a null result together with that message.
						errinfo.MsgSet(strCancel);
						return null;
					}

					strFile = OpenFileDialog1.FileName;
				}
			}

			string Extension = Path.GetExtension(strFile);

			// Only the exact value "OleDB" selects the OLE DB reader; any other or missing setting
			// uses Excel interop.
			string strInportExcelType = Tool.GetAppSettings("InportExcelType", "", false);
			if (strInportExcelType == "OleDB") {
				return InportExcelOleDBProvider(sender, strFile);
			}

			return InportExcelInteropExcel(sender, strFile);
		}
		/// --------------------------------------------------------------
		/// <summary>
		///     OleDBプロバイダでExcelを読み込んで(つづき)可能な場合はテーブルを作る</summary>
		/// <returns>
		///		成否</returns>
		/// --------------------------------------------------------------
		private DataSet InportExcelOleDBProvider(object sender, string strFile) {
			string strCnn = string.Empty;
			// The provider name comes from the "LocalExcel" DB parameters. When that is empty, it
			// comes from the app setting named by webservice.OleDBProvider.
			DBparam dbParam = dbsvex.SetDBParam(this, "LocalExcel");

			if (dbParam == null) {
				dbParam = new DBparam();
			}
			if (string.IsNullOrEmpty(dbParam.Driver)) {
				dbParam.Driver = Tool.GetAppSettings(webservice.OleDBProvider, "", false);
			}

			errinfo.Clear();

			strCnn = "Provider=" + dbParam.Driver + ";Data Source=";

			// Excel2007以上の場合拡張子XLSXで
			strCnn += strFile + ";";
			// For example, "book.XLS" lowercases to ".xls" and gets "Excel 8.0", while ".xlsx" and
			// ".xlsm" get "Excel 12.0 Xml". HDR=YES makes the first sheet row supply the column
			// names.
			strCnn += "Extended Properties=\"" + (Path.GetExtension(strFile).ToLower() == ".xls" ? "Excel 8.0" : "Excel 12.0 Xml") + ";HDR=YES\";";

			DataSet dSet = null;
			string strSql = string.Empty;
			formBase parent = sender as formBase;
			using (formSelect formSelect = new formSelect()) {
				using (OleDbConnection cn = new OleDbConnection(strCnn)) {
					formSelect.form_Init(parent.iniFile.iniFileName, true);
					using (new SysKobo.Stdlib.CCursor(parent)) {
						// Excelファイルに接続
						cn.Open();
					}

					formSelect.Text = "シート選択";

					// Excel上でのテーブルを読み込み
					DataTable dt = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables_Info,
							new Object[] { null, null, null, "TABLE" });

					string strTableName = string.Empty;

					// When there is more than one entry, the schema table itself is offered for
					// selection, and formSelect.strSelect returns the chosen name.
					if (dt.Rows.Count > 1) {
						formSelect.dSet = new DataSet();
						formSelect.dSet.Tables.Add(dt);
						if (formSelect.ShowDialog(parent) == DialogResult.OK) {
							strSql = "SELECT * FROM [" + formSelect.strSelect + "]";
							strTableName = formSelect.strSelect;
						} else {
							// Returning from inside the using blocks still disposes the connection
							// and the selection form.
							return null;
						}
					} else {
						DataRow row = dt.Rows[0];

						strSql = "SELECT * FROM [" + row["TABLE_NAME"].ToString() + "]";
						strTableName = row["TABLE_NAME"].ToString();
					}

					using (CCursor cur = new CCursor(parent)) {
						dSet = new DataSet();

						// シートからクエリ発行し読み込み
						OleDbDataAdapter da = new OleDbDataAdapter(strSql, cn);
						// Fill creates a table named after the sheet, which is the same name given
						// to the table on the interop path.
						da.Fill(dSet, strTableName);
						dSet.Namespace = strFile;
					}
				}
			}

			return dSet;
		}
		/// --------------------------------------------------------------
		/// <summary>
		///     Excel.Interopを使用してExcelを読み込んで(つづき)可能な場合はテーブルを作る</summary>
		/// <returns>
		///		成否</returns>
		/// --------------------------------------------------------------
		private DataSet InportExcelInteropExcel(object sender, string strFile) {
			formBase parent = sender as formBase;

			DataSet dSet = null;
			DataTable dTable = new DataTable();
			DataRow dRow = null;

			Excel.Application objApp = null;
			Excel.Workbooks objBooks = null;
			Excel.Workbook objBook = null;
			Excel.Sheets objSheets = null;
			Excel.Worksheet objSheet = null;
			Excel.Range objCells = null;
			Excel.Range objRange1 = null;

			try {
				using (new SysKobo.Stdlib.CCursor(parent)) {
					objApp = new Excel.Application();
					// Turning alerts off keeps Excel from raising prompts while workbooks are
					// opened and closed.
					objApp.DisplayAlerts = false;

					objBooks = objApp.Workbooks;
					objBook = objBooks.Open(strFile);
					objSheets = objBook.Worksheets;
				}
				string strTableName = string.Empty;
				int nSelect = -1;

				// Excel collections are 1-based, so objSheets[1] is the first sheet. A workbook
				// with a single sheet is read without asking.
				if (objSheets.Count < 2) {
					objSheet = (Excel.Worksheet)objSheets[1];
					strTableName = objSheet.Name;
				} else {
					using (formSelect formSelect = new formSelect()) {
						formSelect.form_Init(parent.iniFile.iniFileName, true);
						DataTable dt = new DataTable();
						dt.Columns.Add("TABLE_NAME");
						formSelect.dSet = new DataSet();
						formSelect.dSet.Tables.Add(dt);
						formSelect.Text = "シート選択";

						// Sheets are listed in order, so the zero-based formSelect.nSelect maps to
						// objSheets[nSelect + 1].
						for (int i = 0; i < objSheets.Count; i++) {
							objSheet = (Excel.Worksheet)objSheets[i + 1];
							dt.Rows.Add(objSheet.Name);
						}

						if (formSelect.ShowDialog(parent) == DialogResult.OK) {
							strTableName = formSelect.strSelect;
							nSelect = formSelect.nSelect;
							objSheet = (Excel.Worksheet)objSheets[nSelect + 1];
						} else {
							// On cancel, the workbook is closed without saving before returning.
							// The finally block still releases the COM references.
							objBook.Close(false);
							objApp.Quit();
							return null;
						}
					}
				}
				objCells = objSheet.Cells;
				objRange1 = objCells[1, 1];

				// The range that is read starts at A1 and is sized to the used range's counts; for
				// example, 10 rows and 4 columns read A1:D10.
				int nRecords = objSheet.UsedRange.Rows.Count;
				int nCols = objSheet.UsedRange.Columns.Count;

				objRange1 = objRange1.Resize[nRecords, nCols];
				// Value on a multi-cell range returns a 1-based two-dimensional array, so indexing
				// starts at [1,1].
				object[,] arrayObj = objRange1.Value;

				using (new SysKobo.Stdlib.CCursor(parent)) {
					// ヘッダ行の登録
					object objCol;
					// Row 1 becomes the column names with periods removed, so "No.1" becomes
					// "No1". A blank header passes an empty name, which DataTable replaces with a
					// default ColumnN name.
					for (int i = 1; i <= nCols; i++) {
						objCol = arrayObj[1, i];
						if (Tool.IsNoEmpty(objCol)) {
							string strColName = objCol.ToString().Replace(".", "");
							dTable.Columns.Add(strColName);
						} else {
							dTable.Columns.Add(string.Empty);
						}
					}

					// 内容の登録
					for (int i = 2; i <= nRecords; i++) {
						dRow = dTable.NewRow();
						for (int j = 1; j <= nCols; j++) {
							dRow[j - 1] = arrayObj[i, j];
						}

						dTable.Rows.Add(dRow);
					}

					dTable.TableName = strTableName;
					dSet = new DataSet();
					dSet.Tables.Add(dTable);
					dSet.Namespace = strFile;

					// book終了処理
					objBook.Close();
					//books終了
					objApp.Quit();
				}
			} catch (Exception ex) {
				// The exception is shown through errinfo. dSet is still null at this point, so the
				// method returns null.
				Console.WriteLine(ex.ToString());
				if (objBook != null) {
					objBook.Close(false);
				}
				if (objApp != null) {
					objApp.Quit();
				}
				errinfo.MsgShow(parent, ex);
			} finally {
				//releaseObjectが必要
				FinalReleaseComObject(objRange1);
				FinalReleaseComObject(objCells);
				FinalReleaseComObject(objSheet);
				FinalReleaseComObject(objSheets);
				FinalReleaseComObject(objBook);
				FinalReleaseComObject(objBooks);
				FinalReleaseComObject(objApp);
			}

			return dSet;
		}
		/// --------------------------------------------------------------
		/// <summary>
		///     メモリ開放 </summary>
		/// --------------------------------------------------------------
		private void FinalReleaseComObject(object o) {
			// Null references and non-COM values are skipped, so the finally block can pass
			// references that were never assigned.
			if (o != null && Marshal.IsComObject(o)) {
				Marshal.FinalReleaseComObject(o);
			}
		}
	}
}
