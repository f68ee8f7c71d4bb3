/*
 * Hands this page's appearance and list events to the customer aging view model in its binding
 * context. The first appearance starts one search, guarded by IsLoaded. Pull-to-refresh runs the
 * search again and then closes the refresh indicator, and load-on-demand asks for more rows. Each
 * handler skips the view model when the binding context is another type.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels.CustomerAgingReport;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.CustomerAgingReport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAgingReportListingPage : ContentPage
    {
        public CustomerAgingReportListingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = BindingContext as CustomerAgingReportListingPageViewModel;

            if (viewModel != null)
            {
                if (!viewModel.IsLoaded)
                {
                    // The flag is set before Search starts, and Search is not awaited, so later
                    // appearances never start another initial search.
                    viewModel.IsLoaded = true;
                    viewModel.Search();
                }
            }
        }

        protected virtual async void RefreshReportsList(object sender, PullToRefreshRequestedEventArgs e)
        {
            var viewModel = BindingContext as CustomerAgingReportListingPageViewModel;

            if (viewModel != null)
            {
                await viewModel.Search();
            }

            // This runs even without a view model, so the pull indicator is always closed.
            this.lstReports.EndRefresh(false);
        }

        protected virtual async void lstReports_LoadOnDemand(object sender, EventArgs e)
        {
            var viewModel = BindingContext as CustomerAgingReportListingPageViewModel;

            if (viewModel != null)
            {
                await viewModel.LoadMoreData();
            }
        }
    }
}
