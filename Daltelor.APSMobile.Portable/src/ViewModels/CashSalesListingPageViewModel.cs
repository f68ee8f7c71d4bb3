/*
 * Backs a paged listing of cash sales that fills Items from one of three sources: a fixed sample
 * list in demo mode, the shared offline query helper when the current server is offline, or the
 * CashSales listing API otherwise. Search resets paging and the result flags, and LoadMoreData
 * then advances the page number on the shared SearchFilters object, appending rows while the
 * reported total in ItemCount exceeds the rows held. Selecting a row and the New, Edit and Delete
 * commands each set IsPageBusy and refresh the page's commands, then open the details view model
 * in the matching mode or call the delete API. Upload reads cash sales saved in the local SQLite
 * database for the current user, posts them with their numbers zeroed, and then deletes those rows
 * locally. IsPageSearching and IsPageBusy are the guards shared by these async paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SQLite;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;
using Enumerations = Daltelor.MCore.Helpers.Enumerations;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CashSalesListingPageViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// Set at the end of Search when the reported total is zero or less, so the view can show
        /// an empty state. Search clears it first so an old empty state does not linger while a new
        /// query runs.
        /// </summary>
        private bool _isItemsEmpty;
        /// <summary>
        /// True only while ItemCount, the reported total, exceeds the rows in Items. LoadMoreData
        /// does nothing while this is false. For example, a total of 45 with 20 rows loaded gives
        /// true, and it turns false once all 45 are loaded.
        /// </summary>
        private bool _isLoadOnDemandEnabled;
        /// <summary>
        /// Total matching records as reported by the source, not the number of rows loaded so far.
        /// It comes from intRecordCount on the first API row, from the separate count query when
        /// offline, or from the sample list size in demo mode.
        /// </summary>
        private long _itemCount;
        /// <summary>
        /// Popup shown by OnFilterCommand. When its BindingContext is a
        /// CashSalesListingFilterPageViewModel, its filters are reloaded before each push.
        /// </summary>
        private PopupPage _filterPage;
        /// <summary>
        /// Backing field for the list's selected row. It is set back to null after each view
        /// navigation, so tapping the same row again raises a fresh change.
        /// </summary>
        private CashSalesListingOutputModel _SelectedItem;

        public bool IsItemsEmpty
        {
            get => this._isItemsEmpty;
            set => SetProperty(ref this._isItemsEmpty, value);
        }

        public bool IsLoadOnDemandEnabled
        {
            get => this._isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public long ItemCount
        {
            get => this._itemCount;
            set => SetProperty(ref _itemCount, value);
        }

        public PopupPage FilterPage
        {
            get => this._filterPage;
            set => SetProperty(ref _filterPage, value);
        }

        /// <summary>
        /// The same instance is sent with every page request. Search and LoadMoreData change its
        /// page number and keywords in place instead of building a new request.
        /// </summary>
        public CashSalesListingInputModel SearchFilters
        {
            set => SetProperty(ref _searchFilters, value);
            get => this._searchFilters;
        }
        public ObservableItemCollection<CashSalesListingOutputModel> Items
        {
            get => this._items;
            set => SetProperty(ref _items, value);
        }
        public CashSalesListingOutputModel SelectedItem
        {
            get => this._SelectedItem;
            set
            {
                // A non-null selection immediately opens that row in view mode.
                // OnViewCashSalesCommand later sets SelectedItem back to null, which re-enters
                // this setter with null and so does not navigate a second time.
                SetProperty(ref _SelectedItem, value);
                if (SelectedItem != null)
                {
                    OnViewCashSalesCommand(SelectedItem);
                }
            }
        }

        public ICommand DeleteCashSalesCommand { get; private set; }
        public ICommand EditCashSalesCommand { get; private set; }
        public ICommand UploadCommand { get; private set; }
        /// <summary>
        /// Read from CartHelper.CurrentCart on every access, so it reflects the helper's current
        /// cart rather than a snapshot taken at construction.
        /// </summary>
        public CartModel Cart => CartHelper.CurrentCart;

        /// <summary>
        /// Created here so Search and LoadMoreData can clear and append without a null check.
        /// </summary>
        private ObservableItemCollection<CashSalesListingOutputModel> _items = new ObservableItemCollection<CashSalesListingOutputModel>();
        private CashSalesListingInputModel _searchFilters = new CashSalesListingInputModel();


        #region Constructor

        public CashSalesListingPageViewModel()
        {
            InitCommands();
        }

        /// <summary>
        /// Delete and Edit receive the tapped row as the command parameter. All three commands
        /// share the base CanExecute predicate, and the handlers below re-query it through
        /// CommandHelper around each busy period.
        /// </summary>
        protected override void InitCommands()
        {
            DeleteCashSalesCommand = new Command<CashSalesListingOutputModel>(OnDeleteCashSalesCommand, CanExecute);
            EditCashSalesCommand = new Command<CashSalesListingOutputModel>(OnEditCashSalesCommand, CanExecute);
            UploadCommand = new Command(OnUploadCommand, CanExecute);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs a fresh query from page 1 and replaces the list contents, choosing the demo,
        /// offline or online source in that order of precedence.
        /// </summary>
        public async Task Search()
        {
            // While a search or page load is in flight, this call does nothing instead of
            // queueing, so rapid repeated submits run only one query.
            if (!IsPageSearching)
            {
                this.IsPageSearching = true;
                // All result state is reset before the first await, so the view never shows the
                // previous list, empty flag or load-more state during the new query.
                IsLoadOnDemandEnabled = false;
                IsItemsEmpty = false;
                ItemCount = 0;
                Items.Clear();
                // Paging restarts at page 1 for every new search, and LoadMoreData increments from
                // here.
                SearchFilters.intCurrentPageNo = 1;
                // The search text is trimmed before it is sent, so "  abc " is sent as "abc".
                SearchFilters.varKeywords = SearchText.Trim();

                try
                {
                    // Demo mode builds a fixed list locally and never reaches the network or the
                    // offline store.
                    if (AppHelper.IsDemoApp)
                    {
                        ObservableItemCollection<CashSalesListingOutputModel> mdlRe = new ObservableItemCollection<CashSalesListingOutputModel>()
                        {
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0012", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "DB", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0013", varCustShortNm = "FOOTWEAR NORTHWIND", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0014", varCustShortNm = "APS", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0015", varCustShortNm = "Sam Sample", charCustType = "CR", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0016", varCustShortNm = "Jo Doe", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0017", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                                                        new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0012", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "DB", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0013", varCustShortNm = "FOOTWEAR NORTHWIND", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0014", varCustShortNm = "APS", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0015", varCustShortNm = "Sam Sample", charCustType = "CR", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0016", varCustShortNm = "Jo Doe", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0017", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                            new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0012", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "DB", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0013", varCustShortNm = "FOOTWEAR NORTHWIND", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0014", varCustShortNm = "APS", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0015", varCustShortNm = "Sam Sample", charCustType = "CR", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0016", varCustShortNm = "Jo Doe", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0017", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                            new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0012", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "DB", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0013", varCustShortNm = "FOOTWEAR NORTHWIND", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0014", varCustShortNm = "APS", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0015", varCustShortNm = "Sam Sample", charCustType = "CR", charRef="A013", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0016", varCustShortNm = "Jo Doe", charCustType = "CR", charRef="A014", decAfterCalcAmt = 0.00M },
                             new JALDARA.APIModels.OutputModels.CashSalesListingOutputModel(){intCSNo = 1011,dtTransactionDate = new DateTime(2019,12,18), varTrxNo ="CS1912/0017", varCustShortNm = "NORTHWIND FOOTWEAR", charCustType = "CR", charRef="A015", decAfterCalcAmt = 0.00M },
                        };
                        // The first row carries the total, in the same way the API result does.
                        // Here the total equals the list size, so the finally block leaves
                        // load-on-demand off.
                        mdlRe.FirstOrDefault().intRecordCount = mdlRe.Count; ItemCount = mdlRe.Count;
                        Items.AddRange(mdlRe);
                    }
                    else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // Offline, the count query runs first, and the listing query runs only
                        // when the count reports at least one record.
                        var count = await GetOfflineCashSalesCountAsync();

                        if (count > 0)
                        {
                            var menuItems = await GetOfflineCashSalesAsync();

                            if (!menuItems.IsNullOrEmpty())
                            {
                                // The count from the separate query is stamped on the first row
                                // and becomes ItemCount, so load-on-demand compares it with the
                                // rows fetched.
                                menuItems.FirstOrDefault().intRecordCount = count; ItemCount = count;
                                Items.AddRange(menuItems);
                            }
                        }
                    }
                    else
                    {
                        // Online, the server returns one page for the current SearchFilters. The
                        // total for the whole query is read from the first row.
                        var result = await ApiHelper.PostAsync<List<CashSalesListingOutputModel>>("api/v1.0/CashSales/GetCashSalesListing", SearchFilters);

                        if (!result.IsNullOrEmpty())
                        {
                            // When the result is null or empty, ItemCount stays at the 0 set
                            // above, so the finally block sets IsItemsEmpty.
                            ItemCount = result.FirstOrDefault().intRecordCount; Items.AddRange(result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and shown. The finally block still recomputes the flags
                    // from whatever ItemCount and Items hold at that point.
                    ErrorHelper.LogAndAlert("Failed to search for sales orders.", ex);
                }
                finally
                {
                    // Computing the flags in finally keeps them right whether the query succeeded,
                    // returned nothing or threw.
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsItemsEmpty = ItemCount <= 0;
                    // Cleared last, so no new search or page load can start before the flags are
                    // settled.
                    this.IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Appends the next page. It runs only when more records remain, no search or page load is
        /// running, and the app is not in demo mode.
        /// </summary>
        public async Task LoadMoreData()
        {
            if (IsLoadOnDemandEnabled && !this.IsPageSearching && !AppHelper.IsDemoApp)
            {
                // The current page number is saved so a failed request can restore it. Without
                // this, the next attempt would skip a page.
                var lastPageNo = SearchFilters.intCurrentPageNo;

                try
                {
                    this.IsPageSearching = true;

                    // Right after a Search the number is 1, so the first call here requests page
                    // 2.
                    SearchFilters.intCurrentPageNo++;

                    IList<CashSalesListingOutputModel> list;

                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        list = await GetOfflineCashSalesAsync();
                    }
                    else
                    {
                        list = await ApiHelper.PostAsync<List<CashSalesListingOutputModel>>("api/v1.0/CashSales/GetCashSalesListing", SearchFilters);
                    }

                    // New rows go after the existing ones. ItemCount is not changed here, so the
                    // total from the first query decides when loading stops.
                    Items.AddRange(list);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more cash sales.", ex);

                    // Restoring the page number makes the next attempt request the same page
                    // again.
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // Re-evaluated after success or failure. For example, with a total of 45 and
                    // 40 rows loaded, appending 5 more gives 45 and turns load-on-demand off.
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    this.IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Returns intRecordCount from the first RecordCount row of the shared offline query, or 0
        /// when the query gives null or no rows.
        /// </summary>
        private async Task<long> GetOfflineCashSalesCountAsync()
        {
            var count = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>("");

            if (count != null && count.Count > 0)
            {
                return count.FirstOrDefault().intRecordCount;
            }

            return 0;
        }

        /// <summary>
        /// Returns the list the shared offline query helper produces for the listing model. Search
        /// checks it for null or empty before use.
        /// </summary>
        private async Task<List<CashSalesListingOutputModel>> GetOfflineCashSalesAsync()
        {
            return await OfflineDataHelper.SharedOfflineQueryAsync<CashSalesListingOutputModel>("");
        }
        #endregion

        #region Command Methods

        /// <summary>
        /// The search button and the search bar's completion run the same Search. Its own try/catch
        /// handles query failures.
        /// </summary>
        protected override async void OnSearchCommand()
        {
            await Search();
        }

        protected override async void OnSearchbarCompletedCommand()
        {
            await Search();
        }

        /// <summary>
        /// LoadFilters runs each time the popup is opened, not only the first time, before the
        /// popup is pushed onto the popup stack.
        /// </summary>
        public override async void OnFilterCommand()
        {
            if (_filterPage.BindingContext is CashSalesListingFilterPageViewModel vm)
            {
                vm.LoadFilters();
            }

            await PopupNavigation.Instance.PushAsync(_filterPage);
        }

        /// <summary>
        /// Opens the details page in view mode for the given row. It is also called from the
        /// SelectedItem setter.
        /// </summary>
        public async void OnViewCashSalesCommand(CashSalesListingOutputModel mdlSelected)
        {
            try
            {
                this.IsPageBusy = true;
                // This refresh follows the change to IsPageBusy, so every listed command
                // re-queries its CanExecute with the new busy value.
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);

                var page = await (DependencyService.Get<INavigationService>()).NavigateToAsync<CashSalesDetailsPageViewModel>(true);
                var viewModel = page.BindingContext;
                // If the page's BindingContext is not a CashSalesDetailsPageViewModel, navigation
                // still happens but nothing on it is set up.
                if (viewModel is CashSalesDetailsPageViewModel vm)
                {
                    // InitPreset is awaited before PageStatus and CurrentOrder are set, so the
                    // details model is prepared before it receives the mode and the row.
                    await vm.GeneralVM.InitPreset();
                    vm.PageStatus = TrxStatus.View;
                    vm.CurrentOrder = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Cash Sales.", ex);
            }
            finally
            {
                this.IsPageBusy = false;
                // Clearing the selection lets the same row be opened again by tapping it. The
                // setter ignores null, so this does not navigate.
                SelectedItem = null;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);
            }
        }

        /// <summary>
        /// Opens the details page in add mode. Unlike view and edit, no CurrentOrder is assigned.
        /// </summary>
        public override async void OnNewCommand()
        {
            try
            {
                this.IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);

                var page = await (DependencyService.Get<INavigationService>()).NavigateToAsync<CashSalesDetailsPageViewModel>(true);
                var viewModel = page.BindingContext;
                if (viewModel is CashSalesDetailsPageViewModel vm)
                {
                    await vm.GeneralVM.InitPreset();
                    vm.PageStatus = TrxStatus.Add;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);
            }
        }

        private async void OnEditCashSalesCommand(CashSalesListingOutputModel mdlSelected)
        {

            // Offline, only rows saved locally (IsLocalMode) may be edited. Server rows get a
            // toast and no navigation.
            if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer && !mdlSelected.IsLocalMode)
            {
                DependencyService.Get<IToastMessageService>().LongAlert("You cannot edit an order in offline mode.");
            }
            else if (mdlSelected.blnIsReadOnly)
            {
                DependencyService.Get<IToastMessageService>().LongAlert("This transaction is read only.");
            }
            else
            {

                // Same navigation pattern as viewing, but with the page put in Edit mode.
                try
                {
                    this.IsPageBusy = true;
                    CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);

                    var page = await (DependencyService.Get<INavigationService>()).NavigateToAsync<CashSalesDetailsPageViewModel>(true);
                    var viewModel = page.BindingContext;
                    if (viewModel is CashSalesDetailsPageViewModel vm)
                    {
                        await vm.GeneralVM.InitPreset();
                        vm.PageStatus = TrxStatus.Edit;
                        vm.CurrentOrder = mdlSelected;
                    }
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to edit Sales Order.", ex);
                }
                finally
                {
                    this.IsPageBusy = false;
                    CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);
                }
            }
        }

        /// <summary>
        /// Deletion is refused in demo mode. A row with IsLocalMode set reaches no branch, so the
        /// call does nothing for it. Server rows are then refused when offline or when
        /// blnIsAllowDelete is false.
        /// </summary>
        private async void OnDeleteCashSalesCommand(CashSalesListingOutputModel mdlSelected)
        {
            if (AppHelper.IsDemoApp)
            {
                DependencyService.Get<IToastMessageService>().LongAlert("You cannot delete an order in demo mode.");
            }
            else if (!mdlSelected.IsLocalMode)
            {
                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    DependencyService.Get<IToastMessageService>().LongAlert("You cannot delete an order in offline mode.");
                }
                else if (!mdlSelected.blnIsAllowDelete)
                {
                    DependencyService.Get<IToastMessageService>().LongAlert("Not allowed to delete this transaction.");
                }
                else
                {
                    try
                    {
                        this.IsPageBusy = true;
                        CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);

                        // There are two confirmations, a yes/no alert and then a reason prompt.
                        // Declining the alert, cancelling the prompt or entering only whitespace
                        // ends the call without any server request.
                        var display = await ThisPage.DisplayAlert("Delete Transaction", "Are you sure you want to delete " + mdlSelected.varTrxNo + "?", "Yes", "No");

                        if (display)
                        {
                            var reason = await ThisPage.DisplayPromptAsync("Delete Reason", "Please enter reason of deletion for " + mdlSelected.varTrxNo + ".", "Confirm", "Cancel");
                            if (!string.IsNullOrWhiteSpace(reason))
                            {
                                // The server validates the delete first. Any non-blank response
                                // body is treated as the refusal message and shown, and the early
                                // return still runs the finally block that clears the busy state.
                                var response = await ApiHelper.UniversalCallApiAsync(MCore.Helpers.Enumerations.RequestMethod.Get, string.Format("api/v1.0/CashSales/GetDeleteValidation/{0}", mdlSelected.intCSNo), null);
                                var validationResult = await response.Content.ReadAsStringAsync();

                                if (!string.IsNullOrWhiteSpace(validationResult))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Failed to delete", validationResult, "Ok");
                                    return;
                                }

                                // The reason is escaped for the varMsg query string, so "wrong
                                // qty" is sent as "wrong%20qty".
                                await ApiHelper.DeleteAsync(string.Format("api/v1.0/CashSales/DeleteCashSales/{0}?varMsg={1}", mdlSelected.intCSNo, Uri.EscapeDataString(reason)));
                                // A fresh Search from page 1 makes the list and the total reflect
                                // the deletion.
                                await Search();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorHelper.LogAndAlert("Failed to delete Cash Sales: " + ex.Message, ex);
                    }
                    finally
                    {
                        this.IsPageBusy = false;
                        CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Uploads every local cash sale found for the current user in one post, then removes those
        /// rows from the local database and refreshes the list.
        /// </summary>
        private async void OnUploadCommand()
        {
            try
            {
                this.IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);

                // Returns null when the local database does not exist or has no matching rows. The
                // empty check below treats null and an empty list the same way.
                var localOrders = await GetAllLocalCashSalesToUploadAsync();

                if (localOrders.IsNullOrEmpty())
                {
                    DependencyService.Get<IToastMessageService>().LongAlert("There is no local orders required to be uploaded to server.");
                    // Returning inside the try still runs the finally block that resets the busy
                    // state, but the Search below is skipped.
                    return;
                }

                if (await Application.Current.MainPage.DisplayAlert("Upload Local Orders", "Are you sure you want to upload all your local orders to the server?", "Upload", "Cancel"))
                {
                    // The local numbers are captured before they are zeroed, because they are the
                    // keys used afterwards to delete the same rows from the local tables.
                    var uploadedIDs = localOrders.Select(x => x.General.intCSNo).ToList();

                    foreach (var lo in localOrders)
                    {
                        // Before posting, intCSNo is set to 0 on each general record and on each
                        // item, and intSODetailsNo is set to 0 on each item, so the local numbers
                        // are not sent.
                        lo.General.intCSNo = 0;

                        foreach (var li in lo.Items)
                        {
                            li.intCSNo = 0;
                            li.intSODetailsNo = 0;
                        }
                    }

                    // Local rows are removed only after this post completes without throwing. If
                    // it throws, the catch shows the error and the local data stays for another
                    // attempt.
                    await ApiHelper.PostAsync<List<CashSalesSaveOutputModel>>("api/v1.0/CashSales/SaveOfflineCashSales", localOrders);

                    await RemoveLocalCashSalesFromLocalDbAsync(uploadedIDs);

                    await Application.Current.MainPage.DisplayAlert("Sync Success",
                        "Successfully uploaded all orders onto the server.", "OK");
                }

                // Runs both after a confirmed upload and after the confirmation is cancelled, so
                // the list is refreshed either way.
                await Search();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to upload offline orders", ex);
            }
            finally
            {
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);
            }
        }

        /// <summary>
        /// Wraps CartHelper.OpenCartPage in the same busy-and-refresh pattern as the other
        /// commands.
        /// </summary>
        public override async void OnCartCommand()
        {
            try
            {
                this.IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);

                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open cart page.", ex);
            }
            finally
            {
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditCashSalesCommand, DeleteCashSalesCommand);
            }
        }

        /// <summary>
        /// Builds the upload payload in three steps. First it loads the local general rows for the
        /// current user, then the item rows whose intCSNo is among theirs, and finally it maps both
        /// through MapToObject and pairs each general record with its items.
        /// </summary>
        private async Task<List<CashSalesOutputModel>> GetAllLocalCashSalesToUploadAsync()
        {
            if (LocalDataHelper.IsCurrentLocalDbExist())
            {
                var query = "SELECT\tcs.*\n" +
                            "FROM\t\tLocalCashSalesGeneralModel cs\n" +
                            "WHERE \tcs.varCreatedBy\n" +
                            "LIKE\t\t?\n";
                // The username goes to the ? placeholder as a bound parameter wrapped in % on both
                // sides, so this is a substring match: "abc" matches a varCreatedBy of "xabcy".
                var localGeneral = await LocalDataHelper.SharedOfflineQueryAsync<LocalCashSalesGeneralModel>(query, "%" + AppHelper.CurrentApp.CurrentServer.Username + "%");

                if (localGeneral.IsNullOrEmpty())
                {
                    return null;
                }

                // The matched intCSNo values are joined with commas for the IN clause, so 3, 7 and
                // 9 give "3,7,9".
                var orders = localGeneral.Select(x => x.intCSNo);

                var orderStr = string.Join(",", orders);

                var queryItem = "SELECT\tcs.*\n" +
                    "FROM\t\tLocalCashSalesItemModel cs\n" +
                    "WHERE \tcs.intCSNo\n" +
                    "IN\t\t(" + orderStr + ")\n";

                var localItems = await LocalDataHelper.SharedOfflineQueryAsync<LocalCashSalesItemModel>(queryItem);

                var general = localGeneral.MapToObject<LocalCashSalesGeneralModel, CashSalesGeneralOutputModel>();

                var items = localItems.MapToObject<LocalCashSalesItemModel, CashSalesItemOutputModel>();

                // Each general record gets the items whose intCSNo equals its own. A record
                // without items gets an empty collection.
                var final = general.Select(g => new CashSalesOutputModel()
                {
                    General = g,
                    Items = new ObservableCollection<CashSalesItemOutputModel>(items.Where(i => i.intCSNo == g.intCSNo))
                });

                return final.ToList();
            }

            return null;
        }

        /// <summary>
        /// Deletes the general and item rows whose intCSNo is in the given list, using the writable
        /// local connection. With keys 3 and 7, both statements use IN (3,7).
        /// </summary>
        private async Task RemoveLocalCashSalesFromLocalDbAsync(IEnumerable<long> orders)
        {
            var conn = LocalDataHelper.GetCreateWriteOfflineAsyncConnection();

            var orderStr = string.Join(",", orders);

            var query = "DELETE FROM LocalCashSalesGeneralModel\n" +
                        "WHERE intCSNo IN (" + orderStr + ")\n";

            var queryItem = "DELETE FROM LocalCashSalesItemModel\n" +
                            "WHERE intCSNo IN (" + orderStr + ")\n";

            // The general table is cleared first and then the item table, using the same key list,
            // so no item rows remain for the removed orders.
            await conn.ExecuteAsync(query);
            await conn.ExecuteAsync(queryItem);

        }

        #endregion
    }
}
