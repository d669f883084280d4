// Stand-in for the SysKobo framework: websqlcmd's single statements, catalog queries and SQL dialect helpers per provider.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;

namespace SysKobo.DBService
{
    public partial class websqlcmd
    {
        /// <summary>The database (file or name) of the connection.</summary>
        public string DataBase
        {
            get { return dbParam.Database; }
        }

        bool IsPg
        {
            get { return DBType == DBparam.DBT.PostgreSQL; }
        }

        public int ExecuteNonQuery1(string sql)
        {
            return ExecuteNonQuery(new string[] { sql });
        }

        public int CreateTable(string ddl)
        {
            return ExecuteNonQuery(new string[] { ddl });
        }

        /// <summary>Writes the changed rows of changes.Tables[0] back to the table that selectSql reads.</summary>
        public int BuilderUpdate(DataSet changes, string selectSql)
        {
            ClearError();
            try
            {
                DbConnection c = Open();
                DbProviderFactory f = Factory();
                using (DbCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = Translate(selectSql);
                    DbDataAdapter da = f.CreateDataAdapter();
                    da.SelectCommand = cmd;
                    DbCommandBuilder cb = f.CreateCommandBuilder();
                    cb.DataAdapter = da;
                    if (DBType == DBparam.DBT.SQLite)
                    {
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                    }
                    return da.Update(changes.Tables[0]);
                }
            }
            catch (Exception ex)
            {
                SetError(ex, selectSql);
                return -1;
            }
        }

        public string ServiceVersion()
        {
            try
            {
                return Open().ServerVersion;
            }
            catch (Exception ex)
            {
                SetError(ex, string.Empty);
                return string.Empty;
            }
        }

        static string Lit(string s)
        {
            return "'" + (s ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>The table name quoted for this database.</summary>
        public string TableNameModify(string table)
        {
            if (IsMy) return "`" + table.Replace("`", "``") + "`";
            if (DBType == DBparam.DBT.SQLite) return "[" + table.Replace("]", "]]") + "]";
            return "\"" + table.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>SQL listing the tables in column TABLE_NAME.</summary>
        public string ShowTables()
        {
            if (DBType == DBparam.DBT.SQLite) return "select name as TABLE_NAME from sqlite_master where type in ('table','view') and name not like 'sqlite_%' order by name";
            if (DBType == DBparam.DBT.Oracle) return "select table_name from user_tables order by table_name";
            if (IsMy) return "select table_name as TABLE_NAME from information_schema.tables where table_schema = database() order by table_name";
            return "select table_name as \"TABLE_NAME\" from information_schema.tables where table_schema = current_schema() order by table_name";
        }

        /// <summary>SQL giving one row that describes the table.</summary>
        public string ShowStatus(string table)
        {
            if (DBType == DBparam.DBT.SQLite) return "select * from sqlite_master where name = " + Lit(table);
            if (DBType == DBparam.DBT.Oracle) return "select * from user_tables where table_name = " + Lit(table);
            if (IsMy) return "show table status like " + Lit(table);
            return "select * from pg_stat_user_tables where schemaname = current_schema() and relname = " + Lit(table);
        }

        /// <summary>SQL listing the columns of a table; ShowColumnsName()[0] is the column holding the names.</summary>
        public string ShowColumns(string table)
        {
            if (DBType == DBparam.DBT.SQLite) return "pragma table_info(" + TableNameModify(table) + ")";
            if (DBType == DBparam.DBT.Oracle) return "select column_name, data_type, data_length, nullable from user_tab_columns where table_name = " + Lit(table) + " order by column_id";
            if (IsMy) return "show full columns from " + TableNameModify(table);
            return "select column_name, data_type, character_maximum_length, is_nullable, column_default from information_schema.columns where table_schema = current_schema() and table_name = " + Lit(table) + " order by ordinal_position";
        }

        public string[] ShowColumnsName()
        {
            if (DBType == DBparam.DBT.SQLite) return new string[] { "name", "type" };
            if (IsMy) return new string[] { "Field", "Type" };
            return new string[] { "column_name", "data_type" };
        }

        /// <summary>SQL listing the primary-key columns of a table in column 0.</summary>
        public string ShowPrimaryKey(string table)
        {
            if (DBType == DBparam.DBT.SQLite) return "select name from pragma_table_info(" + Lit(table) + ") where pk > 0 order by pk";
            if (DBType == DBparam.DBT.Oracle) return "select cc.column_name from user_constraints c, user_cons_columns cc where c.constraint_name = cc.constraint_name and c.constraint_type = 'P' and c.table_name = " + Lit(table) + " order by cc.position";
            if (IsMy) return "select column_name from information_schema.key_column_usage where table_schema = database() and constraint_name = 'PRIMARY' and table_name = " + Lit(table) + " order by ordinal_position";
            return "select k.column_name from information_schema.table_constraints t join information_schema.key_column_usage k on t.constraint_name = k.constraint_name and t.table_schema = k.table_schema"
                + " where t.constraint_type = 'PRIMARY KEY' and t.table_schema = current_schema() and t.table_name = " + Lit(table) + " order by k.ordinal_position";
        }

        /// <summary>SQL giving the row count of every table.</summary>
        public string ShowTablesRows()
        {
            if (DBType == DBparam.DBT.Oracle) return "select table_name, num_rows from user_tables order by table_name";
            if (IsMy) return "select table_name as TABLE_NAME, table_rows as ROWS_COUNT from information_schema.tables where table_schema = database() order by table_name";
            if (IsPg)
                return "select table_name as \"TABLE_NAME\", (xpath('/row/c/text()', query_to_xml(format('select count(*) as c from %I.%I', table_schema, table_name), false, true, '')))[1]::text::bigint as \"ROWS_COUNT\""
                    + " from information_schema.tables where table_schema = current_schema() and table_type = 'BASE TABLE' order by table_name";
            DataSet ds = fill1("select name from sqlite_master where type = 'table' and name not like 'sqlite_%' order by name");
            if (ws_errorFlg || ds.Tables[0].Rows.Count == 0)
                return "select '' as TABLE_NAME, 0 as ROWS_COUNT where 0 = 1";
            var sb = new StringBuilder();
            foreach (DataRow r in ds.Tables[0].Rows)
            {
                if (sb.Length > 0) sb.Append(" union all ");
                sb.Append("select " + Lit(r[0].ToString()) + " as TABLE_NAME, count(*) as ROWS_COUNT from " + TableNameModify(r[0].ToString()));
            }
            return sb.ToString();
        }

        /// <summary>A date text (yyyy/MM/dd, yyyyMMdd ...) as a date literal of this database.</summary>
        public string to_datestring(string date)
        {
            DateTime d;
            string s = date.Trim();
            if (!DateTime.TryParse(s, out d) && !DateTime.TryParseExact(s, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out d))
                return Lit(date);
            string t = d.ToString("yyyy-MM-dd HH:mm:ss");
            if (DBType == DBparam.DBT.Oracle) return "to_date(" + Lit(t) + ", 'YYYY-MM-DD HH24:MI:SS')";
            if (IsPg) return "timestamp " + Lit(t);
            return Lit(t);
        }

        /// <summary>Today as text, yyyyMMdd or yyyy/MM/dd.</summary>
        public string sysdate(bool bSlash)
        {
            if (DBType == DBparam.DBT.SQLite) return bSlash ? "strftime('%Y/%m/%d','now','localtime')" : "strftime('%Y%m%d','now','localtime')";
            if (IsMy) return bSlash ? "date_format(now(),'%Y/%m/%d')" : "date_format(now(),'%Y%m%d')";
            if (IsPg) return bSlash ? "to_char(localtimestamp,'YYYY/MM/DD')" : "to_char(localtimestamp,'YYYYMMDD')";
            return bSlash ? "to_char(sysdate,'YYYY/MM/DD')" : "to_char(sysdate,'YYYYMMDD')";
        }

        /// <summary>A text converted to a date; format is an Oracle format literal such as 'YYYYMMDD'.</summary>
        public string to_date(string value, string format)
        {
            if (DBType == DBparam.DBT.SQLite) return "date(substr(" + value + ",1,4)||'-'||substr(" + value + ",5,2)||'-'||substr(" + value + ",7,2))";
            if (IsMy) return "str_to_date(" + value + ", '%Y%m%d')";
            return "to_date(" + value + ", " + format + ")";
        }

        public string nvl(string value, string ifNull)
        {
            if (DBType == DBparam.DBT.Oracle) return "nvl(" + value + ", " + ifNull + ")";
            return "coalesce(" + value + ", " + ifNull + ")";
        }

        public string lpad(string value, int length, string pad)
        {
            if (DBType == DBparam.DBT.SQLite) return "substr(" + Lit(pad) + "||" + Lit(value) + ", -" + length + ", " + length + ")";
            return "lpad(" + Lit(value) + ", " + length + ", " + Lit(pad) + ")";
        }

        string Concat(params string[] parts)
        {
            return IsMy ? "concat(" + string.Join(", ", parts) + ")" : string.Join(" || ", parts);
        }

        string Int(string expr)
        {
            return IsMy ? "cast(" + expr + " as signed)" : "cast(" + expr + " as integer)";
        }

        /// <summary>A yyyyMMdd text as a Japanese era date, e.g. 令和1年05月01日.</summary>
        public string TO_WAREKI(string yyyymmdd)
        {
            string y = Int("substr(" + yyyymmdd + ",1,4)");
            string md = Concat("substr(" + yyyymmdd + ",5,2)", "'月'", "substr(" + yyyymmdd + ",7,2)", "'日'");
            return "case when " + yyyymmdd + " >= '20190501' then " + Concat("'令和'", "cast(" + y + " - 2018 as char(4))", "'年'", md)
                + " when " + yyyymmdd + " >= '19890108' then " + Concat("'平成'", "cast(" + y + " - 1988 as char(4))", "'年'", md)
                + " when " + yyyymmdd + " >= '19261225' then " + Concat("'昭和'", "cast(" + y + " - 1925 as char(4))", "'年'", md)
                + " when " + yyyymmdd + " >= '19120730' then " + Concat("'大正'", "cast(" + y + " - 1911 as char(4))", "'年'", md)
                + " else " + Concat("'明治'", "cast(" + y + " - 1867 as char(4))", "'年'", md) + " end";
        }

        /// <summary>Today plus the given days, as yyyyMMdd.</summary>
        public string curday(string days)
        {
            if (DBType == DBparam.DBT.SQLite) return "strftime('%Y%m%d','now','localtime','" + Tool0(days) + " days')";
            if (IsMy) return "date_format(date_add(now(), interval " + Tool0(days) + " day),'%Y%m%d')";
            if (IsPg) return "to_char(localtimestamp + interval '" + Tool0(days) + " day','YYYYMMDD')";
            return "to_char(sysdate + (" + Tool0(days) + "),'YYYYMMDD')";
        }

        static string Tool0(string days)
        {
            return Stdlib.Tool.atoi(days).ToString();
        }

        /// <summary>Whole months from birth (yyyyMMdd) to day (yyyyMMdd).</summary>
        string Months(string day, string birth)
        {
            string dy = Int("substr(" + day + ",1,4)"), dm = Int("substr(" + day + ",5,2)"), dd = Int("substr(" + day + ",7,2)");
            string by = Int("substr(" + birth + ",1,4)"), bm = Int("substr(" + birth + ",5,2)"), bd = Int("substr(" + birth + ",7,2)");
            return "((" + dy + " - " + by + ") * 12 + " + dm + " - " + bm + " - case when " + dd + " < " + bd + " then 1 else 0 end)";
        }

        /// <summary>Age in whole years on day.</summary>
        public string YEARS_OF_AGE(string day, string birth)
        {
            string m = Months(day, birth);
            return IsMy ? "floor(" + m + " / 12)" : "(" + m + " / 12)";
        }

        /// <summary>Days past the last monthly birthday.</summary>
        public string YEARS_OF_AGE_DAY(string day, string birth)
        {
            string dd = Int("substr(" + day + ",7,2)"), bd = Int("substr(" + birth + ",7,2)");
            return "case when " + dd + " >= " + bd + " then " + dd + " - " + bd + " else " + dd + " + 30 - " + bd + " end";
        }

        /// <summary>Months past the last birthday.</summary>
        public string YEARS_OF_AGE_MON(string day, string birth)
        {
            string m = Months(day, birth);
            return IsMy ? "mod(" + m + ", 12)" : "(" + m + " % 12)";
        }
    }
}
