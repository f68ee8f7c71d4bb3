/*
 * Defines names for cached app values and clears FFImageLoading's image cache, which covers every
 * cache type unless a narrower CacheType is passed.
 */
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Cache;

namespace Daltelor.MCore.Helpers
{
    public class CacheHelper
    {
        public const string IS_USER_LOGGED_IN_CACHEKEY = "IsUserLoggedIn";
        public const string LOGGED_IN_USER_INFO_CACHEKEY = "LoggedInUserInfo";
        public const string APP_INFO_CACHEKEY = "AppInfo";

        public static async Task ClearImageCache(CacheType cacheType = CacheType.All)
        {
            await ImageService.Instance.InvalidateCacheAsync(cacheType);
        }
    }
}
