/*
 * Sets up a customer listing page on its first appearance. It creates the filter page, links that
 * page's view model back to the listing view model with the current search filters, and runs the
 * first search. Pull-to-refresh runs the search again, and load-on-demand asks the view model for
 * more rows.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerListingPage : ContentPage
    {

        public CustomerListingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            CustomerListingPageViewModel pageVM = BindingContext as CustomerListingPageViewModel;
            if (pageVM != null)
            {
                // IsLoaded is set before the setup, so later appearances do not rebuild the filter
                // page or search again.
                if (!(pageVM.IsLoaded))
                {
                    pageVM.IsLoaded = true;
                    pageVM.FilterPage = new CustomerListingFilterPage();

                    CustomerListingFilterPageViewModel filterPageVM = pageVM.FilterPage.BindingContext as CustomerListingFilterPageViewModel;
                    if (filterPageVM != null)
                    {
                        filterPageVM.ParentVM = pageVM;
                        filterPageVM.AppliedSearchFilters = pageVM.SearchFilters;
                    }

                    // The search is not awaited, so OnAppearing returns before it finishes.
                    pageVM.Search();
                }
            }
        }

        protected virtual async void RefreshCustomerList(object sender, PullToRefreshRequestedEventArgs e)
        {
            CustomerListingPageViewModel pageVM = this.BindingContext as CustomerListingPageViewModel;
            if (pageVM != null)
            {
                await pageVM.Search();
            }

            // The refresh is ended even when no view model is bound, so the refresh indicator
            // always stops.
            lstCustomer.EndRefresh(false); 
        }

        private async void lstCustomer_LoadOnDemand(object sender, EventArgs e)
        {
            CustomerListingPageViewModel pageVM = this.BindingContext as CustomerListingPageViewModel;
            if (pageVM != null)
            {
                await pageVM.LoadMoreData();
            }
        }


    }


}
