/*
 * Drives the tabbed customer details page: info, ledger card, aging, addresses, branches and
 * extra. Each tab has its own content view model. Assigning Customer hands the id to all six, but
 * loads only the info tab. The other tabs load the first time they are selected, tracked by their
 * IsLoaded flags. The filter button is shown only for the ledger tab when online. OnFilterCommand
 * opens the popup that matches the selected tab. Horizontal scrolling of the tab menu fades a
 * scroll hint icon.
 */
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerDetailsPageViewModel : PageViewModelBase
    {
        #region COMMANDS

        public ICommand SwitchTabCommand { get; private set; }
        public ICommand MenuScrollTapCommand { get; private set; }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The ledger needs an online server, plus either demo mode or the ledger access right.
        /// </summary>
        public bool IsAllowedToViewLedger
        {
            get
            {
                return !IsOfflineMode && (AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewCustLedgerCard"));
            }
        }

        /// <summary>
        /// Unlike the ledger, aging is not blocked offline, since its data can come from the local
        /// table.
        /// </summary>
        public bool IsAllowedToViewAging
        {
            get
            {
                return (AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCustAging"));
            }
        }

        public CartModel Cart
        {
            get
            {
                return CartHelper.CurrentCart;
            }
        }

        public bool IsOfflineMode
        {
            get
            {
                return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;
            }
        }

        public bool IsProMode
        {
            get
            {
                return AppHelper.CurrentApp.bitIsPro;
            }
        }

        #region CONTENT VIEWMODEL

        /// <summary>
        /// These must all be assigned before Customer, because the Customer setter dereferences
        /// every one of them.
        /// </summary>
        public CustomerDetailsInfoContentViewModel InfoVM { set; get; }
        public CustomerLedgerCardContentViewModel LedgerCardVM { set; get; }
        public CustomerAgingContentViewModel AgingVM { set; get; }
        public CustomerDetailsAddressesContentViewModel AddressesVM { set; get; }
        public CustomerDetailsBranchesContentViewModel BranchesVM { set; get; }
        public CustomerDetailsExtraContentViewModel ExtraVM { set; get; }

        #endregion

        #region PAGE

        private CustomerAgingFilterPage _agingFilterPage;
        public CustomerAgingFilterPage AgingFilterPage
        {
            set
            {
                SetProperty(ref this._agingFilterPage, value);
            }
            get
            {
                return this._agingFilterPage;
            }
        }

        private CustomerLedgerCardFilterPage _ledgerCardFilterPage;
        public CustomerLedgerCardFilterPage LedgerCardFilterPage
        {
            set
            {
                SetProperty(ref this._ledgerCardFilterPage, value);
            }
            get
            {
                return this._ledgerCardFilterPage;
            }
        }

        #endregion

        private CustomerDetailsTabs _menuTabs;
        public CustomerDetailsTabs SelectedTab
        {
            set
            {
                SetProperty(ref this._menuTabs, value);
            }
            get
            {
                return this._menuTabs;
            }
        }

        /// <summary>
        /// Reads through Customer, so it throws until a customer is set.
        /// </summary>
        public long CustID
        {
            get { return this.Customer.intCustID; }
        }

        private CustomerListingOutputModel _customer;
        public CustomerListingOutputModel Customer
        {
            set
            {
                SetProperty(ref this._customer, value);
                this.SubTitle = value.varCustShortNm;

                InfoVM.CustID = value.intCustID;
                LedgerCardVM.CustID = value.intCustID;
                AgingVM.CustID = value.intCustID;
                AddressesVM.CustID = value.intCustID;
                BranchesVM.CustID = value.intCustID;
                ExtraVM.CustID = value.intCustID;

                // Loading happens only after every tab has received the id, so lazily loaded tabs
                // later query the right customer.
                LoadData();
            }
            get
            {
                return this._customer;
            }
        }

        /// <summary>
        /// Each assignment recomputes IsScrollIconVisible from the new opacity and isScrollable.
        /// Changing isScrollable alone does not recompute it; the next opacity write does.
        /// </summary>
        private double _scrollIconOpacity = 1;
        public double ScrollIconOpacity
        {
            set
            {
                SetProperty(ref this._scrollIconOpacity, value);
                IsScrollIconVisible = (ScrollIconOpacity != 0 && isScrollable) ? true : false;
            }
            get
            {
                return this._scrollIconOpacity;
            }
        }

        /// <summary>
        /// Starts false. Until it is set true, the scroll icon is hidden after the first opacity
        /// update.
        /// </summary>
        private bool _isScrollable = false;
        public bool isScrollable
        {
            set
            {
                SetProperty(ref this._isScrollable, value);
            }
            get
            {
                return this._isScrollable;
            }
        }

        /// <summary>
        /// Starts true, so the icon shows before any scroll event arrives.
        /// </summary>
        private bool _isScrollIconVisible = true;
        public bool IsScrollIconVisible
        {
            set
            {
                SetProperty(ref this._isScrollIconVisible, value);
            }
            get
            {
                return this._isScrollIconVisible;
            }
        }

        #endregion

        /// <summary>
        /// The preset runs before InitCommands, so cart visibility is set before the commands
        /// exist.
        /// </summary>
        public CustomerDetailsPageViewModel()
        {
            InitPreset();
            InitCommands();
        }

        /// <summary>
        /// IsProMode is read once here. A later change in pro status does not update the cart
        /// button.
        /// </summary>
        private void InitPreset()
        {
            //Common Functions' Page Filter - Cart Comman Only On PRO Mode
            this.IsCartVisible = IsProMode;
        }

        protected virtual void InitCommands()
        {
            this.SwitchTabCommand = new Command<CustomerDetailsTabs>(OnSwitchTabCommand);
        }

        #region METHODS

        /// <summary>
        /// Uses the null check so a missing InfoVM does not stop the page from loading.
        /// </summary>
        public virtual void LoadData()
        {
            //Load ONLY Info Tab First - Other Tabs Will Be Loaded On Tab Select
            if (InfoVM != null)
                InfoVM.LoadData();
        }

        public override async void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);

                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open cart.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        /// <summary>
        /// In offline mode this does nothing. Tabs other than ledger and aging also do nothing.
        /// </summary>
        public async override void OnFilterCommand()
        {
            try
            {
                #region OFFLINE MODE
                if (!IsOfflineMode)
                {
                    #region LEDGER FILTER PAGE
                    if (this.SelectedTab == CustomerDetailsTabs.Ledger)
                    {
                        // Primes the ledger popup with its committed filters when its
                        // BindingContext has the expected type, then pushes it.
                        var filters = this.LedgerCardFilterPage.BindingContext as CustomerLedgerCardFilterPageViewModel;
                        if (filters != null)
                            filters.LoadFilters();

                        await PopupNavigation.Instance.PushAsync(LedgerCardFilterPage);
                    }
                    #endregion
                    #region AGING FILTER PAGE
                    else if (this.SelectedTab == CustomerDetailsTabs.Aging)
                    {
                        var filters = this.AgingFilterPage.BindingContext as CustomerAgingFilterPageViewModel;
                        if (filters != null)
                            filters.LoadFilters();

                        await PopupNavigation.Instance.PushAsync(AgingFilterPage);
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to launch filter page.", ex);
            }
        }

        #region CONTENT SWITCHING

        /// <summary>
        /// Records the tab first, because both the filter visibility and the switch below read
        /// SelectedTab.
        /// </summary>
        private void OnSwitchTabCommand(CustomerDetailsTabs selectedTab)
        {
            this.SelectedTab = selectedTab;

            if (IsOfflineMode)
            {
                this.IsFilterVisible = false;
            }
            else
            {
                // Online, the filter button appears only on the ledger tab.
                this.IsFilterVisible = (this.SelectedTab == CustomerDetailsTabs.Ledger);
            }

            try
            {
                switch (this.SelectedTab)
                {
                    case CustomerDetailsTabs.Ledger:
                        if (!LedgerCardVM.IsLoaded)
                        {
                            // IsLoaded is set before LoadData, so a later visit does not reload
                            // even if this load failed.
                            LedgerCardVM.IsLoaded = true;
                            LedgerCardVM.LoadData();
                        }
                        // Copies the tab's own filter flag so the page indicator matches the tab
                        // now showing.
                        this.IsFilterApplied = LedgerCardVM.IsFilterApplied;
                        break;
                    case CustomerDetailsTabs.Aging:
                        if (!AgingVM.IsLoaded)
                        {
                            AgingVM.IsLoaded = true;
                            AgingVM.LoadData();
                        }
                        this.IsFilterApplied = AgingVM.IsFilterApplied;
                        break;
                    case CustomerDetailsTabs.Addresses:
                        if (!AddressesVM.IsLoaded)
                        {
                            AddressesVM.IsLoaded = true;

                            // The addresses tab has InitCommands run on its first visit, before
                            // its data loads.
                            AddressesVM.InitCommands();
                            AddressesVM.LoadData();
                        }
                        break;
                    case CustomerDetailsTabs.Branches:
                        if (!BranchesVM.IsLoaded)
                        {
                            BranchesVM.IsLoaded = true;
                            BranchesVM.LoadData();
                        }
                        break;
                    case CustomerDetailsTabs.Extra:
                        if (!ExtraVM.IsLoaded)
                        {
                            ExtraVM.IsLoaded = true;
                            ExtraVM.LoadData();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from a tab load is logged and alerted, and the tab stays selected.
                ErrorHelper.LogAndAlert(ex);
            }
        }

        #endregion

        #region EVENT

        /// <summary>
        /// Fades the icon linearly with horizontal scroll: ScrollX 0 gives 1, 50 gives 0.5 and 89
        /// gives 0.11. From 90 on it gives 0, which also hides the icon through the
        /// ScrollIconOpacity setter.
        /// </summary>
        public void OnMenuScrolled(object sender, ScrolledEventArgs e)
        {
            try
            {
                if (e.ScrollX < 90)
                {
                    ScrollIconOpacity = (100 - e.ScrollX) / 100;
                }
                else
                {
                    ScrollIconOpacity = 0;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to scroll menu", ex);
            }
        }

        #endregion

        #endregion
    }
}
