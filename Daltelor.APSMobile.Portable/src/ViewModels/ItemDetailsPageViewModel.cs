/*
 * Backs an item details screen whose content is split into tabs, each with its own sub view model.
 * Assigning Item passes the item's ID to every tab view model and loads the Info tab. Switching
 * tabs loads each other tab the first time it is shown and decides whether the filter button
 * appears. The filter command opens the popup filter page that matches the selected tab. The
 * add-to-POB and add-to-cart commands open popup pages that are gated by pro and offline mode.
 * Scroll, FAB and popup animation values are turned into visibility flags for the view.
 */
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.MCore.Interfaces;
using Daltelor.APSMobile.Portable.Helper;
using Rg.Plugins.Popup.Pages;
using Daltelor.APSMobile.Models;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemDetailsPageViewModel : PageViewModelBase
    {
        public ICommand SwitchTabCommand { get; private set; }
        public ICommand MenuScrollTapCommand { get; private set; }

        // For Menu Tab -- Filter Tab
        ItemSalesHistoryFilterPage _salesHistoryFilterPage;
        ItemSalesBackOrderFilterPage _salesBackOrderFilterPage;
        ItemPurchaseHistoryFilterPage _purchaseHistoryFilterPage;
        ItemPurchaseBackOrderFilterPage _purchaseBackOrderFilterPage;
        ItemLedgerCardFilterPage _ledgerCardFilterPage;
        ItemDetailsTabs _menuTabs;

        InventoryListingOutputModel _item;

        // Add to POB FAB
        public ICommand AddToPOBCommand { get; private set; }
        public ICommand AddToCartCommand { get; private set; }
        public CartModel Cart { get { return CartHelper.CurrentCart; } }
        /// <summary>
        /// The mode and permission properties below store nothing and are worked out again from the
        /// current app and server on every read.
        /// </summary>
        public bool IsOfflineMode { get { return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; } }
        public bool IsProMode { get { return AppHelper.CurrentApp.bitIsPro; } }
        public bool IsPOBEnabled { get { return !IsOfflineMode && IsProMode; } }
        /// <summary>
        /// Outside the demo app, viewing sales needs both the sales history right and the sales
        /// order history right; either one alone gives false.
        /// </summary>
        public bool IsAllowedViewSales { get { return AppHelper.IsDemoApp || (AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSalesHistory") && AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSalesOrderHistory")); } }
        public bool IsAllowedViewPurchase { get { return AppHelper.IsDemoApp || (AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewStockInHistory") && AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewPOHistory")); } }
        /// <summary>
        /// The ledger is hidden in offline mode even in the demo app, because the offline check is
        /// applied before the demo-app check.
        /// </summary>
        public bool IsAllowedViewLedger { get { return !IsOfflineMode && (AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewLedgerCard")); } }
        public bool IsAllowedViewExtra { get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSTKAllowToViewExtraField"); } }

        // Tab Contents View Models
        public ItemDetailsInfoContentViewModel InfoVM { get; set; }
        public ItemDetailsPriceQtyContentViewModel PriceQtyVM { get; set; }
        public ItemDetailsExtraContentViewModel ExtraVM { get; set; }
        public ItemDetailsBOMContentViewModel BomVM { get; set; }
        public ItemDetailsRelatedContentViewModel RelatedVM { get; set; }
        public ItemLedgerCardContentViewModel LedgerCardVM { get; set; }
        public ItemSalesContentViewModel ItemSalesVM { get; set; }
        public ItemPurchaseContentViewModel ItemPurchaseVM { get; set; }

        /// <summary>
        /// The filter pages are assigned from outside and reused. OnFilterCommand reads their
        /// BindingContext without a null check, so the page for the active tab must be set before
        /// the filter button is used.
        /// </summary>
        public ItemSalesHistoryFilterPage SalesHistoryFilterPage
        {
            get { return _salesHistoryFilterPage; }
            set { SetProperty(ref _salesHistoryFilterPage, value); }
        }

        public ItemSalesBackOrderFilterPage SalesBackOrderFilterPage
        {
            get { return _salesBackOrderFilterPage; }
            set { SetProperty(ref _salesBackOrderFilterPage, value); }
        }

        public ItemPurchaseHistoryFilterPage PurchaseHistoryFilterPage
        {
            get { return _purchaseHistoryFilterPage; }
            set { SetProperty(ref _purchaseHistoryFilterPage, value); }
        }

        public ItemPurchaseBackOrderFilterPage PurchaseBackOrderFilterPage
        {
            get { return _purchaseBackOrderFilterPage; }
            set { SetProperty(ref _purchaseBackOrderFilterPage, value); }
        }

        public ItemLedgerCardFilterPage LedgerCardFilterPage
        {
            get { return _ledgerCardFilterPage; }
            set { SetProperty(ref _ledgerCardFilterPage, value); }
        }

        public ItemDetailsTabs SelectedTab
        {
            get { return _menuTabs; }
            set { SetProperty(ref _menuTabs, value); }
        }

        /// <summary>
        /// Reads through Item, so it throws until Item has been assigned.
        /// </summary>
        public long InvID { get { return Item.intInvID; } }

        public InventoryListingOutputModel Item
        {
            get { return _item; }
            set
            {
                SetProperty(ref _item, value);
                // The item code is shown as the page subtitle.
                SubTitle = value.charItemCode;

                InfoVM.InvID = value.intInvID;
                PriceQtyVM.InvID = value.intInvID;
                ExtraVM.InvID = value.intInvID;
                BomVM.InvID = value.intInvID;
                // The Related tab receives the whole model, while every other tab receives only
                // the ID.
                RelatedVM.Item = value;
                LedgerCardVM.InvID = value.intInvID;
                ItemSalesVM.InvID = value.intInvID;
                ItemPurchaseVM.InvID = value.intInvID;

                // Only the Info tab is loaded here; the other tabs wait for OnSwitchTabCommand.
                LoadData(); // Load active tab by default
            }
        }

        /// <summary>
        /// Starts at 1 so the scroll hint icon is fully visible before any scroll happens.
        /// </summary>
        double _scrollIconOpacity = 1;
        public double ScrollIconOpacity
        {
            get { return _scrollIconOpacity; }
            set
            {
                SetProperty(ref _scrollIconOpacity, value);
                // The icon is hidden only at exactly 0. Any faded value, such as 0.05, still
                // counts as visible.
                IsScrollIconVisible = (ScrollIconOpacity == 0) ? false : true;
            }
        }

        bool _isScrollIconVisible = true;
        public bool IsScrollIconVisible
        {
            get { return _isScrollIconVisible; }
            set { SetProperty(ref _isScrollIconVisible, value); }
        }

        bool _isPopupButtonsVisible;
        public bool isPopupButtonsVisible
        {
            get { return _isPopupButtonsVisible; }
            set { SetProperty(ref _isPopupButtonsVisible, value); }
        }

        double _FABRotation;
        public double FABRotation
        {
            set
            {
                SetProperty(ref _FABRotation, value);
                // True only at exactly 180. An in-between animation value such as 90 leaves
                // IsFABRotated false.
                IsFABRotated = (FABRotation == 180) ? true : false;
            }

            get { return _FABRotation; }
        }

        bool _isFABRotated;
        public bool IsFABRotated
        {
            set { SetProperty(ref _isFABRotated, value); }
            get { return _isFABRotated; }
        }

        double _popupOpacity;
        public double PopupOpacity
        {
            set
            {
                SetProperty(ref _popupOpacity, value);
                // The popup buttons stay visible for any non-zero opacity and are hidden only once
                // the fade reaches 0.
                isPopupButtonsVisible = (PopupOpacity == 0) ? false : true;
            }
            get { return _popupOpacity; }
        }

        public ItemDetailsPageViewModel()
        {
            InitPreset();
            InitCommands();
        }

        void InitPreset()
        {
            // Cart visibility is decided once, at construction, from pro mode.
            IsCartVisible = IsProMode;
        }

        protected virtual void InitCommands()
        {
            SwitchTabCommand = new Command<ItemDetailsTabs>(OnSwitchTabCommand);
            // Both commands get a CanExecute check so that bound buttons are disabled outside pro
            // mode, and for POB also while offline.
            AddToPOBCommand = new Command<InventoryListingOutputModel>(OnAddToPOBCommand, AddToPOBCommandCanExecute);
            AddToCartCommand = new Command<InventoryListingOutputModel>(OnAddToCartCommand, AddToCartCommandCanExecute);
        }

        public virtual void LoadData()
        {
            if (InfoVM != null) { InfoVM.LoadData(); } // Initial
        }

        bool AddToPOBCommandCanExecute(InventoryListingOutputModel mdl)
        {
            // The model argument is ignored. The answer depends only on app mode.
            return !IsOfflineMode && IsProMode;
        }

        bool AddToCartCommandCanExecute(InventoryListingOutputModel mdl)
        {
            return IsProMode;
        }

        protected async void OnAddToPOBCommand(InventoryListingOutputModel mdlSelected)
        {
            try
            {
                // The busy flag is set before the popup is built, and both commands are refreshed
                // so bound controls query CanExecute again. The same refresh runs in finally after
                // the flag clears.
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
                // The page is built from the view-model type by the navigation service. If the
                // result is not a PopupPage, page is null and reading BindingContext throws, which
                // the catch below reports.
                PopupPage page = DependencyService.Get<INavigationService>().CreatePage(typeof(InventoryAddToPOBPageViewModel)) as PopupPage;
                InventoryAddToPOBPageViewModel vm = page.BindingContext as InventoryAddToPOBPageViewModel;
                // The selected item is handed over only when the page's BindingContext really is
                // the POB view model. Otherwise the popup opens without it.
                if (vm != null)
                    vm.Item = mdlSelected;
                await PopupNavigation.Instance.PushAsync(page, true);
                // The detail view is reset only when the hosting page is an ItemDetailsPage. Any
                // other host skips these calls.
                ItemDetailsPage view = ThisPage as ItemDetailsPage;
                if (view != null)
                {
                    view.SetInitialPosition(false);
                    view.Translation(false);
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open Add to POB Page", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
            }
        }

        /// <summary>
        /// Follows the same steps as OnAddToPOBCommand but opens the cart page. Its CanExecute
        /// checks only pro mode, so it also works offline.
        /// </summary>
        protected async void OnAddToCartCommand(InventoryListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
                PopupPage page = DependencyService.Get<INavigationService>().CreatePage(typeof(InventoryAddToCartPageViewModel)) as PopupPage;
                InventoryAddToCartPageViewModel vm = page.BindingContext as InventoryAddToCartPageViewModel;
                if (vm != null)
                    vm.Item = mdlSelected;
                await PopupNavigation.Instance.PushAsync(page, true);
                ItemDetailsPage view = ThisPage as ItemDetailsPage;
                if (view != null)
                {
                    view.SetInitialPosition(false);
                    view.Translation(false);
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open Add to Cart page.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
            }
        }

        public override async void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
                // The busy flag and the refreshed CartCommand state last until the cart page has
                // been opened.
                await CartHelper.OpenCartPage();
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert(ex); }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        public async override void OnFilterCommand()
        {
            try
            {
                // Runs the base filter handling first, then clears any popups that are still open
                // so the filter page is pushed onto an empty popup stack.
                base.OnFilterCommand();

                if (PopupNavigation.Instance.PopupStack.Count > 0) await PopupNavigation.Instance.PopAllAsync();

                // Tabs that are not listed here fall through without opening anything. The Ledger
                // filter opens only online, which matches the visibility rule in
                // OnSwitchTabCommand.
                switch (SelectedTab)
                {
                    case ItemDetailsTabs.Sales:
                        // Sales and Purchase each have two filter pages. The tab view model's
                        // IsHistoryTab picks the history filter over the back-order filter.
                        if (ItemSalesVM.IsHistoryTab)
                        {
                            // History Filter
                            ItemSalesHistoryFilterPageViewModel vm = SalesHistoryFilterPage.BindingContext as ItemSalesHistoryFilterPageViewModel;
                            // Filters are reloaded just before each push so the page shows the
                            // tab's current parameters rather than those from the previous time it
                            // was opened.
                            if (vm != null) vm.LoadFilters(); // Refresh filters based on current parameter
                            await PopupNavigation.Instance.PushAsync(SalesHistoryFilterPage);
                        }
                        else
                        {
                            // Back Order Filter
                            ItemSalesBackOrderFilterPageViewModel vm = SalesBackOrderFilterPage.BindingContext as ItemSalesBackOrderFilterPageViewModel;
                            if (vm != null) vm.LoadFilters(); // Refresh filters based on current parameter
                            await PopupNavigation.Instance.PushAsync(SalesBackOrderFilterPage);
                        }

                        break;
                    case ItemDetailsTabs.Purchase:
                        if (ItemPurchaseVM.IsHistoryTab)
                        {
                            // History Filter
                            ItemPurchaseHistoryFilterPageViewModel vm = PurchaseHistoryFilterPage.BindingContext as ItemPurchaseHistoryFilterPageViewModel;
                            if (vm != null) vm.LoadFilters(); // Refresh filters based on current parameter
                            await PopupNavigation.Instance.PushAsync(PurchaseHistoryFilterPage);
                        }
                        else
                        {
                            // Back Order Filter
                            ItemPurchaseBackOrderFilterPageViewModel vm = PurchaseBackOrderFilterPage.BindingContext as ItemPurchaseBackOrderFilterPageViewModel;
                            if (vm != null) vm.LoadFilters(); // Refresh filters based on current parameter
                            await PopupNavigation.Instance.PushAsync(PurchaseBackOrderFilterPage);
                        }

                        break;
                    case ItemDetailsTabs.Ledger:
                        if (!IsOfflineMode)
                        {
                            // History Filter
                            ItemLedgerCardFilterPageViewModel vm = LedgerCardFilterPage.BindingContext as ItemLedgerCardFilterPageViewModel;
                            if (vm != null) vm.LoadFilters(); // Refresh filters based on current parameter
                            await PopupNavigation.Instance.PushAsync(LedgerCardFilterPage);
                        }
                        break;
                }
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert("Failed to open filter page.", ex); }
        }

        /// <summary>
        /// Fades the scroll hint as the tab menu scrolls. For example, ScrollX 40 gives (100 - 40)
        /// / 100 = 0.6 and ScrollX 89 gives 0.11. From 90 onward the opacity is 0, which hides the
        /// icon. A negative offset such as -10 gives 1.1.
        /// </summary>
        public void OnMenuScrolled(object sender, ScrolledEventArgs e)
        {
            if (e.ScrollX < 90)
                ScrollIconOpacity = (100D - e.ScrollX) / 100;
            else
                ScrollIconOpacity = 0;
        }

        protected void OnSwitchTabCommand(ItemDetailsTabs selectedTab)
        {
            try
            {
                // The tab is stored before loading so that SelectedTab already names the new tab
                // when LoadOnDemand and the filter rules run.
                SelectedTab = selectedTab;
                LoadOnDemand(selectedTab);

                // Offline, the filter button shows only on Sales and Purchase. Online, Ledger is
                // added.
                if (IsOfflineMode)
                {
                    IsFilterVisible = SelectedTab == ItemDetailsTabs.Sales || SelectedTab == ItemDetailsTabs.Purchase;
                }
                else
                {
                    IsFilterVisible = SelectedTab == ItemDetailsTabs.Ledger || SelectedTab == ItemDetailsTabs.Sales || SelectedTab == ItemDetailsTabs.Purchase;
                }

                // set filter applied icon visibility
                if (selectedTab == ItemDetailsTabs.Ledger)
                    IsFilterApplied = LedgerCardVM.IsFilterApplied;
            }
            catch (Exception ex) { ErrorHelper.LogAndAlert("Failed to switch tab.", ex); }
        }

        /// <summary>
        /// Calls each tab's LoadData only while that tab's IsLoaded flag is false, so switching
        /// back to a tab does not load it again. The flag is set only after LoadData returns. If
        /// that call throws, the flag stays false, OnSwitchTabCommand reports the error, and the
        /// next switch to that tab tries again.
        /// </summary>
        void LoadOnDemand(ItemDetailsTabs selectedTab)
        {
            switch (selectedTab)
            {
                case ItemDetailsTabs.Info:
                    if (!InfoVM.IsLoaded)
                    {
                        InfoVM.LoadData();
                        InfoVM.IsLoaded = true;
                    }
                    break;
                case ItemDetailsTabs.PriceQty:
                    if (!PriceQtyVM.IsLoaded)
                    {
                        PriceQtyVM.LoadData();
                        PriceQtyVM.IsLoaded = true;
                    }
                    break;
                case ItemDetailsTabs.Extra:
                    if (!ExtraVM.IsLoaded)
                    {
                        ExtraVM.LoadData();
                        ExtraVM.IsLoaded = true;
                    }
                    break;
                case ItemDetailsTabs.BOM:
                    if (!BomVM.IsLoaded)
                    {
                        BomVM.LoadData();
                        BomVM.IsLoaded = true;
                    }
                    break;
                case ItemDetailsTabs.Related:
                    if (!RelatedVM.IsLoaded)
                    {
                        RelatedVM.LoadData();
                        RelatedVM.IsLoaded = true;
                    }
                    break;
                case ItemDetailsTabs.Sales:
                    if (!ItemSalesVM.IsLoaded)
                    {
                        ItemSalesVM.LoadData();
                        ItemSalesVM.IsLoaded = true;
                    }
                    break;
                case ItemDetailsTabs.Purchase:
                    if (!ItemPurchaseVM.IsLoaded)
                    {
                        ItemPurchaseVM.LoadData();
                        ItemPurchaseVM.IsLoaded = true;
                    }
                    break;
                case ItemDetailsTabs.Ledger:
                    if (!LedgerCardVM.IsLoaded)
                    {
                        LedgerCardVM.LoadData();
                        LedgerCardVM.IsLoaded = true;
                    }
                    break;
            }
        }
    }
}
