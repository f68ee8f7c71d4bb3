/*
 * Backs a popup that searches for a customer and lets the user pick one. Search resets paging to
 * page 1 and fills Customers from one of three sources: fixed sample rows in the demo app, a local
 * SQL query in offline mode, or a paged API call otherwise. The total match count comes from a
 * count query when offline, and from the first row's intRecordCount otherwise. LoadMoreData then
 * fetches the next page and appends it while that total exceeds the rows already loaded.
 * IsPageSearching keeps the two from overlapping. Suspended customers cannot be selected, and
 * SelectCommand sets HasCustomerSelected before closing the popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SearchCustomerPopupPageViewModel : SearchPageViewModelBase
    {
        #region Properties

        public ICommand SelectCommand { get; private set; }

        /// <summary>
        /// Read from the current server on every access, so a server switch changes which branch
        /// later searches take.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        private bool _isLoadOnDemandEnabled;
        public bool IsLoadOnDemandEnabled { get => _isLoadOnDemandEnabled; set => SetProperty(ref _isLoadOnDemandEnabled, value); }

        private bool _hasCustomerSelected;
        public bool HasCustomerSelected { get => _hasCustomerSelected; set => SetProperty(ref _hasCustomerSelected, value); }

        private CustomerPopupSearchInputModel _searchFilters = new CustomerPopupSearchInputModel();
        public CustomerPopupSearchInputModel SearchFilters { get => _searchFilters; set => SetProperty(ref _searchFilters, value); }

        private CustomerPopupSearchOutputModel _selectedCustomer;
        public CustomerPopupSearchOutputModel SelectedCustomer 
        { 
            get => _selectedCustomer; 
            // Both sides are upper-cased, so the offline query's "Suspended" matches. A rejected
            // customer leaves the previous selection in place and raises no change notification. A
            // null value has no status, so it passes and clears the selection.
            set 
            {
                if (value?.varStatus?.ToUpper() == "suspended".ToUpper())
                {
                    var toast = DependencyService.Get<IToastMessageService>();
                    toast.ShortAlert($"Customer Suspended!");
                }
                else
                {
                    SetProperty(ref _selectedCustomer, value);
                }
            } 
        }


        private ObservableCollection<CustomerPopupSearchOutputModel> _customers = new ObservableCollection<CustomerPopupSearchOutputModel>();
        public ObservableCollection<CustomerPopupSearchOutputModel> Customers 
        { 
            get => _customers;
            // The counts are derived only when the whole collection is replaced. Search and
            // LoadMoreData change the existing collection in place, so they set the counts
            // themselves. Example: 20 rows whose first row reports intRecordCount 45 give
            // CustomerCount 45 and turn load-on-demand on.
            set 
            {
                SetProperty(ref _customers, value);
                if (value.IsNullOrEmpty())
                {
                    CustomerCount = 0;
                    IsCustomersEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
                else
                {
                    CustomerCount = value.FirstOrDefault().intRecordCount;
                    IsCustomersEmpty = false;
                    IsLoadOnDemandEnabled = CustomerCount > value.Count;
                }
            } 
        }

        private long _customerCount;
        public long CustomerCount { get => _customerCount; set => SetProperty(ref _customerCount, value); }

        private bool _isCustomersEmpty;
        public bool IsCustomersEmpty { get => _isCustomersEmpty; set => SetProperty(ref _isCustomersEmpty, value); }

        #endregion

        #region Commands

        private void InitCommands()
        {
            SelectCommand = new Command(OnSelectCommand);
        }

        #endregion

        #region Constructors

        public SearchCustomerPopupPageViewModel()
        {
            InitCommands();
        }

        #endregion

        #region OnCommand Methods

        protected override async void OnSearchCommand()
        {
            await Search();
        }

        protected override async void OnSearchbarCompletedCommand()
        {
            await Search();
        }

        public virtual async Task Search()
        {
            // A trigger that arrives while a search or page load is still running is dropped, not
            // queued.
            if (IsPageSearching) return;
            IsPageSearching = true;
            IsLoadOnDemandEnabled = false;
            // The list is cleared and the state reset before fetching, so a failed search leaves
            // an empty list and paging always restarts at page 1.
            Customers.Clear();
            CustomerCount = 0;
            IsCustomersEmpty = false;
            SearchFilters.intCurrentPageNo = 1;
            try
            {
                // The demo app uses five fixed rows and touches neither the network nor the local
                // database.
                if (AppHelper.IsDemoApp)
                {
                    var sampleData = new ObservableCollection<CustomerPopupSearchOutputModel>
                    {
                        new CustomerPopupSearchOutputModel 
                        { 
                              varCustShortNm = "CONTOSO MOTORS",
                              intCustID = 1001,
                              charRef = "C001",
                              charCustType = "CR",
                              varCustGrpNm = "OTHER",
                              charStatus = "ACTIVE",
                              decCreditLimit = (decimal)24699.20,
                        },
                        new CustomerPopupSearchOutputModel 
                        { 
                              varCustShortNm = "FABRIKAM SPARES",
                              intCustID = 1001,
                              charRef = "F001",
                              charCustType = "CR",
                              varCustGrpNm = "OTHER",
                              charStatus = "ACTIVE",
                              decCreditLimit = (decimal)24699.20,
                        },
                        new CustomerPopupSearchOutputModel 
                        { 
                              varCustShortNm = "JANE DOE",
                              intCustID = 1001,
                              charRef = "000000000000",
                              charCustType = "CR",
                              varCustGrpNm = "OTHER",
                              charStatus = "ACTIVE",
                              decCreditLimit = (decimal)24699.20,
                        },
                        new CustomerPopupSearchOutputModel 
                        { 
                              varCustShortNm = "NORTHWIND SUPPLY",
                              intCustID = 1001,
                              charRef = "N001",
                              charCustType = "CR",
                              varCustGrpNm = "OTHER",
                              charStatus = "ACTIVE",
                              decCreditLimit = (decimal)24699.20,
                        },
                        new CustomerPopupSearchOutputModel
                        {
                              varCustShortNm = "EXAMPLE TRADERS",
                              intCustID = 1001,
                              charRef = "E001",
                              charCustType = "CR",
                              varCustGrpNm = "OTHER",
                              charStatus = "INACTIVE",
                              decCreditLimit = (decimal)24699.20,
                        },
                    };
                    if (!sampleData.IsNullOrEmpty())
                    {
                        Customers.AddRange(sampleData);
                        // Sets CustomerCount to 5, equal to the number of loaded rows, so the
                        // finally block leaves load-on-demand off.
                        sampleData.FirstOrDefault().intRecordCount = sampleData.Count;
                        CustomerCount = sampleData.Count;
                    }
                }
                else if (IsOfflineMode)
                {
                    // Offline, the total is counted first, and rows are queried only when it is
                    // positive. The count query selects no row data, so its total is written onto
                    // the first returned row.
                    var res = await GetOfflineCustomerCountAsync();
                    if (res > 0)
                    {
                        var data = await GetOfflineCustomersAsync();
                        if (!data.IsNullOrEmpty())
                        {
                            Customers.AddRange(data);
                            data.FirstOrDefault().intRecordCount = res;
                            CustomerCount = res;
                        }
                    }
                }
                else
                {
                    // Online, the server applies SearchFilters, including the page number and page
                    // size, and reports the total match count in each row's intRecordCount; the
                    // first row's value is read here.
                    var res = await ApiHelper.PostAsync<List<CustomerPopupSearchOutputModel>>("api/v1.0/Customer/GetCustomerPopUpSearch", SearchFilters);
                    if (!res.IsNullOrEmpty())
                    {
                        Customers.AddRange(res);
                        CustomerCount = res.FirstOrDefault().intRecordCount;
                    }
                }
            }
            catch (Exception e)
            {
                // After a failure, CustomerCount keeps whatever value it had reached, which is 0
                // if the fetch itself failed.
                ErrorHelper.LogAndAlert($"Failed to search for customers.", e);
            }
            finally
            {
                // Example: CustomerCount 45 with 20 rows loaded turns load-on-demand on. A count
                // of 0 marks the list empty.
                IsLoadOnDemandEnabled = CustomerCount > Customers.Count;
                IsCustomersEmpty = CustomerCount <= 0;
                IsPageSearching = false;
            }
        }

        public virtual async Task LoadMoreData()
        {
            // Runs only while more rows exist and no other search or page load is in progress.
            if (IsLoadOnDemandEnabled && !IsPageSearching)
            {
                // The page number is restored on failure, so the next attempt asks for the same
                // page again instead of skipping it.
                var lastPageNo = SearchFilters.intCurrentPageNo;
                try
                {
                    IsPageSearching = true;
                    SearchFilters.intCurrentPageNo++;
                    IList<CustomerPopupSearchOutputModel> data;
                    if (IsOfflineMode)
                    { 
                        data = await GetOfflineCustomersAsync();
                    }
                    else
                    {
                        data = await ApiHelper.PostAsync<List<CustomerPopupSearchOutputModel>>("api/v1.0/Customer/GetCustomerPopUpSearch", SearchFilters);
                    }
                    Customers.AddRange(data);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // Example with 45 matches and 20 rows per page: after page 2 there are 40
                    // rows, so load-on-demand stays on. After page 3 there are 45, so it turns
                    // off.
                    IsLoadOnDemandEnabled = CustomerCount > Customers.Count;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Uses the same WHERE clause as GetOfflineCustomersAsync, so the count matches the rows
        /// that paging can return. The search key is bound four times as a parameter and wrapped in
        /// '%' as a substring match. A null key becomes an empty string, and "LIKE '%%'" then
        /// matches every row. The module filter limits customer types: SO allows CR and CS, DO
        /// allows CR, CS allows CS, and any other module applies no type filter. The method returns
        /// 0 when the query yields no row.
        /// </summary>
        protected virtual async Task<long> GetOfflineCustomerCountAsync()
        {
            var searchKey = SearchFilters.varSearchKey ?? "";
            var query = $"SELECT COUNT(*) AS intRecordCount FROM mvwSal_CustomerForOfflineTbl c\n" +
                        $"WHERE ( c.varCustNm LIKE '%' || ? || '%'\n" +
                        $"OR c.varCustShortNm LIKE '%' || ? || '%'\n" +
                        $"OR c.charRef LIKE '%' || ? || '%'\n" +
                        $"OR c.intCustID LIKE '%' || ? || '%' )\n" +
                        $"{(SearchFilters.varModuleShortNm == "SO" ? "AND charCustType IN ('CR', 'CS')\n" : "")}" +
                        $"{(SearchFilters.varModuleShortNm == "DO" ? "AND charCustType IN ('CR')\n" : "")}" +
                        $"{(SearchFilters.varModuleShortNm == "CS" ? "AND charCustType IN ('CS')\n" : "")}";
            var res = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(query, searchKey, searchKey, searchKey, searchKey);
            if (!res.IsNullOrEmpty())
            {
                return res.FirstOrDefault().intRecordCount;
            }
            return 0;
        }

        /// <summary>
        /// Pages through the rows with "LIMIT offset, count", where offset is (page − 1) ×
        /// intCountPerPage. Example: page 3 with 20 per page gives "LIMIT 40, 20". varStatus is
        /// computed as "Active" for charStatus 'A' and "Suspended" for anything else, which the
        /// SelectedCustomer setter then rejects.
        /// </summary>
        protected virtual async Task<List<CustomerPopupSearchOutputModel>> GetOfflineCustomersAsync()
        {
            var searchKey = SearchFilters.varSearchKey ?? "";
            var query = $"SELECT\n" +
                        $"\tc.intCustID\n" +
                        $", c.varCustShortNm\n" +
                        $", cu.decCurrRate\n" +
                        $", cu.charCurrCode\n" +
                        $", c.charRef\n" +
                        $", c.charStatus\n" +
                        $", CASE WHEN c.charStatus = 'A' THEN 'Active' ELSE 'Suspended' END as varStatus\n" +
                        $", c.charCustType\n" +
                        $", cg.varCustGrpNm\n" +
                        $", c.decCreditLimit\n" +
                        $"FROM mvwSal_CustomerForOfflineTbl c\n" +
                        $"LEFT JOIN mvwSal_CustGroupForOfflineTbl cg ON c.intCustGrpId = cg.intCustGrpId\n" +
                        $"LEFT JOIN Adm_CurrencyTbl cu ON c.intCurrID = cu.intCurrID\n" +
                        $"WHERE ( c.varCustNm LIKE '%' || ? || '%'\n" +
                        $"OR c.varCustShortNm LIKE '%' || ? || '%'\n" +
                        $"OR c.charRef LIKE '%' || ? || '%'\n" +
                        $"OR c.intCustID LIKE '%' || ? || '%' )\n" +
                        $"{(SearchFilters.varModuleShortNm == "SO" ? "AND charCustType IN ('CR', 'CS')\n" : "")}" +
                        $"{(SearchFilters.varModuleShortNm == "DO" ? "AND charCustType IN ('CR')\n" : "")}" +
                        $"{(SearchFilters.varModuleShortNm == "CS" ? "AND charCustType IN ('CS')\n" : "")}" +
                        $"ORDER BY c.varCustShortNm, c.charCustType\n" +
                        $"LIMIT {(SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage}, {SearchFilters.intCountPerPage}";
            var customers = await OfflineDataHelper.SharedOfflineQueryAsync<CustomerPopupSearchOutputModel>(query, searchKey, searchKey, searchKey, searchKey);

            return customers;
        }

        /// <summary>
        /// With nothing selected, the user gets a toast and the popup stays open.
        /// HasCustomerSelected is set before the popup closes, so the page that opened it can read
        /// the choice.
        /// </summary>
        private async void OnSelectCommand()
        {
            if (SelectedCustomer == null)
            {
                var toast = DependencyService.Get<IToastMessageService>();
                toast.LongAlert($"Please select a customer.");
                return;
            }
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(
                    SelectCommand
                );
                HasCustomerSelected = true;
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert($"Failed to select customer.", e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(
                    SelectCommand
                );
            }
        }

        /// <summary>
        /// Closes the popup without setting HasCustomerSelected, which marks the search as
        /// cancelled.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion

    }
}
