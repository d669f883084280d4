// Stand-in for the SysKobo framework's base of the data views: connections, replace parameters, messages and the grid jump menu.
using System;
using System.Data;
using System.Windows.Forms;
using SysKobo.Controls;
using SysKobo.DBService;
using SysKobo.Stdlib;

namespace SysKobo.Forms
{
    /// <summary>The grid jump menu: its rows (table DBB_GMENU) in mDataSet.Tables[0].</summary>
    public class GridMenu
    {
        public DataSet mDataSet = new DataSet();
    }

    public partial class formViewBase : formBase
    {
        /// <summary>The main and the error-log connection of this view.</summary>
        public DBparam dbds = new DBparam();
        public DBparam elds = new DBparam();

        public int MenuLevel;
        public bool AccessLogOut = true;
        public DataGridView BaseGridView { get; set; }
        public ToolStripStatusLabel BaseTSSL { get; set; }
        public DataGridViewHelper ViewHelper;
        public GridMenu gridMenu = new GridMenu();

        /// <summary>The values of @@PARAMS0@@, @@PARAMS1@@, ... (SetReplaceParams).</summary>
        public string[] strParams = new string[0];

        ToolStripDropDownButton jumpButton;

        public formViewBase()
        {
            ViewHelper = new DataGridViewHelper(this, null, null);
        }

        /// <summary>The user id of this session.</summary>
        public string LoginID
        {
            get { return Public.ps_user_id; }
        }

        public void SetDBMS(DBparam db, DBparam errLog)
        {
            dbds = db ?? new DBparam();
            elds = errLog ?? new DBparam();
        }

        public void SetReplaceParams(params object[] args)
        {
            strParams = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                strParams[i] = args[i] == null ? string.Empty : args[i].ToString();
        }

        public DBparam SetDBParam(string dbKey)
        {
            return dbsvex.SetDBParam(this, dbKey);
        }

        public websqlcmd SetDataServer(string dbKey, string errKey)
        {
            return dbsvex.SetDataServer(this, dbKey, errKey);
        }

        /// <summary>A service on this view's own connection (SetDBMS).</summary>
        public webservice SetSqlServer()
        {
            return new webservice(this, dbds, elds);
        }

        /// <summary>Replaces the view's replace parameters (@@PARAMS0@@, ...) and the login placeholders in the SQL.</summary>
        public string ReplaceSqlParam(string sql)
        {
            return Tool.UserReplace(sql, strParams);
        }

        /// <summary>Records a run of a stored SQL in DBB_ACCESSLOG on the given (error-log) service, when AccessLogOut is set.</summary>
        public void AccessLog(websqlcmd ws, string autoPrint, string kbn, string sqlNo, string sqlText, string caption, string userId)
        {
            if (!AccessLogOut || ws == null) return;
            ws.ExecuteNonQueryParam("insert into DBB_ACCESSLOG (logdate, autoprint, kbn, sqlno, sqltext, caption, user_id, term) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), autoPrint, kbn, sqlNo, sqlText, caption, userId, System.Net.Dns.GetHostName());
            if (ws.ws_errorFlg)
                errinfo.WarningLog(this, ws, "AccessLog");
        }

        public virtual DialogResult MessageDelYesNo()
        {
            return MessageYesNo("削除します。よろしいですか？");
        }

        #region grid jump menu

        /// <summary>Puts the jump drop-down (the grid jump menu) on the tool strip; it is filled at Load.</summary>
        public void SetJumpButton(ToolStrip ts)
        {
            if (jumpButton != null || ts == null) return;
            jumpButton = new ToolStripDropDownButton("ジャンプ") { Name = "jumpButton", Visible = false };
            ts.Items.Add(jumpButton);
        }

        /// <summary>Reads the grid jump menu of this view's menu level from DBB_GMENU.</summary>
        protected void LoadGridMenu()
        {
            if (jumpButton == null || dbds.DBtype <= 0) return;
            using (webservice ws = SetSqlServer())
            {
                DataSet ds = ws.fillParam("select * from DBB_GMENU where mlevel <= @p0 order by sid", MenuLevel);
                if (dbsvex.IsServiceError(ws)) return;
                gridMenu.mDataSet = ds;
            }
            jumpButton.DropDownItems.Clear();
            foreach (DataRow dr in gridMenu.mDataSet.Tables[0].Rows)
            {
                var item = new ToolStripMenuItem(dr["title"].ToString()) { Tag = dr["sid"].ToString() };
                item.Click += OverrideGridMenu_Click;
                jumpButton.DropDownItems.Add(item);
            }
            jumpButton.Visible = jumpButton.DropDownItems.Count > 0;
        }

        /// <summary>A grid jump menu item was chosen; the views that set a jump menu override it.</summary>
        public virtual void OverrideGridMenu_Click(object sender, EventArgs e)
        {
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
                LoadGridMenu();
            base.OnLoad(e);
        }
    }
}
