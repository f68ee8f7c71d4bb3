/*
 * Shows a customer search popup whose list view delegates to the view model in its BindingContext.
 * The first appearance runs one search, pull-to-refresh runs it again, and load-on-demand asks for
 * more rows. If the BindingContext is not that view model, every handler skips its view model
 * call.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Daltelor.MCore.ViewModels;
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SearchCustomerPopupPage : PopupPage
    {
        public SearchCustomerPopupPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (this.BindingContext is SearchCustomerPopupPageViewModel vm && !vm.IsLoaded)
            {
                // IsLoaded is set before searching, so appearing again does not repeat the initial
                // search.
                vm.IsLoaded = true;
                vm.Search();
            }
        }

        protected virtual async void RefreshCustomerList(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (this.BindingContext is SearchCustomerPopupPageViewModel vm)
            {
                await vm.Search();
            }

            // This sits outside the type check, so the refresh indicator is ended even when no
            // search ran.
            this.lstCustomer.EndRefresh(raiseCompleted: false);
        }

        private async void lstCustomer_LoadOnDemand(object sender, EventArgs e)
        {
            if (this.BindingContext is SearchCustomerPopupPageViewModel vm)
            {
                await vm.LoadMoreData();
            }
        }
    }
}
