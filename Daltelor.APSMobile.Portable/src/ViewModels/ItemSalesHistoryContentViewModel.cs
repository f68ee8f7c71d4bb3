/*
 * Shows the paged sales history of one stock item and keeps its empty, count and load-more flags
 * in step with the rows loaded. Search resets to page 1 and fetches the first page from one of
 * three sources: fixed demo rows, a local offline table queried with SQL, or a web API.
 * LoadMoreData then appends each following page. The total number of matching rows travels in
 * intRecordCount of the first returned row. ItemCount stores that total, and IsLoadOnDemandEnabled
 * stays true while it exceeds the rows held. IsPageSearching keeps loads from overlapping.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemSalesHistoryContentViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// Owning page's view model; the IsFilterApplied setter copies its value here whenever
        /// ParentVM has been assigned.
        /// </summary>
        private ItemDetailsPageViewModel _parentVM;

        private bool _isLoadOnDemandEnabled;

        private long _itemCount;

        public ItemDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        /// <summary>
        /// True in demo mode or when the current server grants the named access right, the same
        /// test IsAllowedToViewData makes.
        /// </summary>
        public bool isAllowedViewSalHist => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSalesHistory");

        public override bool IsFilterApplied 
        {
            get => base.IsFilterApplied;
            // Forwards the flag to the parent so both views agree; before ParentVM is set only the
            // base value changes.
            set
            {
                base.IsFilterApplied = value;

                if (ParentVM != null)
                    ParentVM.IsFilterApplied = value;
            }
        }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public ItemSalesHistoryInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        public ObservableCollection<ItemSalesHistoryOutputModel> Items
        {
            get => _items;
            // Replacing the whole collection recomputes the counters from the first row's
            // intRecordCount, e.g. 20 rows carrying 45 gives ItemCount 45 and enables
            // load-on-demand; null or empty gives 0 and marks the list empty.
            set
            {
                SetProperty(ref _items, value);

                if (value != null && value.Count > 0)
                {
                    ItemCount = value.FirstOrDefault().intRecordCount;
                    IsItemsEmpty = false;
                    IsLoadOnDemandEnabled = ItemCount > value.Count;
                }
                else
                {
                    ItemCount = 0;
                    IsItemsEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
            }
        }

        public long ItemCount
        {
            get => _itemCount;
            set => SetProperty(ref _itemCount, value);
        }

        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => SetProperty(ref _isItemsEmpty, value);
        }

        public bool IsAllowedToViewData => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSalesHistory");

        public bool IsNotAllowedToViewData => !IsAllowedToViewData;

        public async Task Search()
        {
            // Does nothing unless viewing is allowed and no load is running, so repeated triggers
            // cannot start parallel searches.
            if (IsAllowedToViewData && !IsPageSearching)
            {
                try
                {
                    IsPageSearching = true;
                    IsItemsEmpty = false;
                    ItemCount = 0;

                    // Clearing in place does not run the Items setter, which is why the counters
                    // are reset by hand just above; page 1 makes the offline offset and the
                    // request start at the first row.
                    Items.Clear();
                    SearchFilters.intCurrentPageNo = 1;

                    IList<ItemSalesHistoryOutputModel> items;

                    // Demo mode loads eight fixed rows and returns; finally still runs, and with
                    // ItemCount 8 equal to Items.Count 8 it leaves load-on-demand off and the list
                    // not empty.
                    if (AppHelper.IsDemoApp)
                    {
                        items = new ObservableCollection<ItemSalesHistoryOutputModel>
                        {
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today,
                                varTrxNo = "CS1907-0001",
                                varCustNm = "NORTHWIND MOTOR TRADING CO.",
                                decUnitPrice = 500,
                                decOrderQty = 25,
                                varCustShortNm = "NORTHWIND MOTOR"
                            },
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today,
                                varTrxNo = "DO1907-0001",
                                varCustNm = "EASTGATE AUTO",
                                decUnitPrice = 500,
                                decOrderQty = 5,
                                varCustShortNm = "CONTOSO COMPONENTS"
                            },
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today,
                                varTrxNo = "CS1907-0001",
                                varCustNm = "ABC Customer",
                                decUnitPrice = 400,
                                decOrderQty = 4,
                                varCustShortNm = "BLUEHILL OPTICAL"
                            },
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today,
                                varTrxNo = "CS1907-0001",
                                varCustNm = "RIVERSIDE GARAGE",
                                decUnitPrice = 500,
                                decOrderQty = 5,
                                varCustShortNm = "NORTHWIND MOTOR"
                            },
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today.AddDays(1),
                                varTrxNo = "CS1907-0001",
                                varCustNm = "NORTHWIND MOTOR TRADING CO.",
                                decUnitPrice = 500,
                                decOrderQty = 25,
                                varCustShortNm = "CONTOSO COMPONENTS"
                            },
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today.AddDays(1),
                                varTrxNo = "DO1907-0001",
                                varCustNm = "EASTGATE AUTO",
                                decUnitPrice = 500,
                                decOrderQty = 5,
                                varCustShortNm = "BLUEHILL OPTICAL"
                            },
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today.AddDays(1),
                                varTrxNo = "CS1907-0001",
                                varCustNm = "ABC Customer",
                                decUnitPrice = 400,
                                decOrderQty = 4,
                                varCustShortNm = "BLUEHILL OPTICAL"
                            },
                            new ItemSalesHistoryOutputModel
                            {
                                dtTrxDate = DateTime.Today.AddDays(1),
                                varTrxNo = "CS1907-0001",
                                varCustNm = "RIVERSIDE GARAGE",
                                decUnitPrice = 500,
                                decOrderQty = 5,
                                varCustShortNm = "BLUEHILL OPTICAL"
                            }
                        };

                        Items.AddRange(items);
                        // Stores the total on the first row, the same place the other sources
                        // carry it.
                        items.FirstOrDefault().intRecordCount = items.Count;
                        ItemCount = items.Count;

                        return;
                    }

                    // Offline rows and the total come from two queries built on the same filter;
                    // the total is written onto the first row so the shared code below reads it
                    // the same way as an API result.
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        items = await GetOfflineSalesHistoryAsync();

                        if (!items.IsNullOrEmpty())
                        {
                            ItemSalesHistoryOutputModel firstItem = items.FirstOrDefault();

                            long offlineCount = await GetOfflineSalesHistoryCountAsync();

                            firstItem.intRecordCount = offlineCount;
                        }
                    }
                    else
                    {
                        // The total is then read from the first row of the returned page.
                        items = await ApiHelper.PostAsync<List<ItemSalesHistoryOutputModel>>("api/v1.0/Inventory/GetItemSalesHistory", SearchFilters);
                    }

                    if (!items.IsNullOrEmpty())
                    {
                        Items.AddRange(items);
                        ItemCount = items.FirstOrDefault().intRecordCount;

                        return;
                    }

                    // No rows came back, so the count is zeroed and finally marks the list empty.
                    ItemCount = 0;

                    return;
                }
                catch (Exception ex)
                {
                    // Logs and alerts the user; the count is zeroed so finally shows the empty
                    // state over the already cleared list.
                    ErrorHelper.LogAndAlert("Failed to search for Sales History of this stock.", ex);

                    ItemCount = 0;
                }
                finally
                {
                    // finally runs after every return in the try block as well as after errors, so
                    // these flags reflect whichever path was taken.
                    IsItemsEmpty = ItemCount <= 0;
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsPageSearching = false;
                }
            }
        }

        public virtual async Task LoadMoreData()
        {
            // Demo mode is excluded because all its rows are loaded at once.
            if (IsAllowedToViewData && IsLoadOnDemandEnabled && (IsNotPageSearching && !AppHelper.IsDemoApp))
            {
                // Kept so a failed fetch rolls back the page number and the next attempt asks for
                // the same page again.
                long lastPageNo = SearchFilters.intCurrentPageNo;

                try
                {
                    IsPageSearching = true;
                    // Advanced before querying because the offline OFFSET and the API request both
                    // read the current page number.
                    SearchFilters.intCurrentPageNo += 1;

                    IList<ItemSalesHistoryOutputModel> items = null;

                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        items = await GetOfflineSalesHistoryAsync();
                    }
                    else
                    {
                        items = await ApiHelper.PostAsync<ObservableCollection<ItemSalesHistoryOutputModel>>("api/v1.0/Inventory/GetItemSalesHistory", SearchFilters);
                    }

                    Items.AddRange(items);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more data.", ex);

                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // Example: ItemCount 45 with 20 rows per page gives 20, 40 and then 45 loaded,
                    // turning load-on-demand off after the third page.
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Builds the WHERE clause with positional placeholders and appends each value to args in
        /// the same order, so callers must pass a fresh list and add any later parameters after
        /// this call. Customer and warehouse are filtered only when their id is above zero. Both
        /// period bounds are passed as formatted text including milliseconds, and BETWEEN includes
        /// both ends.
        /// </summary>
        private string BuildOfflineFilter(List<object> args)
        {
            string filter = "WHERE intInvID = ?\n";
            args.Add(SearchFilters.intInvID);

            if (SearchFilters.intCustID > 0)
            {
                filter += "AND intCustID = ?\n";
                args.Add(SearchFilters.intCustID);
            }

            if (SearchFilters.intWarehouseID > 0)
            {
                filter += "AND intWarehouseID = ?\n";
                args.Add(SearchFilters.intWarehouseID);
            }

            filter += "AND dtTrxDate BETWEEN ? AND ?\n";
            args.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", SearchFilters.dtPeriodFrom));
            args.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", SearchFilters.dtPeriodTo));

            return filter;
        }

        private async Task<long> GetOfflineSalesHistoryCountAsync()
        {
            List<object> args = new List<object>();

            // Uses the same filter as the page query so the total matches the rows that paging can
            // reach.
            List<RecordCount> counts = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(
            "SELECT COUNT(*) AS intRecordCount\n" +
            "FROM mvwInv_SalHistoryForOfflineTbl\n" +
            BuildOfflineFilter(args), args.ToArray());

            // With no result row the total falls back to 0.
            if (!counts.IsNullOrEmpty())
                return counts.FirstOrDefault().intRecordCount;

            return 0;
        }

        private async Task<List<ItemSalesHistoryOutputModel>> GetOfflineSalesHistoryAsync()
        {
            List<object> args = new List<object>();

            // The date is selected a second time under the alias varTrxDate and converted back
            // into dtTrxDate below.
            string sql =
            "SELECT dtTrxDate AS varTrxDate, *\n" +
            "FROM mvwInv_SalHistoryForOfflineTbl\n" +
            BuildOfflineFilter(args) +
            "LIMIT ?\n" +
            "OFFSET ?";

            // LIMIT and OFFSET values are added after the filter values to match placeholder
            // order; e.g. 20 per page on page 3 gives LIMIT 20 OFFSET 40.
            args.Add(SearchFilters.intCountPerPage);
            args.Add(SearchFilters.intCountPerPage * (SearchFilters.intCurrentPageNo - 1));

            List<ItemSalesHistoryOutputModel> items = await OfflineDataHelper.SharedOfflineQueryAsync<ItemSalesHistoryOutputModel>(sql, args.ToArray());

            foreach (ItemSalesHistoryOutputModel item in items)
            {
                // Parses the text date into the typed field that the rows expose.
                item.dtTrxDate = Convert.ToDateTime(item.varTrxDate);
            }

            return items;
        }

        /// <summary>
        /// Initial filter shared by Search and LoadMoreData; both change its page number in place,
        /// and the period bounds come from FilterHelper when the view model is created.
        /// </summary>
        private ItemSalesHistoryInputModel _searchFilters = new ItemSalesHistoryInputModel
        {
            dtPeriodFrom = FilterHelper.GetMonthFrom(6),
            dtPeriodTo = FilterHelper.GetMonthTo(1)
        };

        private ObservableCollection<ItemSalesHistoryOutputModel> _items = new ObservableCollection<ItemSalesHistoryOutputModel>();

        /// <summary>
        /// Starts true so the empty state shows before the first search completes.
        /// </summary>
        private bool _isItemsEmpty = true;
    }
}
