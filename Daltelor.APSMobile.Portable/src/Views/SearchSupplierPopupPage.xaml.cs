/*
 * Connects the code-built templates to the supplier list and drives its search view model. The
 * first appearance runs one search, pull-to-refresh runs it again, and load-on-demand fetches more
 * rows.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SearchSupplierPopupPage : PopupPage
    {
        public SearchSupplierPopupPage()
        {
            InitializeComponent();
            // Assigned after InitializeComponent because lstSupplier exists only once the markup
            // is loaded; each lambda ties its template object to this page for style lookup.
            lstSupplier.HeaderTemplate = new DataTemplate(() => new SupplierCountTemplate { root = this }.LoadDataTemplate());
            lstSupplier.ItemTemplate = new DataTemplate(() => new SupplierItemTemplate { root = this }.LoadDataTemplate());
            lstSupplier.FooterTemplate = new DataTemplate(() => new SupplierStatusTemplate { root = this }.LoadDataTemplate());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var vm = BindingContext as SearchSupplierPopupPageViewModel;
            if (vm != null)
            {
                // IsLoaded is set before searching, so later appearances of the popup do not
                // repeat the first search.
                if (!vm.IsLoaded)
                {
                    vm.IsLoaded = true;                    
                    vm.Search();
                }
            }
        }

        protected virtual async void RefreshSupplierList(object sender, PullToRefreshRequestedEventArgs e)
        {
            // The list's refresh is ended afterwards whether or not the binding context is the
            // expected view model.
            var vm = this.BindingContext as SearchSupplierPopupPageViewModel;
            if (vm != null)
            {
                await vm.Search();
            }

            //End refreshing in case the refresh operation is too fast
            lstSupplier.EndRefresh(false);
        }

        async void lstSupplier_LoadOnDemand(object sender, EventArgs e)
        {
            var vm = this.BindingContext as SearchSupplierPopupPageViewModel;
            if (vm != null)
            {
                // Nothing is loaded when the binding context is not a
                // SearchSupplierPopupPageViewModel.
                await vm.LoadMoreData();
            }
        }
    }
}
