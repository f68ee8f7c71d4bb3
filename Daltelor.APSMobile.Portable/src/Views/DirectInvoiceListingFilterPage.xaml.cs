/*
 * Backs a popup page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DirectInvoiceListingFilterPage : Rg.Plugins.Popup.Pages.PopupPage
    {
		public DirectInvoiceListingFilterPage()
		{
			// Loads the XAML-declared controls into this page.
			InitializeComponent();
		}
	}
}
