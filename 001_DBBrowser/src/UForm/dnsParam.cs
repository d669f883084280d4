namespace DBBrowser.UForm
{
    /// <summary>
    /// One entry of the connection list (ConnectList); every value is text.
    /// </summary>
    public struct dnsParam
    {
        public string dbms, database, user, connecttype, driver, url, server, pass, connection, pathreplace, sid;

        /// <summary>
        /// The values joined with "^" in ConnectList's column order (dbms^database^...^sid).
        /// </summary>
        public override string ToString()
        {
            return string.Join("^", new string[] { dbms, database, user, connecttype, driver, url, server, pass, connection, pathreplace, sid });
        }
    }
}
