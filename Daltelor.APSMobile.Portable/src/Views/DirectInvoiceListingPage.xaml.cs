/*
 * Code-behind for a direct-invoice list page whose view model is set from outside. On its first
 * appearance it builds a filter page once, gives this view model that page's applied filters and
 * links the filter view model back to it. Every appearance, pull-to-refresh and load-on-demand
 * then go through the view model's search and paging.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DirectInvoiceListingPage : ContentPage
    {
        public DirectInvoiceListingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is DirectInvoiceListingPageViewModel viewModel)
            {
                if (!viewModel.IsLoaded)
                {
                    // The flag is set first, so the filter setup below runs only once per view
                    // model.
                    viewModel.IsLoaded = true;
                    viewModel.FilterPage = new DirectInvoiceListingFilterPage();
                    if (viewModel.FilterPage.BindingContext is DirectInvoiceListingFilterPageViewModel filterViewModel)
                    {
                        viewModel.SearchFilters = filterViewModel.AppliedSearchFilters;
                        viewModel.IsFilterApplied = false;
                        // This gives the filter view model a reference back to the list's view
                        // model.
                        filterViewModel.ParentVM = viewModel;
                    }
                }
                // The search runs on every appearance, not only the first.
                viewModel.Search();
            }
        }

        protected virtual async void RefreshDirectInvoiceList(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (BindingContext is DirectInvoiceListingPageViewModel viewModel)
                await viewModel.Search();
            // This runs even when the binding context is not the expected view model, so the
            // refresh indicator always stops.
            lstDirectInvoice.EndRefresh(false);
        }

        protected virtual async void lstDirectInvoice_LoadOnDemand(object sender, EventArgs e)
        {
            if (BindingContext is DirectInvoiceListingPageViewModel viewModel) await viewModel.LoadMoreData();
        }
    }
}
