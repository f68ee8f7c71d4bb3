/*
 * Supplier aging page: each time it appears it creates a new filter page and cross-links the page,
 * content and filter view models; setting SuppID forwards the ID to the content view model and
 * reloads its data.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupplierAgingPage : ContentPage
	{
		public SupplierAgingPage()
		{
			InitializeComponent();
		}

		public long SuppID
		{
			// Reads 0 when the content view's binding context is not a
			// SupplierAgingContentViewModel.
			get => (cvAging.BindingContext as SupplierAgingContentViewModel)?.SuppID ?? 0;
			set
			{
				// Each set triggers LoadData; the value is dropped if the content view model is
				// absent.
				if (cvAging.BindingContext is SupplierAgingContentViewModel vm)
				{
					vm.SuppID = value;
					vm.LoadData();
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (BindingContext is SupplierAgingPageViewModel vm)
			{
				// Offline servers hide the filter.
				if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
					vm.IsFilterVisible = false;
				vm.AgingFilterPage = new SupplierAgingFilterPage();
				if (cvAging.BindingContext is SupplierAgingContentViewModel agingVM)
				{
					vm.AgingVM = agingVM;
					agingVM.ParentVM = vm;
					if (vm.AgingFilterPage.BindingContext is SupplierAgingFilterPageViewModel filterVM)
					{
						// The filter view model receives the content view model's SearchFilters.
						filterVM.AppliedSearchFilters = agingVM.SearchFilters;
						filterVM.ParentVM = agingVM;
					}
				}
			}
		}
	}
}
