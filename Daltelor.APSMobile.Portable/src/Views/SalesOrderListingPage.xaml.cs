using Daltelor.APSMobile.Portable.ViewModels;
using System;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views {
    /// <summary>
    /// Page for list and filter sales order
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderListingPage : ContentPage {
        /// <summary>
        /// Initializes a new instance of the <see cref="SalesOrderListingPage"/> class.
        /// </summary>
        public SalesOrderListingPage() {
        InitializeComponent ();
		}

        /// <summary>
        /// Code to be executed when on appearing
        /// </summary>
        protected override void OnAppearing() {
            // The first appearance links the shared filter page to this view model and takes its
            // applied filters. Later appearances, such as returning from the filter page, skip
            // this and only search again.
            base.OnAppearing();

            if (BindingContext is SalesOrderListingPageViewModel vm) {
                if (!vm.IsLoaded) {
                    vm.IsLoaded = true;

                    // Keeps an existing filter page so its chosen filters survive between
                    // appearances.
                    vm.FilterPage = vm.FilterPage ?? new SalesOrderListingFilterPage();
                    if (vm.FilterPage.BindingContext is SalesOrderListingFilterPageViewModel fvm) {
                        vm.SearchFilters = fvm.AppliedSearchFilters;
                        vm.IsFilterApplied = false;
                        fvm.ParentVM = vm;
                    }
                }

                // This runs on every appearance, not only the first, so the list is refetched each
                // time the page is shown.
                vm.Search();
            }
        }

        /// <summary>
        /// Refresh sales order list (for pull to refresh)
        /// </summary>
        protected virtual async void RefreshSalesOrderList(object sender, PullToRefreshRequestedEventArgs e) {
            if (BindingContext is SalesOrderListingPageViewModel vm) {
                await vm.Search();
            }

            // Called after the search finishes or when there is no view model, so the refresh
            // indicator always stops.
            lstSalesOrder.EndRefresh(false);
        }

        /// <summary>
        /// Load more data (for infinite scrolling)
        /// </summary>
        protected virtual async void lstSalesOrder_LoadOnDemand(object sender, EventArgs e) {
            if (BindingContext is SalesOrderListingPageViewModel vm) {
                await vm.LoadMoreData();
            }
        }
    }
}
