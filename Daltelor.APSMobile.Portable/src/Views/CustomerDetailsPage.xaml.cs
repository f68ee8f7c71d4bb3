/*
 * Connects a customer details page's view model to the view models of its embedded content views
 * and their filter pages, and on first appearance decides whether the top menu needs scrolling.
 * The constructor runs after InitializeComponent, so the binding contexts set in XAML already
 * exist. Each child view model gets a back-reference to the one that owns it. OnAppearing and the
 * menu handlers act only when the page's binding context is a CustomerDetailsPageViewModel.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.Core.APIModels;
using Daltelor.MCore.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerDetailsPage : ContentPage
    {
        public CustomerDetailsPage()
        {
            // This must come first, because before it the BindingContext and the named views such
            // as cvInfo are not set, and every type check below would quietly fail.
            InitializeComponent();

            // DataContext Settings
            // -------------------------------------------------------
            if (this.BindingContext is CustomerDetailsPageViewModel pageVM)
            {
                // create filter pages for ledger card and aging
                pageVM.AgingFilterPage = new CustomerAgingFilterPage();
                pageVM.LedgerCardFilterPage = new CustomerLedgerCardFilterPage();

                // GET VM FROM COMPONENTS
                if (this.cvInfo.BindingContext is CustomerDetailsInfoContentViewModel componentVM)
                    pageVM.InfoVM = componentVM;
                // The ledger card and aging blocks both build a chain of parents: the filter page
                // view model points to its component view model, and that one points to the page
                // view model.
                if (this.cvLedgerCard.BindingContext is CustomerLedgerCardContentViewModel componentVM1)
                {
                    pageVM.LedgerCardVM = componentVM1;
                    componentVM1.ParentVM = pageVM;

                    // attach applied filter content
                    if (pageVM.LedgerCardFilterPage.BindingContext is CustomerLedgerCardFilterPageViewModel filterPageVM)
                    {
                        // The filter page gets the ledger card's SearchFilters and the component
                        // itself as ParentVM.
                        filterPageVM.AppliedSearchFilters = componentVM1.SearchFilters;
                        filterPageVM.ParentVM = componentVM1;
                    }
                }
                if (this.cvAging.BindingContext is CustomerAgingContentViewModel componentVM2)
                {
                    pageVM.AgingVM = componentVM2;
                    componentVM2.ParentVM = pageVM;

                    // attach applied filter content
                    if (pageVM.AgingFilterPage.BindingContext is CustomerAgingFilterPageViewModel filterPageVM)
                    { 
                        filterPageVM.AppliedSearchFilters = componentVM2.SearchFilters;
                        filterPageVM.ParentVM = componentVM2;
                    }
                }
                if (this.cvAddresses.BindingContext is CustomerDetailsAddressesContentViewModel componentVM3)
                    pageVM.AddressesVM = componentVM3;
                if (this.cvBranches.BindingContext is CustomerDetailsBranchesContentViewModel componentVM4)
                    pageVM.BranchesVM = componentVM4;
                if (this.cvExtra.BindingContext is CustomerDetailsExtraContentViewModel componentVM5)
                    pageVM.ExtraVM = componentVM5;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (this.BindingContext is CustomerDetailsPageViewModel viewModel)
            {
                // The IsLoaded flag means the menu width is measured only on the first appearance,
                // and later appearances keep that first result.
                if (!viewModel.IsLoaded)
                {
                    viewModel.IsLoaded = true;

                    // get menu width
                    StackLayout menuItems = (StackLayout)((Layout)this.TopMenu).Children[0];

                    var screenWidth = Application.Current.MainPage.Width;
                    double menuWidth = 0;
                    foreach (var menuItem in menuItems.Children)
                    {
                        menuWidth += menuItem.Width;
                    }
                    // For example, a screen 360 wide with menu items 120, 130 and 140 wide gives
                    // 390, so the menu is marked scrollable and the scroll icon is shown.
                    viewModel.isScrollable = screenWidth < menuWidth;
                    viewModel.IsScrollIconVisible = viewModel.isScrollable;
                }
            }
        }

        void ScrollTap(object sender, EventArgs e)
        {
            // This scrolls the top menu, with animation, to a fixed x offset of 90; the returned
            // task is not awaited.
            this.TopMenu.ScrollToAsync(90, 0, true);
        }

        private void TopMenu_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (this.BindingContext is CustomerDetailsPageViewModel viewModel)
            {
                // The scroll event's sender and arguments are passed to the view model without
                // change.
                viewModel.OnMenuScrolled(sender, e);
            }
        }
    }
}
