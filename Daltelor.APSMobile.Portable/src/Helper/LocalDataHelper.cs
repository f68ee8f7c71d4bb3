/*
 * Finds, opens and queries a per-server SQLite file in a localdata folder under local application
 * data. The file is named from a fixed prefix, the current server's CustID and the FileType
 * extension. Every connection built here targets the current server's file with a key, and opens
 * it read-only unless other flags are passed. Combo-box lists are read by finding an
 * Adm_ComboboxTbl row and building a SELECT from its stored columns and table.
 */
using Daltelor.APSMobile.Portable.Models;

using Daltelor.Core.APIModels.OutputModels;

using Daltelor.MCore.Helpers;
using Daltelor.MCore.Helpers.Models;

using SQLite;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Security;

namespace Daltelor.APSMobile.Portable.Helper
{
    public static class LocalDataHelper
    {
        /// <summary>
        /// Prefix of every file name built here; changing it leaves files under the old name
        /// unreachable by these methods.
        /// </summary>
        const string LOCAL_DB_FILENAME = "LOCALDB_TEST3";

        public static string FileType { get; set; } = "db";

        private static string GetSQLitePassword()
        {
            return "<SQLITE_PASSWORD>";
        }

        private static string GetZipPassword()
        {
            return "<ZIP_PASSWORD>";
        }

        public static string GetCurrentLocalDataDbFileName()
        { 
            // Reads the current server from AppHelper on each call; with CustID C1 and FileType db
            // the name is LOCALDB_TEST3_C1.db inside the localdata folder.
            return Path.Combine(GetLocalDbFolderPath(), $"{LOCAL_DB_FILENAME}_{AppHelper.CurrentApp.CurrentServer.Info.CustID}.{FileType}");
        }

        public static string GetLocalDataDbFileName(ServerInfo server)
        {
            return Path.Combine(GetLocalDbFolderPath(), $"{LOCAL_DB_FILENAME}_{server.CustID}.{FileType}");
        }

        public static string GetLocalDbFolderPath()
        {
            var localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            return Path.Combine($"{localApplicationData}", "localdata");
        }

        public static async Task<List<ComboBoxOutputModel>> GetOfflineComboBoxOutput(string varCmbKey)
        {
            return await GetOfflineComboBoxOutput<int>(varCmbKey); 
        }

        public static SQLiteAsyncConnection GetOfflineAsyncConnection()
        {
            var conn = new SQLiteAsyncConnection(GetConnectionString());

            return conn;
        }

        public static SQLiteAsyncConnection GetOfflineAsyncConnection(SQLiteOpenFlags openFlags)
        {
            var conn = new SQLiteAsyncConnection(GetConnectionString(openFlags));

            return conn;
        }

        public static SQLiteAsyncConnection GetCreateWriteOfflineAsyncConnection()
        {
            var conn = new SQLiteAsyncConnection(GetConnectionString(SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite));

            return conn;
        }

        public static SQLiteAsyncConnection GetSharedOfflineAsyncConnection()
        {
            // Read-only with shared cache, used by the query and combo-box methods; each call
            // creates a new connection object on the current server's file.
            var conn = new SQLiteAsyncConnection(GetConnectionString(SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.SharedCache));

            return conn;
        }

        public static async Task<List<T>> SharedOfflineQueryAsync<T>(string query, params object[] args) where T : new()
        {
            var conn = GetSharedOfflineAsyncConnection();

            var tt = await conn.QueryAsync<T>(query, args);

            return tt;
        }

        public static bool IsCurrentLocalDbExist()
        {
            return File.Exists(GetCurrentLocalDataDbFileName());
        }

        public static async Task<List<ComboBoxOutputModel>> GetOfflineComboBoxOutput<TValueType>(string varCmbKey)
        {
            var conn = GetSharedOfflineAsyncConnection();

            // The stored key is upper-cased before comparing, so only an upper-case varCmbKey can
            // match; the first matching row is used.
            var tt = await conn.Table<Adm_ComboboxTbl>().Where(x => x.varCmbKey.ToUpper() == varCmbKey).FirstOrDefaultAsync();

            if (tt != null)
            {
                // The value, display and table names go from the stored row straight into the SQL
                // text; a non-blank varExtraRow adds one more SELECT through UNION, which also
                // removes duplicate rows.
                var strQuery = 
                    "SELECT\n" + 
                    $"{tt.varValueField} AS varValueField,\n" + 
                    $"{tt.varDisplayField} AS varDisplayField,\n" + 
                    "0 AS bitIsDefault,\n" +
                    "'FALSE' AS blnIsDefault\n" +
                    $"FROM {tt.varTableNm}\n" + (string.IsNullOrWhiteSpace(tt.varExtraRow) ? "" : $"UNION SELECT { tt.varExtraRow}");

                // sqlite fix
                strQuery = Regex.Replace(strQuery, "substring", "substr", RegexOptions.IgnoreCase);
                // Every '+' in the query, including any inside literals from the stored row,
                // becomes SQLite's || string concatenation.
                strQuery = strQuery.Replace("+", "||");

                // OrderBy is stable, so the later OrderByDescending leaves default rows first and
                // value order within each group; values 3, 1, 2 with only 3 marked default come
                // out 3, 1, 2.
                return (await conn.QueryAsync<OfflineComboBoxOutputModel<TValueType>>(strQuery)).Select(r => new ComboBoxOutputModel
                {
                    varValueField = r.varValueField,
                    varDisplayField = r.varDisplayField,
                    bitIsDefault = r.bitIsDefault
                }).ToList().OrderBy(x => x.varValueField).OrderByDescending(x => x.bitIsDefault).ToList();
            }

            // Null, not an empty list, when no combo row matches the key.
            return null;
        }

        private static SQLiteConnectionString GetConnectionString(SQLiteOpenFlags openFlags = SQLiteOpenFlags.ReadOnly)
        {
            // The true argument stores DateTime values as ticks; the default flags open read-only,
            // so writes need the create/read-write variant.
            return new SQLiteConnectionString(GetCurrentLocalDataDbFileName(), openFlags, true, GetSQLitePassword());
        }

        public static List<string> UnzipOfflineDataDb(string zipFilePath, string offlineFolder)
        {
            return FileHelper.UnzipFile(zipFilePath, offlineFolder, GetZipPassword());
        }

        public static void RemoveOfflineDataDb(ServerInfo server)
        {
            string strFileName = Path.Combine(GetLocalDbFolderPath(), GetLocalDataDbFileName(server));

            // A missing file is skipped, so removing twice does nothing more.
            if (File.Exists(strFileName))
            {
                File.Delete(strFileName);
            }
        }

        public static void InitiateSSLTrust()
        {
            try
            {
                // Accept only certificates that pass standard validation
                ServicePointManager.ServerCertificateValidationCallback =
                    new RemoteCertificateValidationCallback(
                        (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);
            }
            catch (Exception ex)
            {
                ErrorHelper.Log(ex);
            }
        }
    }
}
