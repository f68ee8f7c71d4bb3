/*
 * Loads and pages through an inventory item's outstanding sales-order lines for an item details
 * page, taking rows from one of three sources: fixed sample rows in the demo app, a local offline
 * table queried with SQL, or a server API. Search resets paging and fetches page one, then
 * LoadMoreData appends later pages while the total exceeds the rows held. Both methods share
 * SearchFilters, whose intCurrentPageNo drives the API request and the offline LIMIT/OFFSET, and
 * both use IsPageSearching to refuse overlapping fetches. The total always comes from the first
 * row's intRecordCount, and IsItemsEmpty and IsLoadOnDemandEnabled are derived from it and from
 * the collection size.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemSalesBackOrderContentViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// The default date range is computed once, when the view model is built, and is used by
        /// every search until SearchFilters or its dates are replaced.
        /// </summary>
        private ItemSalesBackOrderInputModel _searchFilters = new ItemSalesBackOrderInputModel
        {   
            dtPeriodFrom = FilterHelper.GetMonthFrom(6),
            dtPeriodTo = FilterHelper.GetMonthTo(1)
        };
        private ItemDetailsPageViewModel _parentVM;
        private ObservableCollection<ItemSalesBackOrderOutputModel> _items = new ObservableCollection<ItemSalesBackOrderOutputModel>();
        private bool _isItemsEmpty = true;
        private bool _isLoadOnDemandEnabled;
        private long _itemCount;

        public ItemDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        /// <summary>
        /// Same rule as IsAllowedToViewData: true in the demo app, otherwise only when the current
        /// server grants charViewSalesOrderHistory.
        /// </summary>
        public bool isAllowedViewSalBO => (AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSalesOrderHistory"));

        public override bool IsFilterApplied
        {
            get => base.IsFilterApplied;
            set
            {
                // Mirrors the flag onto the parent page so its filter indicator follows this tab;
                // skipped while ParentVM has not been assigned.
                base.IsFilterApplied = value;

                if (ParentVM != null)
                {
                    ParentVM.IsFilterApplied = value;
                }
            }
        }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public ItemSalesBackOrderInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        public ObservableCollection<ItemSalesBackOrderOutputModel> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);

                // The first row carries the total across all pages. For example, intRecordCount 45
                // with 20 rows gives ItemCount 45, and load on demand is enabled because 45 > 20.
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

        public bool IsAllowedToViewData
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewSalesOrderHistory");
            }
        }

        public bool IsNotAllowedToViewData
        {
            get => !IsAllowedToViewData;
        }

        public async Task Search()
        {
            // Returns silently without the access right or while a fetch runs, so a second trigger
            // cannot interleave with the one in progress.
            if (IsAllowedToViewData == false || IsPageSearching)
            {
                return;
            }

            try
            {
                IsPageSearching = true;

                // Hides the empty state while fetching; the finally block sets the real value once
                // the result is known.
                IsItemsEmpty = false;
                ItemCount = 0;
                Items.Clear();
                // Page one means the offline query uses OFFSET 0 and the API request starts from
                // the first page.
                SearchFilters.intCurrentPageNo = 1;

                IList<ItemSalesBackOrderOutputModel> items = null;

                if (AppHelper.IsDemoApp)
                {
                    items = new List<ItemSalesBackOrderOutputModel>
                    {
                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today,
                            varTrxNo = "CS1907-0001",
                            varCustNm = "SAMPLE PARTS TRADING CO.",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },
                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today,
                            varTrxNo = "DO1907-0001",
                            varCustNm = "DEMO MOTORS",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },
                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today,
                            varTrxNo = "CS1907-0001",
                            varCustNm = "ABC Customer",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },
                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today,
                            varTrxNo = "CS1907-0001",
                            varCustNm = "EXAMPLE AUTO SUPPLY",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },

                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today.AddDays (1),
                            varTrxNo = "CS1907-0001",
                            varCustNm = "SAMPLE PARTS TRADING CO.",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },
                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today.AddDays (1),
                            varTrxNo = "DO1907-0001",
                            varCustNm = "DEMO MOTORS",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },
                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today.AddDays (1),
                            varTrxNo = "CS1907-0001",
                            varCustNm = "ABC Customer",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },
                        new ItemSalesBackOrderOutputModel
                        {
                            dtSODate = DateTime.Today.AddDays (1),
                            varTrxNo = "CS1907-0001",
                            varCustNm = "EXAMPLE AUTO SUPPLY",
                            decTotalAmt = 10500,
                            decOSQty = 4950,
                            decOrderQty = 5000,
                            decDeliverQty = 50,
                            decUnitPrice = 85.16m,
                        },
                    };

                    // The demo total equals the list size (8), so 8 > 8 leaves load on demand off;
                    // LoadMoreData also exits for the demo app.
                    items.FirstOrDefault().intRecordCount = items.Count();
                    ItemCount = items.Count();
                }
                else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    var output = await GetOfflineSalesBackOderAsync();

                    if (output.IsNullOrEmpty() == false)
                    {
                        // The count is stored on the first row because the total is read back from
                        // the first element further down, as it is for the other sources.
                        var lastItem = output.FirstOrDefault();
                        // A separate COUNT query is needed because the page query is cut by LIMIT,
                        // so its row count is not the total.
                        var recordCount = await GetOfflineSalesBackOderCountAsync();

                        lastItem.intRecordCount = recordCount;

                        items = output.ToList();
                    }
                }
                else
                {
                    // The total is then read from the first returned row's intRecordCount, the
                    // same as for the other sources.
                    items = await ApiHelper.PostAsync<List<ItemSalesBackOrderOutputModel>>("api/v1.0/Inventory/GetItemSalesBackOrder", SearchFilters);
                }

                // A null or empty result leaves Items cleared and ItemCount 0, so the finally
                // block shows the empty state.
                if (items.IsNullOrEmpty() == false)
                {
                    Items.AddRange(items);

                    ItemCount = items.FirstOrDefault().intRecordCount;
                }
                else
                {
                    ItemCount = 0;
                }
            }
            catch (Exception ex)
            {
                // A failure after Items.Clear leaves the list empty; ItemCount 0 makes the finally
                // block show the empty state and turn off load on demand.
                ErrorHelper.LogAndAlert("Failed to search for Sales Back Order of this stock.", ex);

                ItemCount = 0;
            }
            finally
            {
                // This runs on every path, including the early failure, so the flags always match
                // ItemCount and Items when the search ends.
                IsItemsEmpty = (ItemCount <= 0);
                IsLoadOnDemandEnabled = ItemCount > Items.Count;
                IsPageSearching = false;
            }
        }

        public virtual async Task LoadMoreData()
        {
            // Exits without the access right, when load on demand is off, when IsNotPageSearching
            // reports a fetch in progress, or in the demo app, whose rows all arrive in one
            // search.
            if (IsAllowedToViewData == false || IsLoadOnDemandEnabled == false || IsNotPageSearching == false || AppHelper.IsDemoApp)
            {
                return;
            }

            // Kept so a failed fetch can restore it; the next attempt then requests the same page
            // again instead of skipping one.
            long lastPageNo = SearchFilters.intCurrentPageNo;

            try
            {
                IsPageSearching = true;
                // Incremented before fetching, so with 20 per page the second page gives the
                // offline query OFFSET 20.
                SearchFilters.intCurrentPageNo += 1;

                IEnumerable<ItemSalesBackOrderOutputModel> items = null;

                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    items = (await GetOfflineSalesBackOderAsync()).ToList();
                }
                else
                {
                    items = await ApiHelper.PostAsync<List<ItemSalesBackOrderOutputModel>>("api/v1.0/Inventory/GetItemSalesBackOrder", SearchFilters);
                }

                // ItemCount is not updated here and keeps the total from the first page. With
                // total 45 and 20 per page, Items reaches 40 after page two (more still enabled)
                // and 45 after page three (disabled).
                Items.AddRange(items);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load more data.", ex);

                SearchFilters.intCurrentPageNo = lastPageNo;
            }
            finally
            {
                // Recomputed after success or failure, so a failed fetch leaves the option enabled
                // for a retry.
                IsLoadOnDemandEnabled = ItemCount > Items.Count;
                IsPageSearching = false;
            }
        }

        /// <summary>
        /// Uses the same WHERE clause as the page query, so the total matches what paging can
        /// return. intInvID is always filtered. Customer, salesman and warehouse are filtered only
        /// when their IDs are above zero. The dates go in as yyyy-MM-dd HH:mm:ss.fff strings in an
        /// inclusive BETWEEN. Returns 0 when the query yields no row.
        /// </summary>
        private async Task<long> GetOfflineSalesBackOderCountAsync()
        {
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(@"SELECT COUNT(*) AS intRecordCount
FROM mvwInv_SOBackOrderForOfflineTbl
" + $@"WHERE intInvID = {SearchFilters.intInvID}
" + (SearchFilters.intCustID > 0 ? $"AND intCustID = {SearchFilters.intCustID}\n" : "") + (SearchFilters.intSalManID > 0 ? $"AND intSalManID = {SearchFilters.intSalManID}\n" : "") + (SearchFilters.intWarehouseID > 0 ? $"AND intWarehouseID = {SearchFilters.intWarehouseID}\n" : "") + $@"AND dtSODate BETWEEN '{SearchFilters.dtPeriodFrom:yyyy-MM-dd HH:mm:ss.fff}' AND '{SearchFilters.dtPeriodTo:yyyy-MM-dd HH:mm:ss.fff}'
");

            if (result.IsNullOrEmpty() == false)
            {
                return result.FirstOrDefault().intRecordCount;
            }

            return 0;
        }

        /// <summary>
        /// Selects dtSODate a second time as varTrxDate, then parses that column back into dtSODate
        /// for each row. Page size and page number set LIMIT and OFFSET; for example, page 3 with
        /// 20 per page gives LIMIT 20 OFFSET 40.
        /// </summary>
        private async Task<IEnumerable<ItemSalesBackOrderOutputModel>> GetOfflineSalesBackOderAsync()
        {
            var result = (await OfflineDataHelper.SharedOfflineQueryAsync<ItemSalesBackOrderOutputModel>(@"SELECT dtSODate AS varTrxDate, *
FROM mvwInv_SOBackOrderForOfflineTbl
" + $@"WHERE intInvID = {SearchFilters.intInvID}
" + (SearchFilters.intCustID > 0 ? $"AND intCustID = {SearchFilters.intCustID}\n" : "") + (SearchFilters.intSalManID > 0 ? $"AND intSalManID = {SearchFilters.intSalManID}\n" : "") + (SearchFilters.intWarehouseID > 0 ? $"AND intWarehouseID = {SearchFilters.intWarehouseID}\n" : "") + $@"AND dtSODate BETWEEN '{SearchFilters.dtPeriodFrom:yyyy-MM-dd HH:mm:ss.fff}' AND '{SearchFilters.dtPeriodTo:yyyy-MM-dd HH:mm:ss.fff}'
" + $@"LIMIT {SearchFilters.intCountPerPage}
" + $@"OFFSET {SearchFilters.intCountPerPage * (SearchFilters.intCurrentPageNo - 1)}"));

            foreach (var item in result)
            {
                // Convert.ToDateTime throws on text it cannot parse; that exception reaches the
                // catch block of Search or LoadMoreData.
                item.dtSODate = Convert.ToDateTime(item.varTrxDate);
            }

            return result;
        }
    }
}
