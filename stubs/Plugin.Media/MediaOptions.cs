// Stand-in written for this project for Plugin.Media (PickMediaOptions, StoreCameraMediaOptions, PhotoSize): the options the app passes; not the vendor's code.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        MaxWidthHeight
    }

    public class PickMediaOptions
    {
        public int? MaxWidthHeight { get; set; }

        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int? MaxWidthHeight { get; set; }

        public int CompressionQuality { get; set; } = 100;
    }
}
