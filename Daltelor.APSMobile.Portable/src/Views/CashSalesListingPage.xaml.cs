/*
 * Code-behind for a cash sales list: each time the page appears it runs the view model's search,
 * and on the first appearance only it also creates the filter page and links its view model to
 * this page's. Pull-to-refresh and load-on-demand events from the list are forwarded to the view
 * model.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CashSalesListingPage : ContentPage
    {
        public CashSalesListingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is CashSalesListingPageViewModel vm)
            {
                if (!vm.IsLoaded)
                {
                    // Set first so later appearances skip building another filter page.
                    vm.IsLoaded = true;
                    vm.FilterPage = new CashSalesListingFilterPage();
                    if (vm.FilterPage.BindingContext is CashSalesListingFilterPageViewModel filterVM)
                    {
                        vm.SearchFilters = filterVM.AppliedSearchFilters;
                        vm.IsFilterApplied = false;
                        filterVM.ParentVM = vm;
                    }
                }
                vm.Search();
            }
        }

        protected virtual async void RefreshCashSalesList(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (this.BindingContext is CashSalesListingPageViewModel vm)
                await vm.Search();
            // Reached after the search finishes, hiding the refresh indicator.
            lstCashSales.EndRefresh(false);
        }

        protected virtual async void lstCashSales_LoadOnDemand(object sender, EventArgs e)
        {
            if (this.BindingContext is CashSalesListingPageViewModel vm)
                await vm.LoadMoreData();
        }
    }
}
