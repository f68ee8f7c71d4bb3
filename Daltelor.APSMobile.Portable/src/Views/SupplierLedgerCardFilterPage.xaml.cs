/*
 * Popup page that, on appearing, starts a one-time data load on its
 * SupplierLedgerCardFilterPageViewModel binding context.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupplierLedgerCardFilterPage : PopupPage
	{
		public SupplierLedgerCardFilterPage()
		{
			InitializeComponent();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Check if view models loaded
            if (BindingContext is SupplierLedgerCardFilterPageViewModel vm)
                if (vm.IsLoaded == false)
                {
                    // The flag is set before LoadData runs, so later OnAppearing calls skip
                    // loading. Any other binding context type never loads.
                    vm.IsLoaded = true;
                    vm.LoadData();
                }
        }
    }
}
