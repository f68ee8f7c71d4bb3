/*
 * Drives a supplier details screen made of tabbed sub-views: info, ledger card, aging, addresses,
 * branches and extra, each backed by its own content view model that the page holds but does not
 * create. Assigning Supplier pushes the supplier id into every sub-view model and loads only the
 * info tab. The other tabs load lazily the first time SwitchTabCommand selects them. The page also
 * decides filter visibility per tab and opens the ledger or aging filter popup with its last
 * applied values. It opens the cart as well, and fades a menu scroll hint as the tab strip scrolls
 * horizontally.
 */
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierDetailsPageViewModel : PageViewModelBase
    {
        #region ICommand
        public ICommand SwitchTabCommand { get; private set; }
        public new ICommand MenuScrollTapCommand { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// Offline servers always return false here. Otherwise the demo app is allowed outright,
        /// and a real server needs the ledger-card access right.
        /// </summary>
        public bool IsAllowedToViewLedger
        {
            get
            {
                return !IsOfflineMode && (MCore.Helpers.AppHelper.IsDemoApp || MCore.Helpers.AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSuppLedgerCard"));
            }
        }

        /// <summary>
        /// Unlike the ledger check this ignores offline mode, so aging access depends only on demo
        /// mode or the server access right.
        /// </summary>
        public bool IsAllowedToViewAging
        {
            get
            {
                return MCore.Helpers.AppHelper.IsDemoApp || MCore.Helpers.AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSuppAging");
            }
        }

        /// <summary>
        /// Read from CartHelper on every get, so it reflects whichever cart is current rather than
        /// one captured at construction.
        /// </summary>
        public Daltelor.APSMobile.Models.CartModel Cart
        {
            get { return CartHelper.CurrentCart; }
        }

        public bool IsOfflineMode
        {
            get { return MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }
        }

        public bool IsProMode
        {
            get { return MCore.Helpers.AppHelper.CurrentApp.bitIsPro; }
        }

        /// <summary>
        /// The six tab view models are not created here. Whoever builds the page must assign them
        /// before Supplier is set, because the Supplier setter writes to every one of them.
        /// </summary>
        public SupplierDetailsInfoContentViewModel InfoVM { get; set; }

        public SupplierLedgerCardContentViewModel LedgerCardVM { get; set; }

        public SupplierAgingContentViewModel AgingVM { get; set; }

        public SupplierDetailsAddressesContentViewModel AddressesVM { get; set; }

        public SupplierDetailsBranchesContentViewModel BranchesVM { get; set; }

        public SupplierDetailsExtraContentViewModel ExtraVM { get; set; }

        private SupplierAgingFilterPage _agingFilterPage;
        public SupplierAgingFilterPage AgingFilterPage
        {
            get { return _agingFilterPage; }
            set { SetProperty(ref _agingFilterPage, value); }
        }

        private SupplierLedgerCardFilterPage _ledgerCardFilterPage;
        public SupplierLedgerCardFilterPage LedgerCardFilterPage
        {
            get { return _ledgerCardFilterPage; }
            set { SetProperty(ref _ledgerCardFilterPage, value); }
        }

        /// <summary>
        /// Current tab, written by OnSwitchTabCommand and read by OnFilterCommand to pick which
        /// filter popup to open.
        /// </summary>
        private SupplierDetailsTabs _menuTabs;
        public SupplierDetailsTabs SelectedTab
        {
            get { return _menuTabs; }
            set { SetProperty(ref _menuTabs, value); }
        }

        /// <summary>
        /// Throws NullReferenceException if read before Supplier is assigned.
        /// </summary>
        public long SuppID
        {
            get { return Supplier.intSuppID; }
        }

        private SupplierListingOutputModel _Supplier;
        public SupplierListingOutputModel Supplier
        {
            get { return _Supplier; }
            // Setting a supplier updates the subtitle, hands the id to every tab view model and
            // reloads the info tab. A null value throws at the subtitle step, and a null tab view
            // model throws before LoadData runs.
            set
            {
                SetProperty(ref _Supplier, value);
                SubTitle = value.varSuppShortNm;

                InfoVM.SuppID = value.intSuppID;
                LedgerCardVM.SuppID = value.intSuppID;
                AgingVM.SuppID = value.intSuppID;
                AddressesVM.SuppID = value.intSuppID;
                BranchesVM.SuppID = value.intSuppID;
                ExtraVM.SuppID = value.intSuppID;

                LoadData();
            }
        }

        private double _scrollIconOpacity = 1;
        /// <summary>
        /// Hides the base property. Setting it also recomputes IsScrollIconVisible, so the icon
        /// shows only while it is not fully faded and the menu is scrollable. Changing isScrollable
        /// alone does not update visibility until the next opacity change.
        /// </summary>
        public new double ScrollIconOpacity
        {
            get
            {
                return _scrollIconOpacity;
            }
            set
            {
                SetProperty(ref _scrollIconOpacity, value);
                IsScrollIconVisible = ScrollIconOpacity != 0 && isScrollable;
            }
        }

        private bool _isScrollable = false;
        public bool isScrollable
        {
            get
            {
                return _isScrollable;
            }
            set
            {
                SetProperty(ref _isScrollable, value);
            }
        }

        private bool _isScrollIconVisible = true;
        public bool IsScrollIconVisible
        {
            get
            {
                return _isScrollIconVisible;
            }
            set
            {
                SetProperty(ref _isScrollIconVisible, value);
            }
        }
        #endregion

        /// <summary>
        /// Sets cart visibility and then creates commands; no data loads until Supplier is
        /// assigned.
        /// </summary>
        public SupplierDetailsPageViewModel()
        {
            InitPreset();
            InitCommands();
        }

        private void InitPreset()
        {
            // The cart button is shown only in the pro edition.
            IsCartVisible = IsProMode;
        }

        protected virtual void InitCommands()
        {
            SwitchTabCommand = new Command<SupplierDetailsTabs>(OnSwitchTabCommand);
        }

        public virtual void LoadData()
        {
            if (InfoVM != null)
            {
                InfoVM.LoadData();
            }
        }

        /// <summary>
        /// IsPageBusy is set and the cart command's can-execute state refreshed before the await
        /// and again in finally. Both changes are therefore reported whether the cart page opens or
        /// fails.
        /// </summary>
        public async override void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to open cart.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        /// <summary>
        /// Offline mode opens no filter popup, and tabs other than Ledger and Aging do nothing.
        /// Before a popup is pushed, LoadFilters copies the last applied values back into the
        /// editable ones, so edits that were never applied are discarded. If the binding context is
        /// not the expected type, the load is skipped but the popup still opens.
        /// </summary>
        public async override void OnFilterCommand()
        {
            try
            {
                if (!IsOfflineMode)
                {
                    if (SelectedTab == SupplierDetailsTabs.Ledger)
                    {
                        (LedgerCardFilterPage.BindingContext as SupplierLedgerCardFilterPageViewModel)?.LoadFilters();
                        await PopupNavigation.Instance.PushAsync(LedgerCardFilterPage);
                    }
                    else if (SelectedTab == SupplierDetailsTabs.Aging)
                    {
                        (AgingFilterPage.BindingContext as SupplierAgingFilterPageViewModel)?.LoadFilters();
                        await PopupNavigation.Instance.PushAsync(AgingFilterPage);
                    }
                }
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to launch filter page.", ex);
            }
        }

        /// <summary>
        /// The filter button shows only for the Ledger tab and never in offline mode.
        /// </summary>
        void OnSwitchTabCommand(SupplierDetailsTabs selectedTab)
        {
            SelectedTab = selectedTab;
            if (IsOfflineMode)
            {
                IsFilterVisible = false;
            }
            else
            {
                IsFilterVisible = SelectedTab == SupplierDetailsTabs.Ledger;
            }
            try
            {
                // Each tab loads once: IsLoaded is set before LoadData, so switching back to a tab
                // later reuses its data instead of reloading.
                switch (SelectedTab)
                {
                    case SupplierDetailsTabs.Ledger:
                        if (!LedgerCardVM.IsLoaded)
                        {
                            LedgerCardVM.IsLoaded = true;
                            LedgerCardVM.LoadData();
                        }
                        // Mirrors the tab's own filter state onto the page so the filter indicator
                        // matches the tab being shown.
                        IsFilterApplied = LedgerCardVM.IsFilterApplied;
                        break;
                    case SupplierDetailsTabs.Aging:
                        if (!AgingVM.IsLoaded)
                        {
                            AgingVM.IsLoaded = true;
                            AgingVM.LoadData();
                        }
                        IsFilterApplied = AgingVM.IsFilterApplied;
                        break;
                    case SupplierDetailsTabs.Addresses:
                        if (!AddressesVM.IsLoaded)
                        {
                            AddressesVM.IsLoaded = true;
                            // The addresses view model also needs its commands created before its
                            // first load.
                            AddressesVM.InitCommands();
                            AddressesVM.LoadData();
                        }
                        break;
                    case SupplierDetailsTabs.Branches:
                        if (!BranchesVM.IsLoaded)
                        {
                            BranchesVM.IsLoaded = true;
                            BranchesVM.LoadData();
                        }
                        break;
                    case SupplierDetailsTabs.Extra:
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
                MCore.Helpers.ErrorHelper.LogAndAlert(ex:ex);
            }
        }

        /// <summary>
        /// ScrollX 40 gives opacity (100 - 40) / 100 = 0.6, and ScrollX 89 gives 0.11. From 90
        /// onward the icon is fully transparent and, through the setter, hidden.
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
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to scroll menu", ex);
            }
        }
    }
}
