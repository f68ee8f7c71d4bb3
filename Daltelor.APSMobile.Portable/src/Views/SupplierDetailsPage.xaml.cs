/*
 * Links the supplier details page's view model to the view models of its embedded content views
 * and to two filter pages, then decides once whether the top menu needs a scroll hint. The
 * constructor reads each child's binding context and stores it on the page view model. The ledger
 * card and aging content view models also get a back link to the page. Each of their filter pages
 * is given that content's search filters and a link back to the content view model. OnAppearing
 * measures the menu only on the first appearance, and scroll events are passed on to the page view
 * model.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.APSMobile.Portable.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupplierDetailsPage : ContentPage
    {
        public SupplierDetailsPage()
        {
            InitializeComponent();
            // All the wiring below needs the binding context to be a SupplierDetailsPageViewModel;
            // with any other value or null, nothing is linked.
            var pageVM = this.BindingContext as SupplierDetailsPageViewModel;
            if (pageVM != null)
            {
                // The filter pages are created before the content view models are read, because
                // the ledger and aging blocks below read these pages' binding contexts.
                pageVM.AgingFilterPage = new SupplierAgingFilterPage();
                pageVM.LedgerCardFilterPage = new SupplierLedgerCardFilterPage();

                var infoVM = cvInfo.BindingContext as SupplierDetailsInfoContentViewModel;
                if (infoVM != null)
                {
                    pageVM.InfoVM = infoVM;
                }

                var ledgerVM = cvLedgerCard.BindingContext as SupplierLedgerCardContentViewModel;
                if (ledgerVM != null)
                {
                    pageVM.LedgerCardVM = ledgerVM;
                    ledgerVM.ParentVM = pageVM;
                    var filterVM = pageVM.LedgerCardFilterPage.BindingContext as SupplierLedgerCardFilterPageViewModel;
                    if (filterVM != null)
                    {
                        // The filter page starts from the filters already applied on the ledger
                        // card, and ParentVM lets it reach that content view model.
                        filterVM.AppliedSearchFilters = ledgerVM.SearchFilters;
                        filterVM.ParentVM = ledgerVM;
                    }
                }

                var agingVM = cvAging.BindingContext as SupplierAgingContentViewModel;
                if (agingVM != null)
                {
                    pageVM.AgingVM = agingVM;
                    agingVM.ParentVM = pageVM;
                    var filterVM = pageVM.AgingFilterPage.BindingContext as SupplierAgingFilterPageViewModel;
                    if (filterVM != null)
                    {
                        filterVM.AppliedSearchFilters = agingVM.SearchFilters;
                        filterVM.ParentVM = agingVM;
                    }
                }

                var addressesVM = cvAddresses.BindingContext as SupplierDetailsAddressesContentViewModel;
                if (addressesVM != null)
                {
                    pageVM.AddressesVM = addressesVM;
                }

                var branchesVM = cvBranches.BindingContext as SupplierDetailsBranchesContentViewModel;
                if (branchesVM != null)
                {
                    pageVM.BranchesVM = branchesVM;
                }

                var extraVM = cvExtra.BindingContext as SupplierDetailsExtraContentViewModel;
                if (extraVM != null)
                {
                    pageVM.ExtraVM = extraVM;
                }
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var vm = this.BindingContext as SupplierDetailsPageViewModel;
            if (vm != null && !vm.IsLoaded)
            {
                // Setting IsLoaded first keeps the measurement to the first appearance, even when
                // the page reappears after a filter page closes.
                vm.IsLoaded = true;
                //Determine if Menu is scrollable or not
                StackLayout scrollContainer = (StackLayout)TopMenu.Children[0];

                var winWidth = Application.Current.MainPage.Width;
                double menuWidth = 0;
                // Menu width is the sum of the item widths without spacing or padding. For
                // example, five items 100 wide give 500, which is more than a 360-wide window, so
                // the scroll icon is shown.
                foreach (var item in scrollContainer.Children)
                {
                    menuWidth += item.Width;
                }

                if (winWidth < menuWidth)
                {
                    vm.isScrollable = true;
                    vm.IsScrollIconVisible = vm.isScrollable;
                }
                else
                {
                    vm.isScrollable = false;
                    vm.IsScrollIconVisible = false;
                }
            }
        }
        private void ScrollTap(object sender, EventArgs e)
        {
            // Scrolls to the absolute position x = 90, so repeated taps leave the menu where the
            // first tap put it.
            TopMenu.ScrollToAsync(90, 0, true);
        }

        private void TopMenu_Scrolled(object sender, ScrolledEventArgs e)
        {
            var vm = this.BindingContext as SupplierDetailsPageViewModel;
            if (vm != null)
            {
                vm.OnMenuScrolled(sender, e);
            }
        }
    }
}
