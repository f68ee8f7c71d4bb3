/*
 * Adds an extension that reports whether a table exists by asking SQLite for the table's column
 * info.
 */
using SQLite;

using System;
using System.Threading.Tasks;

namespace Daltelor.APSMobile.Portable.Helper
{
    public static class SQLiteHelper
    {
        public async static Task<bool> IsTableExistAsync(this SQLiteAsyncConnection conn, string tableName)
        {
            try
            {
                var tblInfo = await conn.GetTableInfoAsync(tableName);
                return (tblInfo.Count > 0);
            }
            catch (Exception)
            {
                // Any failure counts as the table being absent.
                return false;
            }
        }
    }
}
