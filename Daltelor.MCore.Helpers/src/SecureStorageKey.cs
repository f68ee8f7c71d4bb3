/*
 * Key names for values kept in Xamarin.Essentials secure storage. AppHelper stores the last
 * connected server under LAST_CONNECTED_SERVER_INFO, and renaming any value here leaves data
 * stored under the old key unreachable.
 */
namespace Daltelor.MCore.Helpers
{
    public class SecureStorageKey
    {
        public const string UNIQUE_APP_ID = "varUniqueNo"; //AppSetting
        public const string IS_DEVICE_REGISTERED = "blnIsDeviceRegistered"; //AppSetting

        public const string LAST_LOGIN_NAME_KEY = "varLastLoginName"; //MyDetail
        public const string LAST_LOGIN_PW_KEY = "varLastLoginPassword"; //MyDetail
        public const string LAST_CONNECTED_SERVER_INFO = "varLastConnectedServerInfo"; //MyDetail

        public const string OFFLINE_SERVERS = "varOfflineServers"; //OfflineServer
        public const string CART = "CART"; //EMarketCart
        public const string IS_PRO_MODE = "bitIsPro"; //ProMode

    }
}
