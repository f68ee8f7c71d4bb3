// Stand-in written for this project for Plugin.Media (CrossMedia); not the vendor's code.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new FolderMedia();
    }
}
