// Stand-in for the SysKobo framework: the connection string and timeout of a data source.
using System;

namespace SysKobo.DBService
{
    public partial class DBparam
    {
        /// <summary>Command timeout in seconds.</summary>
        public int TimeOut;

        string connection = string.Empty;

        /// <summary>
        /// An ODP connection string ("User Id=..; Password=..; Data Source=[host[:port]/]name;");
        /// setting it fills Uid, Pwd, Server and Database from it.
        /// </summary>
        public string Connection
        {
            get { return connection; }
            set
            {
                connection = value ?? string.Empty;
                foreach (string part in connection.Split(';'))
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0) continue;
                    string key = part.Substring(0, eq).Trim();
                    string val = part.Substring(eq + 1).Trim();
                    if (key.Equals("User Id", StringComparison.OrdinalIgnoreCase))
                        Uid = val;
                    else if (key.Equals("Password", StringComparison.OrdinalIgnoreCase))
                        Pwd = val;
                    else if (key.Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    {
                        int slash = val.LastIndexOf('/');
                        if (slash >= 0) Server = val.Substring(0, slash);
                        Database = val.Substring(slash + 1);
                    }
                }
            }
        }
    }
}
