/*
 * Holds process-wide app state: the current AppSession that ApiHelper reads for its server and
 * token, flags for demo mode, and fixed server descriptors. It also persists the last connected
 * server as JSON in Xamarin.Essentials secure storage.
 */
using System.Threading.Tasks;
using Daltelor.MCore.Helpers.Models;
using Newtonsoft.Json;

namespace Daltelor.MCore.Helpers
{
    public class AppHelper
    {
        public static long MAX_ITEM_PER_PAGE { get { return 50; } }
        public static AppSession CurrentApp { get; set; }
        public static bool IsDemoApp { get; set; }
        public static bool IsDemoServer { get; set; }

        /// <summary>
        /// Each read returns a new ServerInfo, so changes made to the returned object are not kept.
        /// </summary>
        public static ServerInfo DemoWebServer
        {
            get
            {
                return new ServerInfo()
                {
                    Name = "Demo",
                    Url = "http://mobiledemo.example/"
                };
            }
        }

        public static ServerInfo LicenseWebServer
        {
            get
            {
                return new ServerInfo()
                {
                    Name = "APSLicenseWeb",
                    Url = "https://license.example/"
                };
            }
        }

        public static async Task<ServerInfo> GetLastConnectedServerInfo()
        {
            string serverInfoStr = await Xamarin.Essentials.SecureStorage.GetAsync(SecureStorageKey.LAST_CONNECTED_SERVER_INFO);
            // A missing or blank stored value yields null instead of a deserialized object.
            if (!string.IsNullOrWhiteSpace(serverInfoStr)) return JsonConvert.DeserializeObject<ServerInfo>(serverInfoStr);
            return null;
        }

        /// <summary>
        /// This method is async void, so callers cannot await it, and the secure-storage write may
        /// still be pending when it returns.
        /// </summary>
        public static async void SetLastConnectedServerInfo(ServerInfo server)
        {
            var serializedServer = JsonConvert.SerializeObject(server);
            await Xamarin.Essentials.SecureStorage.SetAsync(SecureStorageKey.LAST_CONNECTED_SERVER_INFO, serializedServer);
        }
    }
}
