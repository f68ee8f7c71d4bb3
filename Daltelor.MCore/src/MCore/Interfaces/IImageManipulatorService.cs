using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// Image work for the stock photos; each platform registers its own.
    /// </summary>
    public interface IImageManipulatorService
    {
        Task<MemoryStream> AddWatermarkAsync(MemoryStream image, ImageSource watermark);
        MemoryStream MakeThumbnail(MemoryStream image);
        Task<MemoryStream> GetMemoryStreamAsync(ImageSource image);
    }
}
