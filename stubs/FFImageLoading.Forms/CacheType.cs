// Stand-in written for this project for FFImageLoading (CacheType); not the vendor's code.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All,
        None
    }
}
