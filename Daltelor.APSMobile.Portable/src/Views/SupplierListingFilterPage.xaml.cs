/*
 * Code-behind for a Rg.Plugins popup page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupplierListingFilterPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public SupplierListingFilterPage()
        {
            // Named XAML controls are only set after this call, so later constructor code must
            // follow it.
            InitializeComponent();
        }
    }
}
