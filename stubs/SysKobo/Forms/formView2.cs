// Stand-in for the SysKobo framework's query view: a list of stored queries (DBB_SQL) whose result the grid shows, and favourites (dbb_favorite).
using System;
using System.Data;
using System.Windows.Forms;
using SysKobo.DBService;
using SysKobo.Stdlib;

namespace SysKobo.Forms
{
    public partial class formView2 : formView1
    {
        public ToolStripComboBox toolStripComboBox1;

        /// <summary>The group name that lists the user's favourites instead of a DBB_SQL group.</summary>
        public string strFavorite = "お気に入り";
        /// <summary>The DBB_SQL group that the query list shows.</summary>
        public string sqlGroup = string.Empty;

        public formView2()
        {
            toolStripComboBox1 = new ToolStripComboBox { Name = "toolStripComboBox1", DropDownStyle = ComboBoxStyle.DropDownList };
            toolStrip1.Items.Insert(0, toolStripComboBox1);
            toolStripComboBox1.SelectedIndexChanged += (s, e) => RunSelectedQuery();
        }

        /// <summary>Fills the query list: the group's queries, or the user's favourites.</summary>
        public void SetQueryList()
        {
            if (dbds.DBtype <= 0) return;
            using (webservice ws = SetSqlServer())
            {
                DataSet ds = sqlGroup == strFavorite
                    ? ws.fillParam("select s.sid, s.sql_group, s.sql_name, s.sql_cmd, s.sql_cmd2, s.sql_cmd3 from DBB_SQL s inner join dbb_favorite f on f.sid = s.sid where f.user_id = @p0 and s.sql_del = 0 order by s.sid", LoginID)
                    : ws.fillParam("select sid, sql_group, sql_name, sql_cmd, sql_cmd2, sql_cmd3 from DBB_SQL where (sql_group = @p0 or @p0 = '') and sql_del = 0 order by sid", sqlGroup);
                if (dbsvex.IsServiceError(ws))
                {
                    errinfo.MsgShow(this, ws);
                    return;
                }
                toolStripComboBox1.ComboBox.DisplayMember = "sql_name";
                toolStripComboBox1.ComboBox.DataSource = ds.Tables[0];
            }
        }

        /// <summary>Runs the chosen query on this view's connection and shows its result.</summary>
        void RunSelectedQuery()
        {
            DataRowView drv = toolStripComboBox1.ComboBox.SelectedItem as DataRowView;
            if (drv == null) return;
            string sql = Tool.UserReplace(drv.Row["sql_cmd"] + Environment.NewLine + drv.Row["sql_cmd2"] + Environment.NewLine + drv.Row["sql_cmd3"]);
            using (new CCursor(this))
            using (webservice ws = SetSqlServer())
            {
                DataSet ds = ws.fill(new string[] { sql });
                if (dbsvex.IsServiceError(ws))
                {
                    errinfo.MsgShow(this, ws);
                    return;
                }
                ViewHelper.SetDataGridView(dataGridView1, ds.Tables[0], drv.Row["sql_name"].ToString(), true);
                toolStripStatusLabel1.Text = string.Format("{0} 件", ds.Tables[0].Rows.Count);
            }
        }

        /// <summary>2 when the query is among the user's favourites, 1 when not, 0 on error.</summary>
        public int IsFavorite(string sid)
        {
            using (webservice ws = SetSqlServer())
            {
                DataSet ds = ws.fillParam("select count(*) cc from dbb_favorite where user_id = @p0 and sid = @p1", LoginID, sid);
                if (dbsvex.IsServiceError(ws)) return 0;
                return Tool.atoi(ds.Tables[0].Rows[0][0].ToString()) > 0 ? 2 : 1;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
                SetQueryList();
            base.OnLoad(e);
        }
    }
}
