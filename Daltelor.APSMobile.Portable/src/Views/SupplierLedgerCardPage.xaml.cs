/*
 * Shows a supplier's ledger card, where the embedded content view's view model holds the supplier
 * id and loads its data. Each time the page appears, it links its own view model, that content
 * view model and a new filter page so the filters and parents are shared.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupplierLedgerCardPage : ContentPage
	{
		public SupplierLedgerCardPage()
		{
			InitializeComponent();
		}

		public long SuppID
		{
			get
			{
				// Reads 0 when the content view is not bound to the ledger view model.
				if (this.cvLedger.BindingContext is SupplierLedgerCardContentViewModel vm)
					return vm.SuppID;
				else
					return 0;
			}
			set
			{
				if (this.cvLedger.BindingContext is SupplierLedgerCardContentViewModel vm)
				{
					vm.SuppID = value;
					// Setting the id reloads the data at once; without that view model the value
					// is ignored.
					vm.LoadData();
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (this.BindingContext is SupplierLedgerCardPageViewModel vm)
			{
				if (Daltelor.MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
				{
					vm.IsFilterVisible = false;
				}
				// A new filter page is built on every appearance.
				vm.LedgerCardFilterPage = new SupplierLedgerCardFilterPage();
				if (this.cvLedger.BindingContext is SupplierLedgerCardContentViewModel detailVM)
				{
					vm.LedgerCardVM = detailVM;
					detailVM.ParentVM = vm;
					if (vm.LedgerCardFilterPage.BindingContext is SupplierLedgerCardFilterPageViewModel pageVM)
					{
						// The filter page starts from the ledger's current search filters.
						pageVM.AppliedSearchFilters = vm.LedgerCardVM.SearchFilters;
						pageVM.ParentVM = vm.LedgerCardVM;
					}
				}
			}
		}
	}
}
