/*
 * Loads a paged supplier list from one of three sources: a fixed set of demo rows, local offline
 * tables, or an API post. Search resets the paging state and loads page one, and LoadMoreData
 * advances SearchFilters.intCurrentPageNo and appends further pages while the total record count
 * exceeds the loaded rows. The total is read from intRecordCount on the first row of a result.
 * Selecting a row, or running the aging and ledger commands, navigates to a detail page and passes
 * the row to that page's view model. Around each navigation IsPageBusy is set and command
 * can-execute states are refreshed. OnFilterCommand opens the filter popup, whose view model later
 * calls Search through ParentVM.
 */
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class SupplierListingPageViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// Holds the search key and paging state sent with every query. Search and LoadMoreData
        /// both change this one instance, so the page number always reflects the last page loaded.
        /// </summary>
        SupplierListingInputModel _searchFilters = new SupplierListingInputModel();
        SupplierListingFilterPage _filterPage;
        /// <summary>
        /// Rows shown on screen. Search clears this collection and LoadMoreData appends to it in
        /// place, so the Suppliers setter logic below does not run for those changes.
        /// </summary>
        ObservableCollection<SupplierListingOutputModel> _Suppliers = new ObservableCollection<SupplierListingOutputModel>();
        SupplierListingOutputModel _selectedSupplier;
        bool _isLoadOnDemandEnabled;
        /// <summary>
        /// Total number of matching records reported by the source, as opposed to rows already
        /// loaded. It is compared with Suppliers.Count to decide whether more pages remain.
        /// </summary>
        long _SupplierCount;
        bool _isSuppliersEmpty;

        /// <summary>
        /// Occurs on a button that is bounded to a View Aging Command
        /// </summary>
        public ICommand ViewSupplierAgingCommand { get; private set; }

        /// <summary>
        /// Occurs on a button that is bounded to a View Ledger Card Command
        /// </summary>
        public ICommand ViewSupplierLedgerCardCommand { get; private set; }

        /// <summary>
        /// Ledger access needs online mode plus either the demo app or the server access right.
        /// Aging access skips the offline check.
        /// </summary>
        public bool IsAllowedToViewLedger => !IsOfflineMode && (AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSuppLedgerCard"));
        public bool IsAllowedToViewAging => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSuppAging");
        public CartModel Cart => CartHelper.CurrentCart;
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        public bool IsProMode => AppHelper.CurrentApp.bitIsPro;


        /// <summary>
        /// OnFilterCommand reads this page without a null check. A null page makes that call throw
        /// inside its try, and the exception is only logged and alerted.
        /// </summary>
        public SupplierListingFilterPage FilterPage
        {
            get => _filterPage;
            set => SetProperty(ref _filterPage, value);
        }

        /// <summary>
        /// Gets or sets the Selected Supplier.
        /// </summary>
        public SupplierListingOutputModel SelectedSupplier
        {
            get => _selectedSupplier;
            // Setting a non-null supplier starts navigation to its details. That handler sets the
            // property back to null in its finally block, and the null check here stops that reset
            // from navigating again.
            set
            {
                SetProperty(ref _selectedSupplier, value);
                if (SelectedSupplier != null)
                {
                    OnViewSupplierDetailsCommand(SelectedSupplier);
                }
            }
        }

        /// <summary>
        /// The search filters.
        /// </summary>
        public SupplierListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        /// <summary>
        /// Gets or sets the Suppliers.
        /// </summary>
        /// <value>The Suppliers.</value>
        public ObservableCollection<SupplierListingOutputModel> Suppliers
        {
            get => _Suppliers;
            set
            {
                SetProperty(ref _Suppliers, value);
                // When a whole collection is assigned, the total comes from the first row. For
                // example, 20 rows whose first has intRecordCount 45 give SupplierCount 45 and
                // enable load on demand, because 45 > 20. A null or empty collection gives a count
                // of 0 and sets the empty flag.
                if (value != null && value.Count > 0)
                {
                    SupplierCount = value.FirstOrDefault().intRecordCount;
                    IsSuppliersEmpty = false;
                    IsLoadOnDemandEnabled = SupplierCount > Suppliers.Count;
                }
                else
                {
                    SupplierCount = 0;
                    IsSuppliersEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
            }
        }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        /// <summary>
        /// Gets or sets the count of the SupplierListing.
        /// </summary>
        /// <value>The SupplierListing count.</value>
        public long SupplierCount
        {
            get => _SupplierCount;
            set => SetProperty(ref _SupplierCount, value);
        }

        /// <summary>
        /// Gets or sets the IsSuppliersEmpty property.
        /// </summary>
        public bool IsSuppliersEmpty
        {
            get { return _isSuppliersEmpty; }
            set { SetProperty(ref _isSuppliersEmpty, value); }
        }

        // CONSTRUCTOR
        public SupplierListingPageViewModel()
        {
            // InitPreset runs before the commands are built. Cart visibility depends only on pro
            // mode.
            InitPreset();
            //Initialize new instances
            InitCommands();
        }

        private void InitPreset()
        {
            IsCartVisible = IsProMode;
        }

        protected override void InitCommands()
        {
            // Both commands receive the tapped row as their parameter and share the base
            // CanExecute.
            ViewSupplierAgingCommand = new Command<SupplierListingOutputModel>(OnViewSupplierAgingCommand, CanExecute);
            ViewSupplierLedgerCardCommand = new Command<SupplierListingOutputModel>(OnViewSupplierLedgerCardCommand, CanExecute);
        }

        /// <summary>
        /// Occurs when Search button is pressed
        /// </summary>
        protected async override void OnSearchCommand()
        {
            await Search();
        }

        /// <summary>
        /// Occurs when search bar text has been completed typing.
        /// </summary>
        protected async override void OnSearchbarCompletedCommand()
        {
            // Search copies SearchText into the filters again, so this assignment and that one end
            // with the same key.
            SearchFilters.varSearchKey = SearchText;
            await Search();
        }

        /// <summary>
        /// Occurs when Filter Command is pressed
        /// </summary>
        public async override void OnFilterCommand()
        {
            try
            {
                // When the popup's binding context is the filter view model, the last applied
                // filter values are copied back into its editable ones. Edits left unapplied when
                // the popup was closed are therefore discarded on the next open.
                if (FilterPage.BindingContext is SupplierListingFilterPageViewModel vm)
                {
                    vm.LoadFilters();
                }
                await PopupNavigation.Instance.PushAsync(FilterPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
        }

        /// <summary>
        /// Occurs when the Cart Command is pressed.
        /// </summary>
        public override async void OnCartCommand()
        {
            try
            {
                // The busy flag is set before the refresh so that CanExecute is evaluated against
                // the new state. The finally block reverses both steps even when opening the cart
                // fails.
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        /// <summary>
        /// View Supplier Details Command
        /// </summary>
        /// <param name="mdlSelected"></param>
        private async void OnViewSupplierDetailsCommand(SupplierListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;
                // Refreshing these four commands makes them re-check CanExecute while navigation
                // is in progress.
                CommandHelper.RefreshCommandCanExecute(ViewSupplierAgingCommand, ViewSupplierLedgerCardCommand, FilterCommand, CartCommand);

                // NavigateToAsync returns the new page. The row reaches that page only through its
                // binding context, after navigation completes.
                var page = await DependencyService.Get<INavigationService>().NavigateToAsync<SupplierDetailsPageViewModel>(true);

                if (page.BindingContext is SupplierDetailsPageViewModel vm)
                {
                    vm.Supplier = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Supplier Details.", ex);
            }
            finally
            {
                // Clearing the selection lets the same row be tapped again later. Doing it in
                // finally means this also happens when navigation fails.
                SelectedSupplier = null;
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(ViewSupplierAgingCommand, ViewSupplierLedgerCardCommand, FilterCommand, CartCommand);
            }
        }

        /// <summary>
        /// View Supplier Aging Command
        /// </summary>
        /// <param name="mdlSelected"></param>
        private async void OnViewSupplierAgingCommand(SupplierListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(ViewSupplierAgingCommand, ViewSupplierLedgerCardCommand, FilterCommand);

                // The selected row is handed to the aging page's view model after navigation, in
                // the same way as for the details page.
                var page = await DependencyService.Get<INavigationService>().NavigateToAsync<SupplierAgingPageViewModel>(true);

                if (page.BindingContext is SupplierAgingPageViewModel vm)
                {
                    vm.Supplier = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Supplier Aging.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(ViewSupplierAgingCommand, ViewSupplierLedgerCardCommand, FilterCommand, CartCommand);
            }
        }

        /// <summary>
        /// View Supplier Ledger Card Command
        /// </summary>
        /// <param name="mdlSelected"></param>
        private async void OnViewSupplierLedgerCardCommand(SupplierListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;

                // In offline mode nothing navigates, but the busy flag is still toggled and the
                // commands are refreshed in finally.
                if (!IsOfflineMode)
                {
                    CommandHelper.RefreshCommandCanExecute(ViewSupplierAgingCommand, ViewSupplierLedgerCardCommand, FilterCommand);
                    var page = await DependencyService.Get<INavigationService>().NavigateToAsync<SupplierLedgerCardPageViewModel>(true);

                    if (page.BindingContext is SupplierLedgerCardPageViewModel vm)
                    {
                        vm.Supplier = mdlSelected;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Supplier Ledger Card.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(ViewSupplierAgingCommand, ViewSupplierLedgerCardCommand, FilterCommand, CartCommand);
            }
        }

        /// <summary>
        /// Perform to search event
        /// </summary>
        public virtual async Task Search()
        {
            // IsPageSearching stops overlapping searches. A call made while a search or page load
            // is running returns at once and is not queued.
            if (!IsPageSearching)
            {
                IsPageSearching = true;
                IsLoadOnDemandEnabled = false;
                IsSuppliersEmpty = false;
                SupplierCount = 0;
                // The bound collection is cleared in place rather than replaced, so the list view
                // keeps the same instance. Paging restarts at page 1 with the current search text.
                Suppliers.Clear();
                SearchFilters.intCurrentPageNo = 1;
                SearchFilters.varSearchKey = SearchText;

                try
                {
                    if (AppHelper.IsDemoApp)
                    {
                        // Demo mode uses five fixed rows and never calls the server or offline
                        // store.
                        ObservableCollection<SupplierListingOutputModel> suppliers = new ObservableCollection<SupplierListingOutputModel>()
                        {
                            new SupplierListingOutputModel {varSuppShortNm= "ORION WHOLESALE CO", charRef="A001", charSuppType ="CR", varSuppGrpNm="OTHER", varStatus="ACTIVE", decCreditLimit= 24699.20M },
                            new SupplierListingOutputModel {varSuppShortNm= "ZENITH DISTRIBUTORS LTD", charRef="K002", charSuppType ="CR", varSuppGrpNm="OTHER", varStatus="ACTIVE", decCreditLimit= 24699.20M },
                            new SupplierListingOutputModel {varSuppShortNm= "RIVERSIDE SPARES ENTERPRISE", charRef="123456789012", charSuppType ="CS", varSuppGrpNm="OTHER", varStatus="ACTIVE", decCreditLimit= 24699.20M },
                            new SupplierListingOutputModel {varSuppShortNm= "HARBOUR GOODS DEPOT", charRef="A009", charSuppType ="CR", varSuppGrpNm="OTHER", varStatus="ACTIVE", decCreditLimit= 24699.20M },
                            new SupplierListingOutputModel {varSuppShortNm= "SUMMIT COMPONENTS CO", charRef="B002", charSuppType ="CR", varSuppGrpNm="OTHER", varStatus="INACTIVE", decCreditLimit= 24699.20M },
                        };
                        if (!suppliers.IsNullOrEmpty())
                        {
                            Suppliers.AddRange(suppliers);
                            // The total is set on the first row after the rows are added, so
                            // SupplierCount equals 5 and load on demand stays off.
                            suppliers.FirstOrDefault().intRecordCount = suppliers.Count;
                            SupplierCount = suppliers.Count;
                        }
                    }
                    // Offline Mode
                    else if (IsOfflineMode)
                    {
                        // In offline mode the count query runs first, and a count of zero skips
                        // the row query. Both queries use the same filters, so the total matches
                        // the rows that paging can return.
                        var count = await GetOfflineSupplierCountAsync();
                        if (count > 0)
                        {
                            var suppliers = await GetOfflineSuppliersAsync();
                            if (!suppliers.IsNullOrEmpty())
                            {
                                Suppliers.AddRange(suppliers);
                                suppliers.FirstOrDefault().intRecordCount = count;
                                SupplierCount = count;
                            }
                        }
                    }
                    // API & Develop Mode
                    else
                    {
                        // The API returns one page for the posted filters. The total record count
                        // is taken from the first returned row.
                        var suppliers = await ApiHelper.PostAsync<ObservableCollection<SupplierListingOutputModel>>("api/v1.0/Supplier/GetSupplierListing", SearchFilters);
                        if (!suppliers.IsNullOrEmpty())
                        {
                            Suppliers.AddRange(suppliers);
                            SupplierCount = suppliers.FirstOrDefault().intRecordCount;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to search for suppliers.", ex);
                }
                finally
                {
                    // These flags are recomputed from whatever was loaded, including after a
                    // failure. For example, a total of 45 with 20 loaded rows enables load on
                    // demand. A failed search leaves SupplierCount at 0, which sets the empty
                    // flag.
                    IsLoadOnDemandEnabled = SupplierCount > Suppliers.Count;
                    IsSuppliersEmpty = SupplierCount <= 0;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Load more data for the list view during load on demand
        /// </summary>
        public virtual async Task LoadMoreData()
        {
            // Runs only while more records remain and no search or page load is in progress.
            if (IsLoadOnDemandEnabled && !IsPageSearching)
            {
                // The current page number is saved so that a failed fetch can restore it, and the
                // same page is requested again next time.
                var lastPageNo = SearchFilters.intCurrentPageNo;
                try
                {
                    IsPageSearching = true;
                    // The page number is advanced before the fetch because both the offline query
                    // and the API read it to choose which rows to return.
                    SearchFilters.intCurrentPageNo++;
                    IList<SupplierListingOutputModel> resultList;

                    // Offline Mode
                    if (IsOfflineMode)
                    {
                        resultList = await GetOfflineSuppliersAsync();
                    }
                    // API & Develop Mode
                    else
                    {
                        resultList = await ApiHelper.PostAsync<List<SupplierListingOutputModel>>("api/v1.0/Supplier/GetSupplierListing", SearchFilters);
                    }
                    Suppliers.AddRange(resultList);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // Once the loaded rows reach the total, load on demand turns off. For example,
                    // a total of 45 loaded as pages of 20, 20 and 5 gives 45 > 45, which is false.
                    IsLoadOnDemandEnabled = SupplierCount > Suppliers.Count;
                    IsPageSearching = false;
                }
            }
        }

        // Get Offline Count
        protected virtual async Task<long> GetOfflineSupplierCountAsync()
        {
            // The key is wrapped in % so LIKE matches it anywhere in the text. A null varSearchKey
            // interpolates as an empty string, which gives "%%".
            var searchKey = $"%{SearchFilters.varSearchKey}%";
            // The positional ? parameters are bound in order: the search key four times, then the
            // status filter. A null status string is passed as an empty string.
            var rslt = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(
            @"SELECT COUNT(*) AS intRecordCount
            FROM mvwPur_SupplierForOfflineTbl s
            WHERE (
                s.charRef LIKE ?
                OR s.varSuppNm LIKE ?
                OR s.varSuppShortNm LIKE ?
                OR s.intSuppId LIKE ?
            ) AND s.charStatus LIKE ?", searchKey, searchKey, searchKey, searchKey, SearchFilters.blnIsActiveString ?? string.Empty);
            if (rslt != null && rslt.Count > 0)
            {
                // An empty or null result gives a count of 0, which makes Search skip the row
                // query.
                return rslt.FirstOrDefault().intRecordCount;
            }
            return 0;
        }

        // Get Offline Suppliers
        protected virtual async Task<List<SupplierListingOutputModel>> GetOfflineSuppliersAsync()
        {
            // Uses the same WHERE clause as the count query, so the pages add up to the counted
            // total.
            var searchKey = $"%{SearchFilters.varSearchKey}%";
            // The ORDER BY keeps pages in a stable sequence. LIMIT takes an offset and a row count
            // from integer fields, while user text stays in parameters. For example, page 3 with
            // 20 rows per page gives LIMIT 40, 20.
            return await OfflineDataHelper.SharedOfflineQueryAsync<SupplierListingOutputModel>(
            @"SELECT
                s.intSuppID
                , s.varSuppShortNm
                , cu.decCurrRate
                , cu.charCurrCode
                , s.charRef
                , s.charStatus
                , s.charSuppType
                , s.varStatus
                , sg.varSuppGrpNm
                , s.decCreditLimit
            FROM mvwPur_SupplierForOfflineTbl s
            LEFT JOIN Adm_CurrencyTbl cu ON s.intCurrID = cu.intCurrID
            LEFT JOIN mvwActivePur_SupplierGroupTbl sg ON s.intSuppGrpID = sg.intSuppGrpID
            WHERE (
                s.charRef LIKE ?
                OR s.varSuppNm LIKE ?
                OR s.varSuppShortNm LIKE ?
                OR s.intSuppId LIKE ?
            ) AND s.charStatus LIKE ?
            ORDER BY s.varSuppShortNm, s.charSuppType
            " + $"LIMIT {(SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage}, {SearchFilters.intCountPerPage}",
            searchKey, searchKey, searchKey, searchKey, SearchFilters.blnIsActiveString ?? string.Empty);
        }
    }
}
