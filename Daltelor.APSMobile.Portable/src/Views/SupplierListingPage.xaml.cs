/*
 * Code-behind for a supplier listing page that passes its list events to the view model. On the
 * page's first appearance it marks the view model loaded and builds a filter page whose view model
 * points back to this one and receives its search filters. It then starts a search without waiting
 * for it. Pull-to-refresh runs the search again and ends the refresh indicator afterwards, while
 * load-on-demand asks the view model for more data.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SupplierListingPage : ContentPage
    {
        public SupplierListingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The IsLoaded check limits this setup and the first search to one appearance, so
            // returning from another page does not rebuild the filter page or search again.
            if (this.BindingContext is
                SupplierListingPageViewModel supplierListingPageViewModel && !supplierListingPageViewModel.IsLoaded)
            {
                supplierListingPageViewModel.IsLoaded = true;

                supplierListingPageViewModel.FilterPage = new SupplierListingFilterPage();

                if (supplierListingPageViewModel.FilterPage.BindingContext is SupplierListingFilterPageViewModel
                    supplierListingFilterPageViewModel)
                {
                    supplierListingFilterPageViewModel.ParentVM = supplierListingPageViewModel;

                    // The filter view model starts from the listing's current SearchFilters as its
                    // applied filters.
                    supplierListingFilterPageViewModel.AppliedSearchFilters =
                        supplierListingPageViewModel.SearchFilters;
                }

                // The returned task is discarded, so the page appears without waiting for the
                // results.
                _ = supplierListingPageViewModel.Search();
            }
        }

        protected virtual async void RefreshSupplierList(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (this.BindingContext is SupplierListingPageViewModel supplierListingPageViewModel)
                await supplierListingPageViewModel.Search();

            // This runs once the awaited search finishes, or straight away when the binding
            // context is not the listing view model, so the pull indicator is cleared in both
            // cases.
            lstSupplier.EndRefresh(false);
        }

        private async void lstSupplier_LoadOnDemand(object sender, System.EventArgs e)
        {
            if (this.BindingContext is SupplierListingPageViewModel supplierListingPageViewModel)
                await supplierListingPageViewModel.LoadMoreData();
        }
    }
}
