using FFImageLoading.Forms;

namespace Daltelor.MCore.Controls
{
    /// <summary>
    /// The cached image that App.xaml's templates use for icons.
    /// </summary>
    public class EnhancedCachedImage : CachedImage
    {
    }
}
