/*
 * Popup page whose constructor builds the controls declared in its paired XAML markup.
 */
namespace Daltelor.APSMobile.Portable.Views {
    using Rg.Plugins.Popup.Pages;

    public partial class SalesOrderListingFilterPage : Rg.Plugins.Popup.Pages.PopupPage {

        public SalesOrderListingFilterPage() {
            InitializeComponent();
        }
    }
}
