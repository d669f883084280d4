/*
 * Builds and runs the DDL and INSERT statements that import tabular data into a SQLite, Oracle or
 * PostgreSQL database through a websqlcmd service. Field descriptors of the form name:type:len are
 * split by ColumnSplit into the shared column, datatype and datalen arrays, and the CREATE
 * builders read those arrays, so each builder calls ColumnSplit before its loop. CreateTable
 * dispatches on the database type. It first looks for an existing table and asks the user whether
 * to drop it, empty it or append to it, and it issues CREATE TABLE only when that purge step
 * returns -1. The existence checks overwrite _strTableName with the spelling found in the catalog,
 * so later statements that use the stored name, such as EditInsertSQL, target that spelling.
 */
using System;
using System.Linq;

using System.Data;
using SysKobo.Stdlib;
using SysKobo.Forms;
using SysKobo.DBService;

namespace DBBrowser.InPort
{
	/// <summary>
	/// Each call to ColumnSplit or to an existence check overwrites this instance's fields, so an
	/// instance carries state for one table at a time.
	/// </summary>
	public class TableOperation : IDisposable
	{
		/// <summary>
		/// Column names from the last ColumnSplit(String[]) call, indexed like the fields passed to
		/// it; null until that call. GetColumn hands out this array reference.
		/// </summary>
		private String[] column;
		private string[] datatype;
		/// <summary>
		/// Third part of each descriptor; an entry stays null when its descriptor has fewer than
		/// three parts.
		/// </summary>
		private string[] datalen;
		/// <summary>
		/// Lookup of source type names (CFM) to target type names (CTO), filled by
		/// CreateColumnsTable and queried by GetDataType.
		/// </summary>
		DataTable dtColumns;

		/// <summary>
		/// 変換マスターテーブルを作る 
		/// </summary>
		protected void CreateColumnsTable()
		{
			// Both constructors call this; GetDataType would throw on a null table without it. For
			// example, a source type of VARCHAR2 maps to TEXT.
			dtColumns = new DataTable();
			dtColumns.TableName = "ColumnsTable";
			dtColumns.Columns.Add("CFM");
			dtColumns.Columns.Add("CTO");
			dtColumns.Rows.Add(new Object[] { "DATE", "DATETIME" });

			dtColumns.Rows.Add(new Object[] { "VARCHAR2", "TEXT" });
			dtColumns.Rows.Add(new Object[] { "NUMBER", "INTEGER" });
			dtColumns.Rows.Add(new Object[] { "BLOB", "BLOB" });
		}

		public void Dispose()
		{
		}

		private string _strVARCHAR = string.Empty;
		private string _strTableName = string.Empty;

		public TableOperation()
		{
			// Reads the VARCHAR app setting and falls back to VARCHAR(1024) when it is missing;
			// this type is used for untyped columns and for type code 0.
			_strVARCHAR = SysKobo.Stdlib.Tool.GetAppSettings("VARCHAR", "VARCHAR(1024)", false);
			_strTableName = string.Empty;
			CreateColumnsTable();
		}

		public TableOperation(string strTempName)
		{
			_strVARCHAR = SysKobo.Stdlib.Tool.GetAppSettings("VARCHAR", "VARCHAR(1024)", false);
			// Kept as passed; case is adjusted later by the existence checks and purge methods.
			_strTableName = strTempName;
			CreateColumnsTable();
		}
		public string strVARCHAR
		{
			get { return _strVARCHAR; }
			set { _strVARCHAR = value; }
		}
		public string strTableName
		{
			get { return _strTableName; }
			set { _strTableName = value; }
		}
		/// <summary>
		/// Returns the internal array itself, so a caller's changes to it affect later CREATE
		/// statements built before the next ColumnSplit.
		/// </summary>
		public String[] GetColumn()
		{
			return column;
		}

		/// <summary>
		/// SQL を実行する 
		/// sender : フォーム
		/// wSrv : データベースサービス
		/// strSQL : 実行する DDL SQL文
		/// strMessage : 確認メッセージ
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strSQL"></param>
		public bool ExecuteNonQuery(object sender, websqlcmd wSrv, string strSQL, string strMessage)
		{
			// sender must be a formBase; otherwise formTop is null and the MessageYesNo call below
			// throws.
			formBase formTop = sender as formBase;
			// The statement runs only on Yes. No returns false without touching the database, and
			// the purge methods read that false as a signal to offer the next option.
			if (formTop.MessageYesNo(strMessage) == System.Windows.Forms.DialogResult.Yes)
			{
				// Returns true whenever the user answered Yes, even if the statement failed and
				// the error was shown; callers read a failure from the service error.
				wSrv.ExecuteNonQuery1(strSQL);
				if (dbsvex.IsServiceError(wSrv))
				{
					errinfo.MsgShow(formTop, wSrv);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// 文字列括弧を取り出す
		/// </summary>
		/// <param name="wSrv"></param>
		/// <returns></returns>
		public string[] GetSurround(websqlcmd wSrv)
		{
			// SQLite and any unlisted type get square brackets, Oracle and PostgreSQL get double
			// quotes.
			String[] SQLite = { "[", "]" };
			String[] Oracle = { "\"", "\"" };
			String[] PostgreSQL = { "\"", "\"" };

			if (wSrv.DBType == DBparam.DBT.SQLite)
			{
				return SQLite;
			}
			else if (wSrv.DBType == DBparam.DBT.Oracle)
			{
				return Oracle;
			}
			else if (wSrv.DBType == DBparam.DBT.PostgreSQL)
			{
				return PostgreSQL;
			}
			return SQLite;
		}

		/// <summary>
		/// テーブル名を取得する
		/// </summary>
		/// <param name="wSrv"></param>
		/// <returns></returns>
		protected string GetTableName(websqlcmd wSrv)
		{
			// Folds the stored name: upper case for Oracle, lower case for SQLite and PostgreSQL,
			// unchanged for other types. For example, Sales becomes SALES on Oracle and sales on
			// PostgreSQL.
			if (wSrv.DBType == DBparam.DBT.SQLite)
			{
				return _strTableName.ToLower();
			}
			else if (wSrv.DBType == DBparam.DBT.Oracle)
			{
				return _strTableName.ToUpper();
			}
			else if (wSrv.DBType == DBparam.DBT.PostgreSQL)
			{
				return _strTableName.ToLower();
			}
			return _strTableName;
		}

		/// <summary>
		/// テーブル名を取得する
		/// </summary>
		/// <param name="wSrv"></param>
		/// <returns></returns>
		protected string GetTableName(websqlcmd wSrv,string strTblName)
		{
			// Same folding as the overload above, applied to the given name instead of the stored
			// one; a null name throws for the three listed types.
			if (wSrv.DBType == DBparam.DBT.SQLite)
			{
				return strTblName.ToLower();
			}
			else if (wSrv.DBType == DBparam.DBT.Oracle)
			{
				return strTblName.ToUpper();
			}
			else if (wSrv.DBType == DBparam.DBT.PostgreSQL)
			{
				return strTblName.ToLower();
			}
			return strTblName;
		}

		/// <summary>
		/// Excel のデーターでは型定義がないので、列幅から型を推定する 
		/// </summary>
		/// <param name="strType"></param>
		/// <returns></returns>
		public string GetDataType(string strType)
		{
			// Strings longer than one character are treated as type names and looked up in
			// dtColumns. Single characters are treated as numeric codes. For example, VARCHAR2
			// gives TEXT, CLOB has no row and is returned unchanged, 1 gives INTEGER, 3 gives BLOB
			// and 2 gives lowercase text.
			if (strType.Length > 1)
			{
				DataRow[] rows = dtColumns.Select(string.Format("[CFM] = '{0}' ", strType));
				// Exactly one matching row is required; with zero matches the input name is passed
				// through as the column type.
				if (rows.Length == 1)
				{
					return rows[0]["CTO"].ToString();
				}
				return strType;
			}
			// Single-character codes: 0 gives the configured default text type, 1 gives INTEGER, 3
			// gives BLOB, and any other result of Tool.atoi gives text.
			if (Tool.IsNoEmpty(strType))
			{
				int i = Tool.atoi(strType);
				if (i == 0)
				{
					return _strVARCHAR;
				}
				else if (i == 1)
				{
					return "INTEGER";
				}
				else if (i == 3)
				{
					return "BLOB";
				}
				return "text";
			}
			// Reached by the empty string, so an empty type part still yields a usable column
			// type.
			return _strVARCHAR;
		}


		/// <summary>
		/// 分解して、列分けする 
		/// </summary>
		/// <param name="field"></param>
		/// <param name="wSrv"></param>
		/// <returns></returns>
		public string ColumnSplit(string field, websqlcmd wSrv)
		{
			// Returns only the trimmed name part of one descriptor, for use in INSERT column
			// lists. Oracle upper-cases it first, so " Price:1:10" gives Price on SQLite and PRICE
			// on Oracle.
			string[] columns;
			
			//DB種別で大文字小文字を考慮

			if (wSrv.DBType == DBparam.DBT.SQLite)
			{
				columns = field.Split(new char[] {':'});
			}
			else if (wSrv.DBType == DBparam.DBT.Oracle)
			{
				columns = field.ToUpper().Split(new char[] {':'});
			}
			else if (wSrv.DBType == DBparam.DBT.PostgreSQL)
			{
				//PostgreSQLは大文字はダブルクォーテーションで囲まなければならない
				columns = field.Split(new char[] { ':' });
			}
			else
			{
				columns = field.Split(new char[] {':'});
			}
			return columns[0].Trim();	//最初に何故かスペースを入れているので、トリムをかける。
		}

		/// <summary>
		/// bTo selects the case: 0 keeps it, 1 upper-cases and any other value lower-cases. Fresh
		/// arrays sized to fields are allocated on each call, so indexes line up with fields. For
		/// example, "Qty:1" gives the column Qty, the datatype INTEGER and a null datalen.
		/// </summary>
		public void ColumnSplit(String[] fields, int bTo=0)
		{
			column = new String[fields.Length];
			datatype = new String[fields.Length];
			datalen = new String[fields.Length];

			for (int i = 0; i < fields.Length; i++)
			{
				String[] columns;
				switch (bTo)
				{
					case 0:
						columns = fields[i].Split(new char[] { ':' });
						break;
					case 1:
						columns = fields[i].ToUpper().Split(new char[] { ':' });
						break;
					default:
						columns = fields[i].ToLower().Split(new char[] { ':' });
						break;
				}
				column[i] = columns[0];
				if (columns.Length > 2)
				{
					datalen[i] = columns[2];
				}
				// A descriptor with no type part gets the default text type instead of a null
				// datatype.
				if (columns.Length > 1)
				{
					datatype[i] = GetDataType(columns[1]);
				}
				else
				{
					datatype[i] = _strVARCHAR;
				}
			}
		}

		#region テーブルを作る＠

		/// <summary>
		/// 列を結合する
		/// wSrv : データベースサービス
		/// surround : 文字列を封じ込める文字列
		/// fields : 列を分割した文字列
		/// dt : データテーブル（内容でフィールド長を決める)
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="fields"></param>
		/// <returns></returns>
		public string EditCreateSQL(websqlcmd wSrv, String[] surround, String[] fields, DataTable dt)
		{
			// Uses the stored table name without case folding. A field with an empty name is
			// skipped, but its index is still used, so dt.Columns[i] pairs with fields[i] by
			// position, and a non-null dt needs at least as many columns as fields. For example,
			// {"id:1","name"} with brackets gives " CREATE TABLE [t] ( [id] INTEGER, [name]
			// VARCHAR(1024) ) ".
			String sp = string.Empty;
			string strSQL = string.Empty;
			strSQL = string.Format(" CREATE TABLE {1}{0}{2} ( " ,_strTableName , surround[0] , surround[1] );

			ColumnSplit(fields);
			for (int i = 0; i < fields.Length ; i++)
			{
				if (Tool.IsNoEmpty(column[i]))
				{
					if (dt == null)
					{
						strSQL = strSQL + sp + string.Format("{1}{0}{2} {3}", column[i].TrimEnd(), surround[0], surround[1], datatype[i]);
					}
					else
					{
						Type colType = dt.Columns[i].DataType;
						// A Byte[] data column overrides the descriptor type: TEXT on SQLite, BLOB
						// on the other databases.
						if (colType.Name == "Byte[]")
						{
							if (wSrv.DBType == DBparam.DBT.SQLite)
							{
								strSQL = strSQL + sp + string.Format("{1}{0}{2} TEXT", column[i].TrimEnd(), surround[0], surround[1]);
							}
							else
							{
								strSQL = strSQL + sp + string.Format("{1}{0}{2} BLOB", column[i].TrimEnd(), surround[0], surround[1]);
							}
						}
						else
						{
							strSQL = strSQL + sp + string.Format("{1}{0}{2} {3}", column[i].TrimEnd(), surround[0], surround[1], datatype[i]);
						}
					}
					sp = ", ";
				}
			}
			strSQL = strSQL +  " ) ";
			return strSQL;
		}

		/// <summary>
		/// 列を結合する
		/// wSrv : データベースサービス
		/// surround : 文字列を封じ込める文字列
		/// fields : 列を分割した文字列
		/// dt : データテーブル（内容でフィールド長を決める)
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="surround"></param>
		/// <returns></returns>
		public string EditCreateSQLToUpper(CreateParam cp, String[] surround)
		{
			// sp starts as a two-space indent for the first column and becomes ", " after it. The
			// table and column names are upper-cased whatever the database, and each column goes
			// on its own line.
			String sp = string.Format("  {0}", "");
			string strSQL = string.Empty;
			strSQL = string.Format(" CREATE TABLE {1}{0}{2} ( {3}", _strTableName.ToUpper(), surround[0], surround[1],System.Environment.NewLine);

			ColumnSplit(cp.fields,0);
			for (int i = 0; i < cp.fields.Length; i++)
			{
				if (Tool.IsNoEmpty(column[i]))
				{
					if (cp.dt == null)
					{
						strSQL = strSQL + sp + string.Format("{1}{0}{2} {3}", column[i].ToUpper().TrimEnd(), surround[0], surround[1], datatype[i]) + System.Environment.NewLine;
					}
					else
					{
						Type colType = cp.dt.Columns[i].DataType;
						if (colType.Name == "Byte[]")
						{
							if (cp.wSrv.DBType == DBparam.DBT.SQLite)
							{
								strSQL = strSQL + sp + string.Format("{1}{0}{2} TEXT", column[i].ToUpper().TrimEnd(), surround[0], surround[1]) + System.Environment.NewLine;
							}
							else
							{
								strSQL = strSQL + sp + string.Format("{1}{0}{2} BLOB", column[i].ToUpper().TrimEnd(), surround[0], surround[1]) + System.Environment.NewLine;
							}
						}
						else
						{
							strSQL = strSQL + sp + string.Format("{1}{0}{2} {3}", column[i].ToUpper().TrimEnd(), surround[0], surround[1], datatype[i]) + System.Environment.NewLine;
						}
					}
					sp = ", ";
				}
			}
			// Null or empty key names are skipped. The PRIMARY KEY clause follows the columns with
			// the current separator, so it gets a leading comma once any column has been written.
			if (cp.Key != null)
			{
				string sp2 = string.Empty;
				string strKeyList = string.Empty;
				for (int i = 0; i < cp.Key.Length; i++)
				{
					if (string.IsNullOrEmpty(cp.Key[i])==false)
					{
						strKeyList = strKeyList + sp2 + string.Format("{1}{0}{2}", cp.Key[i].ToUpper().TrimEnd(), surround[0], surround[1]);
						sp2 = ", ";
					}
				}
				strSQL = strSQL + sp + string.Format("PRIMARY KEY ( {0} )", strKeyList) + System.Environment.NewLine;
			}
			strSQL = strSQL + " ) ";
			return strSQL;
		}

		/// <summary>
		/// 列を結合する
		/// wSrv : データベースサービス
		/// surround : 文字列を封じ込める文字列
		/// fields : 列を分割した文字列
		/// dt : データテーブル（内容でフィールド長を決める)
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="surround"></param>
		/// <returns></returns>
		public string EditCreateSQLToLower(CreateParam cp, String[] surround)
		{
			// Mirrors EditCreateSQLToUpper, but lower-cases the table, column and key names and
			// writes the keywords in lower case.
			String sp = string.Format("  {0}", "");
			string strSQL = string.Empty;
			// Column and primary key names are lowered in this variant.
			strSQL = string.Format(" create table {1}{0}{2} ( {3}", _strTableName.ToLower(), surround[0], surround[1], System.Environment.NewLine);

			ColumnSplit(cp.fields,0);
			for (int i = 0; i < cp.fields.Length; i++)
			{
				if (Tool.IsNoEmpty(column[i]))
				{
					if (cp.dt == null)
					{
						strSQL = strSQL + sp + string.Format("{1}{0}{2} {3}", column[i].ToLower().TrimEnd(), surround[0], surround[1], datatype[i]) + System.Environment.NewLine;
					}
					else
					{
						Type colType = cp.dt.Columns[i].DataType;
						if (colType.Name == "Byte[]")
						{
							if (cp.wSrv.DBType == DBparam.DBT.SQLite)
							{
								strSQL = strSQL + sp + string.Format("{1}{0}{2} TEXT", column[i].ToLower().TrimEnd(), surround[0], surround[1]) + System.Environment.NewLine;
							}
							else
							{
								strSQL = strSQL + sp + string.Format("{1}{0}{2} BLOB", column[i].ToLower().TrimEnd(), surround[0], surround[1]) + System.Environment.NewLine;
							}
						}
						else
						{
							strSQL = strSQL + sp + string.Format("{1}{0}{2} {3}", column[i].ToLower().TrimEnd(), surround[0], surround[1], datatype[i]) + System.Environment.NewLine;
						}
					}
					sp = ", ";
				}
			}
			if (cp.Key != null)
			{
				string sp2 = string.Empty; string strKeyList = string.Empty;
				for (int i = 0; i < cp.Key.Length; i++)
				{
					if (string.IsNullOrEmpty(cp.Key[i]) == false)
					{
						strKeyList = strKeyList + sp2 + string.Format("{1}{0}{2}", cp.Key[i].ToLower().TrimEnd(), surround[0], surround[1]);
						sp2 = ", ";
					}
				}
				strSQL = strSQL + sp + string.Format("PRIMARY KEY ( {0} )", strKeyList) + System.Environment.NewLine;
			}
			strSQL = strSQL + " ) ";
			return strSQL;
		}
		#endregion

		#region Insert文を作る
		/// <summary>
		/// Insert SQL文を生成する 
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="surround"></param>
		/// <param name="fields"></param>
		/// <param name="datas"></param>
		/// <returns></returns>
		public string EditInsertSQL(websqlcmd wSrv, String[] surround, String[] fields, String[] datas)
		{
			// Returns an empty string when the fields and values differ in count, so a caller must
			// treat empty as no statement.
			String sp = string.Empty;
			string strTable = string.Empty;
			string strSQLHead = string.Empty;
			string strSQLTail = string.Empty;
			string strField = string.Empty;
			if (fields.Length != datas.Length)
			{
				return string.Empty;
			}
			strTable = _strTableName;

			strSQLHead = string.Format(" INSERT INTO {1}{0}{2} ( ", strTable, surround[0], surround[1]);
			strSQLTail = string.Format(" VALUES ( ");
			for (int i = 0; i < datas.Length; i++)
			{
				// Empty values leave out both the column and the value, so the database default
				// applies. Every value is written as a quoted string with trailing blanks trimmed
				// and single quotes doubled. For example, ids {"id:1","name"} with {"5","O'Neil "}
				// give " INSERT INTO [t] ( [id], [name] )  VALUES ( '5', 'O''Neil' ) ".
				if (datas[i] != string.Empty)
				{
					strField = ColumnSplit(fields[i],wSrv);
					strSQLHead = strSQLHead + sp + string.Format("{1}{0}{2}",strField,surround[0], surround[1]);
					strSQLTail = strSQLTail + sp + string.Format("'{0}'", datas[i].TrimEnd().Replace("'", "''"));
					sp = ", ";
				}
			}
			strSQLHead = strSQLHead + " ) ";
			strSQLTail = strSQLTail + " ) ";
			return strSQLHead + strSQLTail;
		}
		#endregion

		#region テーブルチェック＆パージ
		/// <summary>
		/// テーブルの存在チェック 
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns></returns>
		public string IsTable(object sender, websqlcmd wSrv, string strTempName)
		{
			// Returns the found table name, or an empty string when the table is not found, the
			// query fails or the database type is not listed.
			if (wSrv.DBType == DBparam.DBT.SQLite)
			{
				return IsTableSQLite(sender, wSrv, strTempName);
			}
			else if (wSrv.DBType == DBparam.DBT.Oracle)
			{
				return IsTableOracle(sender, wSrv, strTempName);
			}
			else if (wSrv.DBType == DBparam.DBT.PostgreSQL)
			{
				return IsTablePostgre(sender, wSrv, strTempName);
			}
			return string.Empty;
		}

		/// <summary>
		/// テーブルの存在チェック 
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns></returns>
		protected string IsTableOracle(object sender, websqlcmd wSrv, string strTempName)
		{
			// Matches either the upper-cased or the as-given spelling. _strTableName is set to the
			// upper-cased name first, so that is what it holds on not found or on error; on
			// success it is replaced by the first catalog row's spelling.
			string strUpper = strTempName.ToUpper();
			string strSQL = " select table_name from user_tables where table_name in ( '" + strUpper.Replace("'", "''") + "','" + strTempName.Replace("'", "''") + "' ) ";
			DataSet ds;
			formBase formTop = sender as formBase;
			_strTableName = strUpper;
			// The first table of the returned DataSet is read below as the query result.
			ds = wSrv.fill1(strSQL);
			if (dbsvex.IsServiceError(wSrv))
			{
				errinfo.MsgShow(formTop, wSrv);
				return string.Empty;
			}
			if (ds.Tables[0].Rows.Count < 1)
			{
				return string.Empty;
			}
			_strTableName =  ds.Tables[0].Rows[0]["table_name"].ToString();
			return _strTableName;
		}

		/// <summary>
		/// テーブルの存在チェック 
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns></returns>
		protected string IsTablePostgre(object sender, websqlcmd wSrv, string strTempName)
		{
			// PostgreSQL variant of the check, using the lower-cased name. pg_tables lists tables
			// of all schemas, so a table of that name in any schema counts as found.
			string strLower = strTempName.ToLower();
			string strSQL = " select tablename from pg_tables where tablename  in ( '" + strLower.Replace("'", "''") + "','" + strTempName.Replace("'", "''") + "' ) ";
			DataSet ds;
			formBase formTop = sender as formBase;
			_strTableName = strLower;
			ds = wSrv.fill1(strSQL);
			if (dbsvex.IsServiceError(wSrv))
			{
				errinfo.MsgShow(formTop, wSrv);
				return string.Empty;
			}
			if (ds.Tables[0].Rows.Count < 1)
			{
				return string.Empty;
			}
			_strTableName = ds.Tables[0].Rows[0]["tablename"].ToString();
			return _strTableName;
		}

		/// <summary>
		/// テーブルのパージ
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns></returns>
		public int PurgeTable(object sender, websqlcmd wSrv, string strTempName)
		{
			// Unlisted database types return 0, which the return codes define as stopping the
			// import.
			if (wSrv.DBType == DBparam.DBT.SQLite)
			{
				return PurgeTableSQLite(sender, wSrv, strTempName);
			}
			else if (wSrv.DBType == DBparam.DBT.Oracle)
			{
				return PurgeTableOracle(sender, wSrv, strTempName);
			}
			else if (wSrv.DBType == DBparam.DBT.PostgreSQL)
			{
				return PurgeTablePostgre(sender, wSrv, strTempName);
			}
			return 0;
		}

		/// <summary>
		/// テーブルのパージ
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns>
		/// 1 : 既存テーブルへ追加インポート
		/// 0 : 取り込みをやめる
		/// -1 : 継続
		/// </returns>
		protected int PurgeTableOracle(object sender, websqlcmd wSrv, string strTempName)
		{
			// Return values: -1 means the table is absent or was dropped and must be created, 1
			// means it was emptied or the user chose to append, 0 cancels the import (also after a
			// failed DELETE).
			string strFound = string.Empty;
			formBase formTop = sender as formBase;
			// When no table is found, the upper-cased name is kept for the CREATE that follows the
			// -1 result.
			strFound = IsTableOracle(sender, wSrv, strTempName);
			if (string.IsNullOrEmpty(strFound))
			{
				_strTableName = strTempName.ToUpper();
			}
			else
			{
				// The prompts run in this order: DROP first, then DELETE if that is declined, then
				// append if that is declined too. A Yes to DROP returns -1 even if the drop
				// failed, so CreateTableOracle checks the service error before issuing CREATE.
				if (!ExecuteNonQuery(sender, wSrv, string.Format("drop table \"{0}\" CASCADE CONSTRAINTS PURGE", strFound), string.Format("{0} のテーブルが存在します。DROP しますか？", strFound)))
				{
					if (!ExecuteNonQuery(sender, wSrv, string.Format("delete from \"{0}\" ", strFound), string.Format("{0} のテーブルが存在します。DELETE しますか？", strFound)))
					{
						if (formTop.MessageYesNo("追加インポートしますか？") != System.Windows.Forms.DialogResult.Yes)
						{
							return 0;
						}
						return 1;
					}
					// DELETE was accepted: a failure cancels the import with 0, and success
					// returns 1 to import into the now empty table.
					return dbsvex.IsServiceError(wSrv) ? 0 : 1;
				}
				else
				{
					return -1;
				}
			}
			return -1;
		}

		/// <summary>
		/// テーブルのパージ
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns>
		/// 1 : 既存テーブルへ追加インポート
		/// 0 : 取り込みをやめる
		/// -1 : 継続
		/// </returns>
		protected int PurgeTablePostgre(object sender, websqlcmd wSrv, string strTempName)
		{
			string strFound = string.Empty;
			formBase formTop = sender as formBase;
			strFound = IsTablePostgre(sender, wSrv, strTempName);
			if (string.IsNullOrEmpty(strFound))
			{
				_strTableName = strTempName.ToLower();
			}
			else
			{
				// Same prompt order as the Oracle variant; the DROP here has no cascade clause.
				if (!ExecuteNonQuery(sender, wSrv, string.Format("drop table \"{0}\" ", strFound), string.Format("{0} のテーブルが存在します。DROP しますか？", strFound)))
				{
					if (!ExecuteNonQuery(sender, wSrv, string.Format("delete from \"{0}\" ", strFound), string.Format("{0} のテーブルが存在します。DELETE しますか？", strFound)))
					{
						if (formTop.MessageYesNo("追加インポートしますか？") != System.Windows.Forms.DialogResult.Yes)
						{
							return 0;
						}
						return 1;
					}
					return dbsvex.IsServiceError(wSrv) ? 0 : 1;
				}
				else
				{
					return -1;
				}
			}
			return -1;
		}
		#region テーブルを作成する
		/// <summary>
		/// テーブルを作成する 
		/// </summary>
		/// <param name="sender">フォーム</param>
		/// <param name="wSrv">データベースサービスインスタンス</param>
		/// <param name="strTempName">テーブル名</param>
		/// <param name="fields">フィールドリスト</param>
		/// <returns></returns>
		public struct CreateParam
		{
			/// <summary>
			/// Bundles the create arguments. Both constructors leave Key null, so a caller must set
			/// Key after construction to get a PRIMARY KEY clause. dt is optional and only lets
			/// Byte[] columns pick TEXT or BLOB.
			/// </summary>
			public object sender;
			public websqlcmd wSrv;
			public string strTempName;
			public string[] fields;	
			public string[] Key;
			public DataTable dt;
			public CreateParam(object o, websqlcmd wOut, string strTbl, String[] f)
			{ 
				sender = o; wSrv = wOut; strTempName = strTbl; fields = f; Key = null; dt = null;
			}
			public CreateParam(object o, websqlcmd wOut, string strTbl, String[] f,DataTable d)
			{
				sender = o; wSrv = wOut; strTempName = strTbl; fields = f; Key = null; dt = d;
			}
			
		}
		/// <summary>
		/// Unlisted database types show a message on the sender form and return false without
		/// touching the database.
		/// </summary>
		public bool CreateTable(CreateParam cp)
		{
			if (cp.wSrv.DBType == DBparam.DBT.SQLite)
			{
				return CreateTableSQLite(cp);
			}
			else if (cp.wSrv.DBType == DBparam.DBT.Oracle)
			{
				return CreateTableOracle(cp);
			}
			else if (cp.wSrv.DBType == DBparam.DBT.PostgreSQL)
			{
				return CreateTablePostgre(cp);
			}
			formBase formTop = cp.sender as formBase;
			formTop.MessageInfo("未対応です。");
			return false;
		}


		/// <summary>
		/// テーブルを作成する 
		/// </summary>
		/// <param name="cp">作成パラメータ</param>
		/// <returns></returns>
		protected bool CreateTableOracle(CreateParam cp)
		{
			formBase formTop = cp.sender as formBase;
			try
			{
				// A result of 1 returns true without issuing CREATE, because the existing table is
				// reused and rows are added to it.
				int iRet = PurgeTableOracle(cp.sender, cp.wSrv, cp.strTempName);
				if (iRet == 1)		// let upper's return
				{
					return true;
				}
				else if (iRet == 0)
				{
					return false;
				}
				// Catches a DROP that the user accepted but that failed, since ExecuteNonQuery
				// still returns true in that case.
				if (dbsvex.IsServiceError(cp.wSrv))
				{
					return false;
				}


				string[] surround = GetSurround(cp.wSrv);
				// Oracle gets double-quoted, upper-cased identifiers. The table name comes from
				// _strTableName as set by the purge step, not from cp.strTempName directly.
				string strSQL = EditCreateSQLToUpper(cp, surround);
				cp.wSrv.CreateTable(strSQL);
				if (dbsvex.IsServiceError(cp.wSrv))
				{
					errinfo.MsgShow(formTop, cp.wSrv);
					return false;
				}
			}
			catch (Exception e)
			{
				errinfo.MsgShow(formTop, e);
				return false;
			}
			// The result is read again from the service error flag after the CREATE.
			return !cp.wSrv.ws_errorFlg;
		}

		/// <summary>
		/// テーブルを作成する 
		/// </summary>
		/// <param name="cp">作成パラメータ</param>
		/// <returns></returns>
		protected bool CreateTablePostgre(CreateParam cp)
		{
			formBase formTop = cp.sender as formBase;
			try
			{
				int iRet = PurgeTablePostgre(cp.sender, cp.wSrv, cp.strTempName);
				if (iRet == 1)		// let upper's return
				{
					return true;
				}
				else if (iRet == 0)
				{
					return false;
				}
				if (dbsvex.IsServiceError(cp.wSrv))
				{
					return false;
				}


				string[] surround = GetSurround(cp.wSrv);

				// PostgreSQL uses EditCreateSQL, which keeps the column names as given inside
				// double quotes and takes the lower-cased table name set by the purge step.
				string strSQL = EditCreateSQL(cp.wSrv, surround, cp.fields, cp.dt);
				cp.wSrv.CreateTable(strSQL);
				if (dbsvex.IsServiceError(cp.wSrv))
				{
					errinfo.MsgShow(formTop, cp.wSrv);
					return false;
				}
			}
			catch (Exception e)
			{
				errinfo.MsgShow(formTop, e);
				return false;
			}
			return !cp.wSrv.ws_errorFlg;
		}
		#endregion

		#endregion

		#region SQLite特化処理

		/// <summary>
		/// テーブルの存在チェック 
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns></returns>
		protected string IsTableSQLite(object sender, websqlcmd wSrv, string strTempName)
		{
			// Matches the as-given or the upper-cased spelling in sqlite_master. The upper-cased
			// name is stored first, and the catalog's tbl_name replaces it when a row is found.
			string strUpper = strTempName.ToUpper();
			string strSQL  = " select * from sqlite_master where type='table' and ( name = '"+ strTempName.Replace("'", "''") +"' or name = '" +strUpper.Replace("'", "''") + "') " ;
			DataSet ds;
			formBase formTop = sender as formBase;
			_strTableName = strUpper;
			ds = wSrv.fill1(strSQL);
			if (dbsvex.IsServiceError(wSrv))
			{
				errinfo.MsgShow(formTop, wSrv);
				return string.Empty;
			}
			if (ds.Tables[0].Rows.Count < 1)
			{
				return string.Empty;
			}
			_strTableName = ds.Tables[0].Rows[0]["tbl_name"].ToString();
			return _strTableName;
		}

		/// <summary>
		/// テーブルのパージ
		/// </summary>
		/// <param name="wSrv"></param>
		/// <param name="strTempName"></param>
		/// <returns>
		/// 1 : 既存テーブルへ追加インポート
		/// 0 : 取り込みをやめる
		/// -1 : 継続
		/// </returns>
		protected int PurgeTableSQLite(object sender, websqlcmd wSrv, string strTempName)
		{
			string strFound = string.Empty;
			formBase formTop = sender as formBase;
			strFound = IsTableSQLite(sender, wSrv, strTempName);
			if (string.IsNullOrEmpty(strFound))
			{
				// When no table is found, the upper-cased name is kept, which matches the
				// upper-cased name EditCreateSQLToUpper writes.
				_strTableName = strTempName.ToUpper();
			}
			else
			{
				// SQLite names are bracketed here, and the DROP, DELETE and append order is the
				// same as in the other purge methods.
				if (!ExecuteNonQuery(sender, wSrv,
								string.Format("drop table [{0}] ", strFound),
								string.Format("{0} のテーブルが存在します。DROP しますか？", strFound)))
				{
					if (!ExecuteNonQuery(sender, wSrv,
								string.Format("delete from [{0}] ", strFound),
								string.Format("{0} のテーブルが存在します。DELETE しますか？", strFound)))
					{
						if (formTop.MessageYesNo("追加インポートしますか？") != System.Windows.Forms.DialogResult.Yes)
						{
							return 0;
						}
						return 1;
					}
					return dbsvex.IsServiceError(wSrv) ? 0 : 1;
				}
				else
				{
					return -1;
				}
			}
			return -1;
		}
		/// <summary>
		/// テーブルを作成する 
		/// </summary>
		/// <param name="cp">作成パラメータ</param>
		/// <returns></returns>
		protected bool CreateTableSQLite(CreateParam cp)
		{
			formBase formTop = cp.sender as formBase;
			try
			{
				int iRet = PurgeTableSQLite(cp.sender, cp.wSrv, cp.strTempName);
				if (iRet == 1)		// let upper's return
				{
					return true;
				}
				else if (iRet == 0)
				{
					return false;
				}
				if (dbsvex.IsServiceError(cp.wSrv))
				{
					return false;
				}


				// Same brackets that GetSurround returns for SQLite, set here directly.
				string[] surround = { "[", "]" };
				string strSQL = EditCreateSQLToUpper(cp, surround);
				cp.wSrv.CreateTable(strSQL);
				if (dbsvex.IsServiceError(cp.wSrv))
				{
					errinfo.MsgShow(formTop, cp.wSrv);
					return false;
				}
			}
			catch (Exception e)
			{
				errinfo.MsgShow(formTop, e);
				return false;
			}
			return !cp.wSrv.ws_errorFlg;
		}

		#endregion

	}
}
