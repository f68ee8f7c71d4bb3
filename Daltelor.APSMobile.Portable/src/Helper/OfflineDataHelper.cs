/*
 * Manages the per-server offline SQLite database kept in an offlinedata folder under local
 * application data, named from the current server's CustID and Url. Every connection targets that
 * current-server file with a key, and opens it read-only unless flags say otherwise. The list of
 * downloaded servers and their download times is stored as JSON under the varOfflineServers key in
 * SecureStorage and read back as OfflineServerInfo entries. Combo-box lists come from a SELECT
 * built out of the Adm_ComboboxTbl row for a key and are mapped through
 * OfflineComboBoxOutputModel.
 */
using Daltelor.APSMobile.Portable.Models;

using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Helpers.Models;

using Newtonsoft.Json;

using SQLite;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Text.RegularExpressions;
using System.Net.Security;
using System.Net;

namespace Daltelor.APSMobile.Portable.Helper
{
    public static class OfflineDataHelper
    {
        /// <summary>
        /// Extension for every file name here; changing it points later connections and existence
        /// checks at different files.
        /// </summary>
        public static string FileType { get; set; } = "db";

        /// <summary>
        /// Key supplied with every connection string, so the file opens as a keyed database.
        /// </summary>
        private static string GetSQLitePassword()
        {
            return "<SQLITE_PASSWORD>";
        }

        private static string GetZipPassword()
        {
            return "<ZIP_PASSWORD>";
        }

        public static string GetCurrentOfflineDataDbFileName()
        {
            // Recomputed from AppHelper on each call: CustID C1 and Url u give C1_u.db inside the
            // offlinedata folder.
            return Path.Combine(GetOfflineDataFolderPath(), $"{AppHelper.CurrentApp.CurrentServer.Info.CustID}_{AppHelper.CurrentApp.CurrentServer.Info.Url}.{FileType}");
        }

        public static string GetOfflineDataDbFileName(ServerInfo server)
        {
            return Path.Combine(GetOfflineDataFolderPath(), $"{server.CustID}_{server.Url}.{FileType}");
        }

        public static string GetOfflineDataFolderPath()
        {
            var localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            return Path.Combine($"{localApplicationData}", "offlinedata");
        }

        public static async Task<List<ServerInfo>> GetOfflineServerListAsync()
        {
            var offlineServerInfoJsonText = await SecureStorage.GetAsync("varOfflineServers");

            List<ServerInfo> offlineServerInfos = null;

            if (!string.IsNullOrWhiteSpace(offlineServerInfoJsonText))
            {
                // Entries without ServerInfo are dropped, so the result can be shorter than the
                // stored list.
                offlineServerInfos = JsonConvert.DeserializeObject<List<OfflineServerInfo>>(offlineServerInfoJsonText).Where(osi => osi.ServerInfo != null).Select(osi => osi.ServerInfo).ToList();
            }

            // Null, not an empty list, when nothing is stored; malformed JSON throws out of the
            // deserializer to the caller.
            return offlineServerInfos;
        }

        // offline server list date
        public static async Task<string> GetLastUpdatedDateString()
        {
            try
            {
                var offlineServers = await SecureStorage.GetAsync("varOfflineServers");

                if (!string.IsNullOrWhiteSpace(offlineServers))
                {
                    // Takes the first entry whose CustID equals the current server's; an entry
                    // with null ServerInfo throws here and lands in the catch.
                    var offlineServerJsonFromActiveCustomer = JsonConvert.DeserializeObject<List<OfflineServerInfo>>(offlineServers).Where(x => x.ServerInfo.CustID == AppHelper.CurrentApp.CurrentServer.Info.CustID).FirstOrDefault();

                    if (offlineServerJsonFromActiveCustomer != null)
                    {
                        return "Last updated " + DateTimeHelper.GetPrettyDate(offlineServerJsonFromActiveCustomer.DownloadedDate) + ".";
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as malformed JSON, gives the same text as having no matching
                // entry.
                return "No offline data was downloaded before";
            }

            return "No offline data was downloaded before";
        
        }
         
        public static bool IsCurrentLocalDbExist()
        {
            return File.Exists(GetCurrentOfflineDataDbFileName());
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
            var conn = new SQLiteAsyncConnection(GetConnectionString(SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.SharedCache));

            return conn;
        }

        public static async Task<List<T>> SharedOfflineQueryAsync<T>(string query, params object[] args) where T : new()
        {
            try
            {
                var conn = GetSharedOfflineAsyncConnection();

                var tt = await conn.QueryAsync<T>(query, args);

                return tt;
            }
            catch (Exception ex)
            {
                // Wraps any query failure in a general Exception with a fixed message, keeping the
                // original as InnerException.
                throw new Exception("Failed to query from SQLite.", ex);
            }
        }

        public static async Task<List<ComboBoxOutputModel>> GetOfflineComboBoxOutput<TValueType>(string varCmbKey)
        {
            var conn = GetSharedOfflineAsyncConnection();

            // Matches against upper-cased stored keys, so callers must pass the key in upper case.
            var tt = await conn.Table<Adm_ComboboxTbl>().Where(x => x.varCmbKey.ToUpper() == varCmbKey).FirstOrDefaultAsync();

            if (tt != null)
            {
                var strQuery =
                    "SELECT\n" +
                    $"{tt.varValueField}\tAS varValueField,\n" +
                    $"{tt.varDisplayField}\tAS varDisplayField,\n" +
                    "0\t\t\t\t\t\t\tAS bitIsDefault,\n" +
                    "'FALSE'\t\t\t\t\tAS blnIsDefault\n" +
                    $"FROM {tt.varTableNm}\n" + (string.IsNullOrWhiteSpace(tt.varExtraRow) ? "" : $"UNION SELECT { tt.varExtraRow}");

                // sqlite fix
                strQuery = Regex.Replace(strQuery, "substring", "substr", RegexOptions.IgnoreCase);
                // Applies to every '+' in the text, so stored expressions may use + only as string
                // concatenation.
                strQuery = strQuery.Replace("+", "||");

                // The stable OrderBy followed by OrderByDescending yields default rows first, each
                // group ordered by value.
                return (await conn.QueryAsync<OfflineComboBoxOutputModel<TValueType>>(strQuery)).Select(r => new ComboBoxOutputModel
                {
                    varValueField = r.varValueField,
                    varDisplayField = r.varDisplayField,
                    bitIsDefault = r.bitIsDefault
                }).ToList().OrderBy(x => x.varValueField).OrderByDescending(x => x.bitIsDefault).ToList();
            }

            // Null when no combo row matches; callers must handle it rather than expect an empty
            // list.
            return null;
        }

        private static SQLiteConnectionString GetConnectionString(SQLiteOpenFlags openFlags = SQLiteOpenFlags.ReadOnly)
        {
            // True stores DateTime values as ticks; read-only by default, so writers use
            // GetCreateWriteOfflineAsyncConnection.
            return new SQLiteConnectionString(GetCurrentOfflineDataDbFileName(), openFlags, true, GetSQLitePassword());
        }

        public static List<string> UnzipOfflineDataDb(string zipFilePath, string offlineFolder)
        {
            return FileHelper.UnzipFile(zipFilePath, offlineFolder, GetZipPassword());
        }

        public static void RemoveOfflineDataDb(ServerInfo server)
        {
            // Deletes only if present, so calling it for a server with no file does nothing.
            string strFileName = Path.Combine(GetOfflineDataFolderPath(), GetOfflineDataDbFileName(server));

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
                // Only logged; the caller gets no signal that the callback was not set.
                ErrorHelper.Log(ex);
            }
        }
    }

    /// <summary>
    /// Row shape for the generated combo query: T is the value column's type, and columns bind by
    /// their AS aliases.
    /// </summary>
    public class OfflineComboBoxOutputModel<T>
    {
        public T varValueField { get; set; }
        public string varDisplayField { get; set; }
        /// <summary>
        /// Bound from the literal 0 column, so false unless an extra UNION row supplies a true
        /// value.
        /// </summary>
        public bool bitIsDefault { get; set; }
    }
}
