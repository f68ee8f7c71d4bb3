using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using System;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DeliveryOrderListingPage : ContentPage
    {
        public DeliveryOrderListingPage()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Each time the page shows, it searches through the bound view model; the filter page
        /// setup below runs once per view model.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            DeliveryOrderListingPageViewModel MyViewModel = this.BindingContext as DeliveryOrderListingPageViewModel;
            if (MyViewModel != null)
            {
                // IsLoaded is set before the setup, so later appearances, such as returning from
                // the filter page, go straight to the search.
                if (MyViewModel.IsLoaded == false)
                {
                    MyViewModel.IsLoaded = true;
                    // An existing filter page is reused with its state; a new one is made only
                    // when none is set.
                    MyViewModel.FilterPage = MyViewModel.FilterPage ?? new DeliveryOrderListingFilterPage();
                    DeliveryOrderListingFilterPageViewModel FilterPageVM = MyViewModel.FilterPage.BindingContext as DeliveryOrderListingFilterPageViewModel;
                    // The filters and back link are wired only when the filter page's binding
                    // context is the expected view model type.
                    if (FilterPageVM != null)
                    {
                        MyViewModel.SearchFilters = FilterPageVM.AppliedSearchFilters;
                        MyViewModel.IsFilterApplied = false;
                        FilterPageVM.ParentVM = MyViewModel;
                    }
                }
                MyViewModel.Search();
            }
        }

        protected virtual async void RefreshDeliveryOrderList(object sender, Telerik.XamarinForms.DataControls.ListView.PullToRefreshRequestedEventArgs e)
        {

            DeliveryOrderListingPageViewModel MyVM = this.BindingContext as DeliveryOrderListingPageViewModel;
            if (MyVM != null)
            {
                await MyVM.Search();

            }
            // This runs whether or not a view model is bound, so the pull-to-refresh indicator
            // always ends.
            lstDeliveryOrder.EndRefresh(false);

        }

        /// <summary>
        /// Fetches the next batch when the list asks for more items, and does nothing when no
        /// listing view model is bound.
        /// </summary>
        protected virtual async void lstDeliveryOrder_LoadOnDemand(object sender, EventArgs e)
        {

            DeliveryOrderListingPageViewModel MyVM = this.BindingContext as DeliveryOrderListingPageViewModel;
            if (MyVM != null)
            {
                await MyVM.LoadMoreData();

            }
        }
    }
}
