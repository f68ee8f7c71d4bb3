using Xamarin.Forms;

namespace Daltelor.MCore.ResourceDictionaries
{
    /// <summary>
    /// An icon beside a text: the item that App.xaml's ImageSideLabelTemplate shows.
    /// </summary>
    public class TextItemTemplate
    {
        public ImageSource Icon { get; set; }

        public double IconSize { get; set; }

        public string Content { get; set; }
    }
}
