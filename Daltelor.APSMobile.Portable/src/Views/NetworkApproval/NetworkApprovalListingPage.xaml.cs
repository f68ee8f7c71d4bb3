/*
 * Code-behind for a list page that drives its bound view model's searching. On first appearance it
 * attaches a filter page and links that page's view model to the listing view model, sharing the
 * applied filter set, then runs a search on every appearance. Pull-to-refresh reruns the search
 * and ends the refresh, and load-on-demand asks the view model for more rows.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using System;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NetworkApprovalListingPage : ContentPage
	{
        #region Constructor
        public NetworkApprovalListingPage()
        {
            InitializeComponent();
        }
        #endregion

        #region Override Function
        protected override void OnAppearing()
        {
            base.OnAppearing();

            NetworkApprovalListingPageViewModel VM = BindingContext as NetworkApprovalListingPageViewModel;
            if (VM != null)
            {
                // IsLoaded is set before the wiring, so the filter page and the shared filter link
                // are set up once rather than on each return to the page.
                if (!VM.IsLoaded)
                {
                    VM.IsLoaded = true;

                    VM.FilterPage = VM.FilterPage ?? new NetworkApprovalListingFilterPage();

                    NetworkApprovalListingFilterPageViewModel filterVM = VM.FilterPage.BindingContext as NetworkApprovalListingFilterPageViewModel;
                    if (filterVM != null)
                    {
                        VM.SearchFilters = filterVM.AppliedSearchFilters;
                        filterVM.ParentVM = VM;
                    }
                }

                VM.Search();
            }
        }
        #endregion

        #region Event
        private async void RefreshNetworkApprovalList(object sender, PullToRefreshRequestedEventArgs e)
        {
            NetworkApprovalListingPageViewModel VM = BindingContext as NetworkApprovalListingPageViewModel;
            if (VM != null)
            {
                await VM.Search();
            }

            // This runs even without a bound view model, so the pull-to-refresh indicator is still
            // ended.
            lstNetworkApproval.EndRefresh(false);
        }

        private async void lstNetworkApproval_LoadOnDemand(object sender, EventArgs e)
        {
            NetworkApprovalListingPageViewModel VM = BindingContext as NetworkApprovalListingPageViewModel;
            if (VM != null)
            {
                await VM.LoadMoreData();
            }
        }
        #endregion
    }
}
