/*
 * Popup page whose content is defined entirely in its XAML; the constructor only loads that
 * markup.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class InventoryListingFilterPage : PopupPage
    {
        public InventoryListingFilterPage()
        {
            InitializeComponent();
        }
    }
}
