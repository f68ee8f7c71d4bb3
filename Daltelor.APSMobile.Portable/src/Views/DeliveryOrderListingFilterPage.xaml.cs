/*
 * Popup page whose layout and controls come entirely from its XAML markup.
 */
using Rg.Plugins.Popup.Pages;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DeliveryOrderListingFilterPage : PopupPage
    {
        public DeliveryOrderListingFilterPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
