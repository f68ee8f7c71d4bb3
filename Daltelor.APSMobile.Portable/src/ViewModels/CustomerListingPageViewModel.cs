/*
 * Backs a paged customer list page. Search resets paging and fills Customers from a fixed demo
 * list, the local offline database, or the GetCustomerListing API. LoadMoreData appends the next
 * page from the offline database or the API while more records remain. The total record count
 * arrives on the first row's intRecordCount, and CustomerCount compared with Customers.Count
 * drives IsLoadOnDemandEnabled and IsCustomersEmpty. IsPageSearching is the shared guard that
 * keeps a search and a page load from overlapping. Selecting a row, or running the aging or ledger
 * command, navigates to a detail page and hands it the chosen customer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class CustomerListingPageViewModel : SearchPageViewModelBase
    {
        #region Fields

        /// <summary>
        /// Working copy of the filters sent with each search; Search and LoadMoreData overwrite its
        /// page number and search key before each request, and the offline queries read its ids and
        /// paging values directly.
        /// </summary>
        private CustomerListingInputModel _searchFilters = new CustomerListingInputModel();
        private ObservableCollection<CustomerListingOutputModel> _customers = new ObservableCollection<CustomerListingOutputModel>();
        /// <summary>
        /// Popup opened by OnFilterCommand; it stays null until assigned, and because
        /// OnFilterCommand reads its BindingContext, a null page ends in the error alert instead of
        /// a popup.
        /// </summary>
        private CustomerListingFilterPage _filterPage = null;
        private CustomerListingOutputModel _selectedCustomer = null;

        private bool _isLoadOnDemandEnabled = false;
        /// <summary>
        /// Total number of matching records reported by the source, not the number loaded so far;
        /// 45 here with 20 rows loaded means more pages remain.
        /// </summary>
        private long _customerCount = 0;
        private bool _isCustomersEmpty = false;

        #endregion

        #region Properties

        public ICommand ViewCustomerAgingCommand { get; private set; }

        public ICommand ViewCustomerLedgerCardCommand { get; private set; }

        /// <summary>
        /// Ledger viewing is blocked whenever the server is offline, even in the demo app;
        /// otherwise the demo app always allows it and a live server needs the matching access
        /// right.
        /// </summary>
        public bool IsAllowedToViewLedger
        {
            get
            {
                return !IsOfflineMode && (AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewCustLedgerCard"));
            }
        }

        /// <summary>
        /// Unlike the ledger, aging stays available offline; only the demo flag or the access right
        /// decides it.
        /// </summary>
        public bool IsAllowedToViewAging
        {
            get
            {
                return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCustAging");
            }
        }

        public Daltelor.APSMobile.Models.CartModel Cart => CartHelper.CurrentCart;

        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        public bool IsProMode => AppHelper.CurrentApp.bitIsPro;

        public CustomerListingFilterPage FilterPage
        {
            get => _filterPage;
            set => SetProperty(ref _filterPage, value);
        }

        /// <summary>
        /// Setting a non-null customer starts navigation to its details page; the handler sets this
        /// back to null when done, which re-enters the setter without navigating and lets the same
        /// row be picked again.
        /// </summary>
        public CustomerListingOutputModel SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                SetProperty(ref _selectedCustomer, value);

                if (SelectedCustomer != null)
                {
                    // The handler is async void, so this setter returns as soon as the handler
                    // reaches its first await.
                    OnViewCustomerDetailsCommand(SelectedCustomer);
                }
            }
        }

        public CustomerListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        /// <summary>
        /// Assigning a whole collection recomputes the total and paging flags from the first item's
        /// intRecordCount; Search and LoadMoreData change the existing collection in place instead,
        /// so they set these flags themselves.
        /// </summary>
        public ObservableCollection<CustomerListingOutputModel> Customers
        {
            get => _customers;
            set
            {
                SetProperty(ref _customers, value);

                if (value != null && value.Count > 0)
                {
                    CustomerCount = value.FirstOrDefault().intRecordCount;
                    IsCustomersEmpty = false;
                    // For example, a total of 45 with 20 items enables load on demand; 20 of 20
                    // disables it.
                    IsLoadOnDemandEnabled = CustomerCount > Customers.Count;
                }
                else
                {
                    CustomerCount = 0;
                    IsCustomersEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
            }
        }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public long CustomerCount
        {
            get => _customerCount;
            set => SetProperty(ref _customerCount, value);
        }

        public bool IsCustomersEmpty
        {
            get => _isCustomersEmpty;
            set => SetProperty(ref _isCustomersEmpty, value);
        }
        #endregion

        #region Constructors

        public CustomerListingPageViewModel()
        {
            InitPreset();
            InitCommands();
        }

        #endregion

        #region Methods

        private void InitPreset()
        {
            // The cart is shown only in pro mode.
            IsCartVisible = IsProMode;
        }

        protected override void InitCommands()
        {
            // Both commands receive the row's customer as their parameter and share the base class
            // CanExecute check.
            ViewCustomerAgingCommand = new Command<CustomerListingOutputModel>(OnViewCustomerAgingCommand, CanExecute);
            ViewCustomerLedgerCardCommand = new Command<CustomerListingOutputModel>(OnViewCustomerLedgerCardCommand, CanExecute);
        }

        #endregion

        #region Command

        protected override async void OnSearchCommand()
        {
            await Search();
        }

        protected override async void OnSearchbarCompletedCommand()
        {
            SearchFilters.varSearchKey = (string)SearchText;
            await Search();
        }

        public override async void OnFilterCommand()
        {
            try
            {
                // When the popup is bound to the customer filter view model, its LoadFilters runs
                // each time before the popup is pushed.
                if (FilterPage.BindingContext is CustomerListingFilterPageViewModel viewModel)
                {
                    viewModel.LoadFilters();
                }

                await PopupNavigation.Instance.PushAsync(FilterPage);
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
        }

        public override async void OnCartCommand()
        {
            try
            {
                // The busy flag is set before the cart command is re-queried so a bound button
                // re-checks CanExecute while the cart page opens; the finally block reverses both
                // even when opening fails.
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(CartCommand);

                await CartHelper.OpenCartPage();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        private async void OnViewCustomerDetailsCommand(CustomerListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;

                // All four commands are re-queried so bound buttons re-check CanExecute while
                // navigation is in progress.
                CommandHelper.RefreshCommandCanExecute(ViewCustomerAgingCommand, ViewCustomerLedgerCardCommand, FilterCommand, CartCommand);

                // NavigateToAsync returns the new page; the customer is handed over only when its
                // binding context is the details view model, otherwise the page opens without
                // data.
                if ((await DependencyService.Get<INavigationService>().NavigateToAsync<CustomerDetailsPageViewModel>()).BindingContext is CustomerDetailsPageViewModel viewModel)
                {
                    viewModel.Customer = mdlSelected;
                    // The office phone is copied separately onto the page's nested aging view
                    // model.
                    viewModel.AgingVM.varOfficePhone = mdlSelected.varOfficePhone;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Customer Details.", ex);
            }
            finally
            {
                // Clearing the selection runs the setter with null, which skips navigation and
                // deselects the row.
                SelectedCustomer = null;
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(ViewCustomerAgingCommand, ViewCustomerLedgerCardCommand, FilterCommand, CartCommand);
            }
        }

        private async void OnViewCustomerAgingCommand(CustomerListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(ViewCustomerAgingCommand, ViewCustomerLedgerCardCommand, FilterCommand);

                if ((await DependencyService.Get<INavigationService>().NavigateToAsync<CustomerAgingPageViewModel>()).BindingContext is CustomerAgingPageViewModel viewModel)
                {
                    viewModel.Customer = mdlSelected;
                    viewModel.AgingVM.varOfficePhone = mdlSelected.varOfficePhone;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Customer Aging.", ex);
            }
            finally
            {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(ViewCustomerAgingCommand, ViewCustomerLedgerCardCommand, FilterCommand, CartCommand);
            }
        }

        private async void OnViewCustomerLedgerCardCommand(CustomerListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;

                // Offline, the command only toggles the busy flag and opens nothing.
                if (IsOfflineMode == false)
                {
                    CommandHelper.RefreshCommandCanExecute(ViewCustomerAgingCommand, ViewCustomerLedgerCardCommand, FilterCommand);

                    if ((await DependencyService.Get<INavigationService>().NavigateToAsync<CustomerLedgerCardPageViewModel>()).BindingContext is CustomerLedgerCardPageViewModel viewModel)
                    {
                        viewModel.Customer = mdlSelected;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Customer Ledger Card.", ex);
            }
            finally
            {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(ViewCustomerAgingCommand, ViewCustomerLedgerCardCommand, FilterCommand, CartCommand);
            }
        }

        /// <summary>
        /// Starts a fresh search from page 1; a call made while another search or page load is
        /// running is ignored, not queued.
        /// </summary>
        public virtual async Task Search()
        {
            if (IsPageSearching == false)
            {
                IsPageSearching = true;

                IsLoadOnDemandEnabled = false;

                // The list and total are cleared before the request so a failed search leaves an
                // empty list rather than stale rows.
                Customers.Clear();
                CustomerCount = 0;
                // Kept false during loading so the empty state does not show mid-search; the
                // finally block sets the real value.
                IsCustomersEmpty = false;

                SearchFilters.intCurrentPageNo = 1;
                SearchFilters.varSearchKey = SearchText;

                try
                {
                    if (AppHelper.IsDemoApp == true)
                    {
                        // In the demo app, a fixed list of five customers is used whatever the
                        // search key or filters.
                        ObservableCollection<CustomerListingOutputModel> tmpCustomers = new ObservableCollection<CustomerListingOutputModel>()
                        {
                            new CustomerListingOutputModel()
                            {
                                varCustShortNm = "ALPHA CAR WORKS",
                                charRef = "P99",
                                charCustType = "CR",
                                varCustGrpNm = "OTHER",
                                charStatus = "ACTIVE",
                                decCreditLimit = 24699.20M
                            },
                            new CustomerListingOutputModel()
                            {
                                varCustShortNm = "BETA SPARES HOUSE",
                                charRef = "K002",
                                charCustType = "CR",
                                varCustGrpNm = "OTHER",
                                charStatus = "ACTIVE",
                                decCreditLimit = 24699.20M
                            },
                            new CustomerListingOutputModel()
                            {
                                varCustShortNm = "JOHN DOE",
                                charRef = "900101015555",
                                charCustType = "CR",
                                varCustGrpNm = "OTHER",
                                charStatus = "ACTIVE",
                                decCreditLimit = 24699.20M
                            },
                            new CustomerListingOutputModel()
                            {
                                varCustShortNm = "GAMMA AUTO DEPOT",
                                charRef = "A009",
                                charCustType = "CR",
                                varCustGrpNm = "OTHER",
                                charStatus = "ACTIVE",
                                decCreditLimit = 24699.20M
                            },
                            new CustomerListingOutputModel()
                            {
                                varCustShortNm = "DELTA VEHICLE SALES",
                                charRef = "B002",
                                charCustType = "CR",
                                varCustGrpNm = "OTHER",
                                charStatus = "INACTIVE",
                                decCreditLimit = 24699.20M
                            }
                        };

                        if (!tmpCustomers.IsNullOrEmpty())
                        {
                            Customers.AddRange(tmpCustomers);
                            // The total is stored on the first item as the API results carry it;
                            // here it equals the five rows, so load on demand ends up disabled.
                            tmpCustomers.FirstOrDefault().intRecordCount = tmpCustomers.Count;
                            CustomerCount = tmpCustomers.Count;
                        }
                    }
                    else if (IsOfflineMode)
                    {
                        // Offline, the total comes from a separate COUNT query with the same
                        // conditions, and the first page is fetched only when that count is
                        // positive.
                        long recordCount = await GetOfflineCustomerCountAsync();

                        if (recordCount > 0)
                        {
                            List<CustomerListingOutputModel> tmpCustomers = await GetOfflineCustomersAsync();

                            if (!tmpCustomers.IsNullOrEmpty())
                            {
                                Customers.AddRange(tmpCustomers);
                                // Offline rows carry no total of their own, so the COUNT result is
                                // stored on the first row.
                                tmpCustomers.FirstOrDefault().intRecordCount = recordCount;
                                CustomerCount = recordCount;
                            }
                        }
                    }
                    else
                    {
                        // Online, the API applies the filters and paging and returns the overall
                        // total on the first row.
                        List<CustomerListingOutputModel> tmpCustomers = await ApiHelper.PostAsync<List<CustomerListingOutputModel>>("api/v1.0/Customer/GetCustomerListing", SearchFilters);

                        if (!tmpCustomers.IsNullOrEmpty())
                        {
                            Customers.AddRange(tmpCustomers);
                            CustomerCount = tmpCustomers.FirstOrDefault().intRecordCount;
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert("Failed to search for customers.", e);
                }
                finally
                {
                    // Runs after success or failure: a total of 45 with 20 rows loaded enables
                    // load on demand, while a failed search leaves the total at 0, which turns
                    // load on demand off and shows the empty state.
                    IsLoadOnDemandEnabled = CustomerCount > Customers.Count;
                    IsCustomersEmpty = CustomerCount <= 0;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Appends the next page only when more records remain and nothing else is loading; the
        /// total is not refreshed here.
        /// </summary>
        public virtual async Task LoadMoreData()
        {
            if (IsLoadOnDemandEnabled == true && IsPageSearching == false)
            {
                // Saved so a failed request rolls the page back: page 2 advances to 3, the request
                // fails, and the page returns to 2 so the next scroll asks for page 3 again.
                long lastPageNo = SearchFilters.intCurrentPageNo;

                try
                {
                    IsPageSearching = true;

                    SearchFilters.intCurrentPageNo++;

                    if (IsOfflineMode)
                    {
                        // Offline pages come from the same listing query with the advanced page
                        // number.
                        Customers.AddRange(await GetOfflineCustomersAsync());
                    }
                    else
                    {
                        Customers.AddRange(await ApiHelper.PostAsync<List<CustomerListingOutputModel>>("api/v1.0/Customer/GetCustomerListing", SearchFilters));
                    }
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);

                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // Recomputed after each page; once the loaded rows reach the total, further
                    // calls do nothing.
                    IsLoadOnDemandEnabled = CustomerCount > Customers.Count;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Counts offline customers with the same search and filter conditions as
        /// GetOfflineCustomersAsync, so the total and the pages agree; returns 0 when the query
        /// yields no rows.
        /// </summary>
        protected virtual async Task<long> GetOfflineCustomerCountAsync()
        {
            // A null key becomes empty, so each LIKE pattern is '%%' and the text condition
            // matches any non-null value.
            string searchKey = SearchFilters.varSearchKey ?? string.Empty;

            // The four placeholders all take the search key, matched against name, short name,
            // reference and customer id; each id filter is appended only when its value is above
            // zero, so zero or a negative value means no filter on that column.
            string strSQL = $@"SELECT
                                        COUNT(*) AS intRecordCount
                                        FROM mvwSal_CustomerForOfflineTbl c
                                        WHERE ( c.varCustNm LIKE '%' || ? || '%'
                                        OR c.varCustShortNm LIKE '%' || ? || '%'
                                        OR c.charRef LIKE '%' || ? || '%'
                                        OR c.intCustID LIKE '%' || ? || '%' )
                                        {(SearchFilters.intCustGroupId > 0 ? $@"AND c.intCustGrpId = {SearchFilters.intCustGroupId}
" : "")}
{(SearchFilters.intSalManID > 0 ? $@"AND c.intSalManID = {SearchFilters.intSalManID}
" : "")}
{(SearchFilters.intAreaCodeID > 0 ? $@"AND c.intAreaCodeID = {SearchFilters.intAreaCodeID}
" : "")}";

            // One argument for each of the four placeholders, in order.
            List<RecordCount> records = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(strSQL, searchKey, searchKey, searchKey, searchKey);

            if (!records.IsNullOrEmpty())
            {
                return records.FirstOrDefault().intRecordCount;
            }

            return 0;
        }

        /// <summary>
        /// Fetches one page of offline customers ordered by short name, then customer type, with
        /// group name and currency joined in.
        /// </summary>
        protected virtual async Task<List<CustomerListingOutputModel>> GetOfflineCustomersAsync()
        {
            string searchKey = SearchFilters.varSearchKey ?? string.Empty;

            // Status 'A' reads as Active and any other value, null included, as Suspended; the
            // LEFT JOINs keep customers that have no group or currency row, with those columns
            // null.
            string strSQL = $@"SELECT
                                        c.intCustID
                                        , c.varCustShortNm
                                        , cu.decCurrRate
                                        , cu.charCurrCode
                                        , c.charRef
                                        , c.varOfficePhone
                                        , c.charStatus
                                        , CASE WHEN c.charStatus = 'A' THEN 'Active' ELSE 'Suspended' END as varStatus
                                        , charCustType
                                        , cs.varCustGrpNm
                                        , c.decCreditLimit
                                        FROM mvwSal_CustomerForOfflineTbl c
                                        LEFT JOIN mvwSal_CustGroupForOfflineTbl cs ON c.intCustGrpId = cs.intCustGrpId
                                        LEFT JOIN Adm_CurrencyTbl cu ON c.intCurrID = cu.intCurrID
                                        WHERE ( c.varCustNm LIKE '%' || ? || '%'
                                        OR c.varCustShortNm LIKE '%' || ? || '%'
                                        OR c.charRef LIKE '%' || ? || '%'
                                        OR c.intCustID LIKE '%' || ? || '%' )
                                        {(SearchFilters.intCustGroupId > 0 ? $@"AND c.intCustGrpId = {SearchFilters.intCustGroupId}
" : "")}
{(SearchFilters.intSalManID > 0 ? $@"AND c.intSalManID = {SearchFilters.intSalManID}
" : "")}
{(SearchFilters.intAreaCodeID > 0 ? $@"AND c.intAreaCodeID = {SearchFilters.intAreaCodeID}
" : "")}
ORDER BY c.varCustShortNm, c.charCustType
" + $"LIMIT {(SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage}, {SearchFilters.intCountPerPage}";

            // The LIMIT clause skips (page - 1) * per-page rows: page 3 with 20 per page gives
            // LIMIT 40, 20, which returns rows 41 to 60.
            return await OfflineDataHelper.SharedOfflineQueryAsync<CustomerListingOutputModel>(strSQL, searchKey, searchKey, searchKey, searchKey);
        }

        #endregion
    }
}
