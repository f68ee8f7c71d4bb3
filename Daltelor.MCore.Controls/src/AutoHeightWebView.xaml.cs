/*
 * A WebView subclass whose constructor only loads its XAML-declared content.
 */
using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    public partial class AutoHeightWebView : WebView
    {
        public AutoHeightWebView()
        {
            InitializeComponent();
        }
    }
}
