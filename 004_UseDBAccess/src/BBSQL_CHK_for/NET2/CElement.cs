/*
 * Holds one connection entry as text: its display name, its type and its connection string.
 */
namespace BBSQL_CHK_for.NET2
{
    /// <summary>
    /// 接続先（コンボボックスの1項目）
    /// </summary>
    class CElement
    {
        public string strKey = string.Empty;    // 表示名
        public string strType = string.Empty;   // ODP / ODBC
        public string strString = string.Empty; // コネクションストリング

        /// <summary>
        /// A combo box shows an item by its ToString text, so the list shows strKey only.
        /// </summary>
        public override string ToString()
        {
            return strKey;
        }
    }
}
