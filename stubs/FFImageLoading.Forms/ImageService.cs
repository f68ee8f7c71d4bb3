// Stand-in written for this project for FFImageLoading (ImageService): there is no image cache here, so clearing it completes at once; not the vendor's code.
using System.Threading.Tasks;
using FFImageLoading.Cache;

namespace FFImageLoading
{
    public class ImageService
    {
        ImageService()
        {
        }

        public static ImageService Instance { get; } = new ImageService();

        public Task InvalidateCacheAsync(CacheType cacheType)
        {
            return Task.CompletedTask;
        }
    }
}
