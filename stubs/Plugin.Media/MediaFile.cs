// Stand-in written for this project for Plugin.Media (MediaFile): a picked file's path; not the vendor's code.
namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        /// <summary>Full path of the file on this machine.</summary>
        public string Path { get; }
    }
}
