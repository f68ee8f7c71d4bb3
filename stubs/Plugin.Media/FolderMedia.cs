// Stand-in written for this project for Plugin.Media: no camera; the "gallery" is the folder named by APS_PHOTOS_DIR; not the vendor's code.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// There is no camera on this machine. Picking a photo takes the newest .jpg/.jpeg/.png file
    /// in the folder that the environment variable APS_PHOTOS_DIR names, as is: the size and
    /// quality options are not applied. No folder set, or no image in it, answers null, as when a
    /// user cancels the picker.
    /// </summary>
    class FolderMedia : IMedia
    {
        static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png" };

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        public bool IsPickPhotoSupported => true;

        // Picking from the folder works for any media file, as a phone's gallery does.
        public bool IsPickVideoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult<MediaFile>(null);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            string folder = Environment.GetEnvironmentVariable("APS_PHOTOS_DIR");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return Task.FromResult<MediaFile>(null);

            string newest = new DirectoryInfo(folder).GetFiles()
                .Where(f => ImageExtensions.Contains(f.Extension.ToLowerInvariant()))
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .Select(f => f.FullName)
                .FirstOrDefault();

            return Task.FromResult(newest == null ? null : new MediaFile(newest));
        }
    }
}
