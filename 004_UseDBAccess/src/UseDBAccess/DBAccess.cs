/*
 * Looks up a stored SQL statement by numeric id in the P_SQL table over wBrowser, joins its three
 * text columns, turns its numbered markers into @p0…@p8 parameters, and then returns the text or
 * runs it with the caller's values. Each instance method repeats this sequence and differs in
 * which connection runs the result (wBrowser or wTarget), whether it returns rows or executes a
 * non-query, and whether Tool.UserReplace is applied. Every instance call resets pDBAError and
 * replaces hidecolumes and runSql, so callers read those fields right after the call. Failures are
 * caught and reported through pDBAError, the message fields or errinfo, with null or no result.
 * Static helpers build Oracle SQL fragments.
 */
using System;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Stdlib;
using System.Data;

namespace UseDBAccess
{
	/// <summary>
	/// DBAccess の概要の説明です。
	/// </summary>
	public class DBAccess
	{
		/// <summary>
		/// sqlno is appended as the SQLID literal, and rows with SQLDEL other than 0 are excluded;
		/// callers require exactly one matching row.
		/// </summary>
		const string strSQLCMD = "select SQLCMD, SQLCMD2, SQLCMD3, PARAMS, SQLHIDE from P_SQL where SQLDEL = 0 and SQLID = ";
		/// <summary>
		/// One-element array with the raw SQLHIDE text; each call allocates a new array, so a
		/// reference kept from an earlier call keeps the earlier value.
		/// </summary>
		public string[] hidecolumes;
		public string[] runSql;
		/// <summary>
		/// Only this flag is reset per call; pDBErrorMsg and pDBErrorSQL keep older values unless a
		/// service or lookup error overwrites them, so check this flag first.
		/// </summary>
		public bool pDBAError = false;
		public string pDBErrorMsg = String.Empty;
		public string pDBErrorSQL = String.Empty;

		private Form thisOwner;
		/// <summary>
		/// Always runs the P_SQL lookup; also runs the statement in the wBrowser* methods, while
		/// wTarget runs it in GetTargetDataParam, GetTargetDataParam2 and ExecuteDataParam.
		/// </summary>
		private websqlcmd wBrowser;
		private websqlcmd wTarget;

		public DBAccess(Form sender, object wsBrowser, object wsTarget )
		{
			thisOwner = sender;
			// as yields null instead of throwing for a non-websqlcmd object; the problem surfaces
			// later as a caught NullReferenceException that sets pDBAError.
			wBrowser = wsBrowser as websqlcmd;
			wTarget = wsTarget as websqlcmd;


		}

		/// <summary>
		/// Both connections stay null, so every instance method ends in its catch block; only the
		/// static members are usable from such an object.
		/// </summary>
		public DBAccess()
		{
		}

		// Returns the stored SQL with its placeholders as parameters @p0, @p1, ..., which the caller binds to param.
		public string wBrowserSQLData2(object sender, int sqlno, params string[] param)
		{
			pDBAError = false;

			DataSet ds;
			string[] strQuery = new string[1];
			hidecolumes = new string[1];
			runSql = new string[1];
            try{
				// A sender that is not a Control throws InvalidCastException into the catch; the
				// CCursor is disposed on every return path.
				using(CCursor cursor = new CCursor((Control)sender))
				{
					wBrowser.SetSender(sender);
                    wTarget.SetSender(sender);
				
					strQuery[0] = strSQLCMD + sqlno.ToString();
					ds = wBrowser.fill(strQuery);
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return null;
					}
				
					// Zero rows (unknown or deleted id) and duplicate SQLID rows both stop here,
					// with a fixed message and no pDBErrorSQL.
					if(ds.Tables[0].Rows.Count != 1) 
					{
						pDBAError = true;
						pDBErrorMsg = "該当SQLCMD不正";
						return null;
					}
					DataRow dr1 = ds.Tables[0].Rows[0];
					// PARAMS may not exceed the nine SQLParam entries; a larger count throws
					// IndexOutOfRangeException, reported through the catch.
					int intParam = Tool.atoi(dr1["PARAMS"].ToString());
				
					// Typographic right quotes are turned into ASCII apostrophes so string
					// literals in the stored SQL are delimited correctly.
					strQuery[0] = dr1["SQLCMD"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD2"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD3"].ToString().Replace("’","'");
					// UserReplace runs here and in both GetTargetDataParam methods, but not in
					// wBrowserGetDataParam, wBrowserExecuteDataParam or ExecuteDataParam.
					strQuery[0] = Tool.UserReplace(strQuery[0]);

					hidecolumes[0] = dr1["SQLHIDE"].ToString();
				
					// Marker N becomes @p(N-1): with PARAMS = 2, "A = <p>SQLParam1</p> and B =
					// <p>SQLParam2</p>" becomes "A = @p0 and B = @p1"; every occurrence is
					// replaced, and markers above PARAMS stay as text.
					for(var cnt = 0; cnt < intParam; cnt++)
					{
						strQuery[0] = strQuery[0].Replace(SQLParam[cnt], "@p" + cnt);
					}
				
					runSql[0] = strQuery[0];
				
					return strQuery[0];
				}
			}
			catch ( Exception err ) {
				pDBAError = true;
				// The exception path stores no text in pDBErrorMsg; it logs with this method's
				// name and shows the error over thisOwner.
				errinfo.WarningLog( this, err, System.Reflection.MethodBase.GetCurrentMethod().Name  );
				errinfo.MsgShow( thisOwner, err );
				return null;
			}
		}


		public DataSet wBrowserGetDataParam(object sender, int sqlno, params string[] param)
		{
			pDBAError = false;

			DataSet ds;
			string[] strQuery = new string[1];
			hidecolumes = new string[1];
			runSql = new string[1];
			try{
				using(CCursor cursor = new CCursor((Control)sender))
				{
					wBrowser.SetSender(sender);
				
					strQuery[0] = strSQLCMD + sqlno.ToString();
					ds = wBrowser.fill(strQuery);
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return null;
					}
				
					if(ds.Tables[0].Rows.Count != 1) 
					{
						pDBAError = true;
						pDBErrorMsg = "該当SQLCMD不正";
						return null;
					}
					DataRow dr1 = ds.Tables[0].Rows[0];
					int intParam = Tool.atoi(dr1["PARAMS"].ToString());
				
					strQuery[0] = dr1["SQLCMD"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD2"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD3"].ToString().Replace("’","'");

					hidecolumes[0] = dr1["SQLHIDE"].ToString();
				
					for(var cnt = 0; cnt < intParam; cnt++)
					{
						strQuery[0] = strQuery[0].Replace(SQLParam[cnt], "@p" + cnt);
					}
					runSql[0] = strQuery[0];
					ds = wBrowser.fillParam(strQuery[0], param);
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return null;
					}
				}
			}
			catch ( Exception err ) {
				pDBAError = true;
				errinfo.WarningLog( this, err, System.Reflection.MethodBase.GetCurrentMethod().Name  );
				errinfo.MsgShow( thisOwner, err );
				return null;
			}
			return ds;
		}


		/// <summary>
		/// Like GetTargetDataParam, but param is a plain array rather than params, so callers must
		/// pass an array.
		/// </summary>
		public DataSet GetTargetDataParam2(object sender, int sqlno, string[] param)
		{
			try{
				pDBAError = false;

				DataSet ds;
				string[] strQuery = new string[1];
				hidecolumes = new string[1];
				runSql = new string[1];
				using(CCursor cursor = new CCursor((Control)sender))
				{
					wBrowser.SetSender(sender);
                    wTarget.SetSender(sender);
				
					strQuery[0] = strSQLCMD + sqlno.ToString();
					ds = wBrowser.fill(strQuery);
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return null;
					}
				
					if(ds.Tables[0].Rows.Count != 1) 
					{
						pDBAError = true;
						pDBErrorMsg = "該当SQLCMD不正";
						return null;
					}
					DataRow dr1 = ds.Tables[0].Rows[0];
					int intParam = Tool.atoi(dr1["PARAMS"].ToString());
				
					strQuery[0] = dr1["SQLCMD"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD2"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD3"].ToString().Replace("’","'");
					strQuery[0] = Tool.UserReplace(strQuery[0]);

					hidecolumes[0] = dr1["SQLHIDE"].ToString();
				
					for(var cnt = 0; cnt < intParam; cnt++)
					{
						strQuery[0] = strQuery[0].Replace(SQLParam[cnt], "@p" + cnt);
					}

				
					runSql[0] = strQuery[0];

					// Only the statement runs on wTarget; the lookup above used wBrowser.
					ds = wTarget.fillParam(strQuery[0], param);
				
					if(dbsvex.IsServiceError(wTarget)){
						Console.WriteLine(wTarget.ws_errorMsg);
						pDBAError = true;
						pDBErrorMsg = wTarget.ws_errorMsg;
						pDBErrorSQL = wTarget.ws_errorSql;
						return null;
					}
				}
				return ds;
			}
			catch ( Exception err ) {
				
				pDBAError = true;
				errinfo.WarningLog( this, err, System.Reflection.MethodBase.GetCurrentMethod().Name  );
				errinfo.MsgShow( thisOwner, err );
				return null;
			}
		}


		public DataSet GetTargetDataParam(object sender, int sqlno, params string[] param)
		{
			pDBAError = false;

			DataSet ds;
			string[] strQuery = new string[1];
			hidecolumes = new string[1];
			runSql = new string[1];
			try{
				using(CCursor cursor = new CCursor((Control)sender))
				{
					wBrowser.SetSender(sender);
                    wTarget.SetSender(sender);
				
					strQuery[0] = strSQLCMD + sqlno.ToString();
					ds = wBrowser.fill(strQuery);
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return null;
					}
				
					if(ds.Tables[0].Rows.Count != 1) 
					{
						pDBAError = true;
						pDBErrorMsg = "該当SQLCMD不正";
						return null;
					}
					DataRow dr1 = ds.Tables[0].Rows[0];
					int intParam = Tool.atoi(dr1["PARAMS"].ToString());
				
					strQuery[0] = dr1["SQLCMD"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD2"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD3"].ToString().Replace("’","'");
					strQuery[0] = Tool.UserReplace(strQuery[0]);

					hidecolumes[0] = dr1["SQLHIDE"].ToString();
				
					for(var cnt = 0; cnt < intParam; cnt++)
					{
						strQuery[0] = strQuery[0].Replace(SQLParam[cnt], "@p" + cnt);
					}

				
					runSql[0] = strQuery[0];

					ds = wTarget.fillParam(strQuery[0], param);
				
					if(dbsvex.IsServiceError(wTarget)){
						Console.WriteLine(wTarget.ws_errorMsg);
						pDBAError = true;
						pDBErrorMsg = wTarget.ws_errorMsg;
						pDBErrorSQL = wTarget.ws_errorSql;
						return null;
					}
				}
				return ds;
			}
			catch ( Exception err ) {
				pDBAError = true;
				errinfo.WarningLog( this, err, System.Reflection.MethodBase.GetCurrentMethod().Name  );
				errinfo.MsgShow( thisOwner, err );
				return null;
			}
		}

		/// <summary>
		/// Non-query on wBrowser without UserReplace; the outcome is reported only through
		/// pDBAError and the message fields.
		/// </summary>
		public void wBrowserExecuteDataParam(object sender, int sqlno, params string[] param)
		{
			pDBAError = false;

			DataSet ds;
			string[] strQuery = new string[1];
			hidecolumes = new string[1];
			runSql = new string[1];
			try{
				using(CCursor cursor = new CCursor((Control)sender))
				{
					wBrowser.SetSender(sender);
				
					strQuery[0] = strSQLCMD + sqlno.ToString();
					ds = wBrowser.fill(strQuery);
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return ;
					}
				
					if(ds.Tables[0].Rows.Count != 1) 
					{
						pDBAError = true;
						pDBErrorMsg = "該当SQLCMD不正";
						return ;
					}
					DataRow dr1 = ds.Tables[0].Rows[0];
					int intParam = Tool.atoi(dr1["PARAMS"].ToString());
				
					strQuery[0] = dr1["SQLCMD"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD2"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD3"].ToString().Replace("’","'");

					hidecolumes[0] = dr1["SQLHIDE"].ToString();
				
					for(var cnt = 0; cnt < intParam; cnt++)
					{
						strQuery[0] = strQuery[0].Replace(SQLParam[cnt], "@p" + cnt);
					}
					runSql[0] = strQuery[0];
					wBrowser.ExecuteNonQueryParam(strQuery[0], param);
				
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return ;
					}
				}
			}
			catch ( Exception err ) {
				pDBAError = true;
				errinfo.WarningLog( this, err, System.Reflection.MethodBase.GetCurrentMethod().Name  );
				errinfo.MsgShow( thisOwner, err );
				return ;
			}
		}

		/// <summary>
		/// Non-query counterpart of GetTargetDataParam, without UserReplace: lookup on wBrowser,
		/// execution on wTarget.
		/// </summary>
		public void ExecuteDataParam(object sender, int sqlno, params string[] param)
		{
			pDBAError = false;

			DataSet ds;
			string[] strQuery = new string[1];
			hidecolumes = new string[1];
			runSql = new string[1];
			try{
				using(CCursor cursor = new CCursor((Control)sender))
				{
					wBrowser.SetSender(sender);
					wTarget.SetSender(sender);
				
					strQuery[0] = strSQLCMD + sqlno.ToString();
					ds = wBrowser.fill(strQuery);
					if(dbsvex.IsServiceError(wBrowser)){
						pDBAError = true;
						pDBErrorMsg = wBrowser.ws_errorMsg;
						pDBErrorSQL = wBrowser.ws_errorSql;
						return ;
					}
				
					if(ds.Tables[0].Rows.Count != 1) 
					{
						pDBAError = true;
						pDBErrorMsg = "該当SQLCMD不正";
						return ;
					}
					DataRow dr1 = ds.Tables[0].Rows[0];
					int intParam = Tool.atoi(dr1["PARAMS"].ToString());
				
					strQuery[0] = dr1["SQLCMD"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD2"].ToString().Replace("’","'");
					strQuery[0] = strQuery[0] + " " + dr1["SQLCMD3"].ToString().Replace("’","'");

					hidecolumes[0] = dr1["SQLHIDE"].ToString();
				
					for(var cnt = 0; cnt < intParam; cnt++)
					{
						strQuery[0] = strQuery[0].Replace(SQLParam[cnt], "@p" + cnt);
					}

				
					runSql[0] = strQuery[0];
					wTarget.ExecuteNonQueryParam(strQuery[0], param);
				
					if(dbsvex.IsServiceError(wTarget)){
						Console.WriteLine(wTarget.ws_errorMsg);
						pDBAError = true;
						pDBErrorMsg = wTarget.ws_errorMsg;
						pDBErrorSQL = wTarget.ws_errorSql;
						return ;
					}
				}
			}
			catch ( Exception err ) {
				pDBAError = true;
				errinfo.WarningLog( this, err, System.Reflection.MethodBase.GetCurrentMethod().Name  );
				errinfo.MsgShow( thisOwner, err );
				return ;
			}
		}

		public static string[] SQLParam = {"<p>SQLParam1</p>","<p>SQLParam2</p>","<p>SQLParam3</p>","<p>SQLParam4</p>","<p>SQLParam5</p>","<p>SQLParam6</p>","<p>SQLParam7</p>","<p>SQLParam8</p>","<p>SQLParam9</p>"};
		/// <summary>
		/// Returns a parenthesized subquery giving one more than the largest strKey in strTable,
		/// e.g. 42 when the maximum is 41, or 1 for an empty table because NVL turns the NULL
		/// maximum into 0.
		/// </summary>
		public static string GetNextIndex(string strKey, string strTable){

			string strQuery = "( SELECT NVL(MAX(" + strKey + "),0)+1 FROM " + strTable + ")"; 
			return strQuery;
		}

		/// <summary>
		/// Oracle select item formatting a date column as era abbreviation plus era year/month/day
		/// in the Japanese Imperial calendar, aliased as strName; the doubled quotes produce the
		/// inner quotes of the calendar name.
		/// </summary>
		public static string GetToWareki(string strColumn, string strName){
			string strCmd = " TO_CHAR ( " + strColumn + ", ";
			strCmd += " 'eyy/mm/dd', ";
			strCmd = strCmd + " 'nls_calendar=''Japanese Imperial''') " + strName;
			return strCmd;
		}

		/// <summary>
		/// Wraps the column in TO_DATE first, for date text; without a format mask that conversion
		/// follows the session's default date format.
		/// </summary>
		public static string GetToWareki2(string strColumn, string strName){
			string strCmd = " TO_CHAR ( TO_DATE( " + strColumn + " ), ";
			strCmd += " 'eyy/mm/dd', ";
			strCmd = strCmd + " 'nls_calendar=''Japanese Imperial''') " + strName;
			return strCmd;
		}
	}
}
