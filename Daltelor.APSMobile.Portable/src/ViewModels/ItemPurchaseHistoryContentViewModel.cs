/*
 * Loads and pages the purchase history of one inventory item. Rows come from fixed sample rows in
 * demo mode, from a local offline table when the current server is offline, and from a web API
 * otherwise. Search resets to page 1, clears the list and fetches the first page. LoadMoreData
 * then appends later pages while the total count is larger than the number of rows held. The total
 * travels in intRecordCount of the first returned row, and ItemCount, IsItemsEmpty and
 * IsLoadOnDemandEnabled are derived from it after each fetch. IsPageSearching makes a call that
 * arrives during a fetch return without doing anything.
 */
using Daltelor.APSMobile.Portable.Helper;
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
    public class ItemPurchaseHistoryContentViewModel : SearchPageViewModelBase
    {
        private ItemDetailsPageViewModel _parentVM;
        /// <summary>
        /// The default period comes from FilterHelper with arguments 6 and 1. Paging fields keep
        /// their defaults until Search sets the page number.
        /// </summary>
        private ItemPurchaseHistoryInputModel _searchFilters = new ItemPurchaseHistoryInputModel
        {
            dtPeriodFrom = FilterHelper.GetMonthFrom(6),
            dtPeriodTo = FilterHelper.GetMonthTo(1)
        };
        private ObservableCollection<ItemPurchaseHistoryOutputModel> _items = new ObservableCollection<ItemPurchaseHistoryOutputModel>();
        private bool _isLoadOnDemandEnabled;
        private long _itemCount;
        private bool _isItemsEmpty = true;

        public ItemDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        /// <summary>
        /// Runs the same demo-or-access-right check as IsAllowedToViewData, and reads it again on
        /// every access.
        /// </summary>
        public bool isAllowedViewPurHist => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewStockInHistory");

        public override bool IsFilterApplied
        {
            get => base.IsFilterApplied;
            // Mirrors the flag into the parent page's view model when one is attached. With no
            // parent, only the base value changes.
            set { base.IsFilterApplied = value; if (this.ParentVM != null) this.ParentVM.IsFilterApplied = value; }
        }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public ItemPurchaseHistoryInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        public ObservableCollection<ItemPurchaseHistoryOutputModel> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);

                // The total comes from the first row, not from the list size. For example, 8 rows
                // whose first intRecordCount is 20 give ItemCount 20, and load-on-demand turns on
                // because 20 > 8. Search and LoadMoreData change the existing collection with
                // Clear and AddRange, which does not run this setter, so they set these flags
                // themselves.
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
            // Demo mode skips the access-right lookup entirely. The value is not cached, so a
            // change of server or rights shows on the next read.
            get => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewStockInHistory");
        }

        public bool IsNotAllowedToViewData
        {
            get => !IsAllowedToViewData;
        }

        public async Task Search()
        {
            // Searching while a fetch is in progress, or without the access right, does nothing.
            if (IsAllowedToViewData && !IsPageSearching)
            {
                try
                {
                    IsPageSearching = true;
                    // Hides the empty state during loading. The finally block sets the real value
                    // once ItemCount is known.
                    IsItemsEmpty = false;
                    ItemCount = 0;
                    Items.Clear();
                    // Resets to page 1 before any source is queried. This makes the offline OFFSET
                    // zero and makes the API request the first page.
                    SearchFilters.intCurrentPageNo = 1;

                    IList<ItemPurchaseHistoryOutputModel> items;
                    if (AppHelper.IsDemoApp)
                    {
                        items = new List<ItemPurchaseHistoryOutputModel>
                        {
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today,               varTrxNo = "SO1907-0001",    varSuppNm = "LBFORCE KL",    decUnitPrice = 500, decOrderQty = 25 },
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today,               varTrxNo = "SO1907-0001",    varSuppNm = "ULSAN",         decUnitPrice = 500, decOrderQty = 5 },
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today,               varTrxNo = "SO1907-0001",    varSuppNm = "ABC Customer",  decUnitPrice = 400, decOrderQty = 4 },
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today,               varTrxNo = "SO1907-0001",    varSuppNm = "LBFORCE KL",    decUnitPrice = 500, decOrderQty = 5 },
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today.AddDays(1),    varTrxNo = "SO1907-0001",    varSuppNm = "LBFORCE KL",    decUnitPrice = 500, decOrderQty = 25 },
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today.AddDays(1),    varTrxNo = "SO1907-0001",    varSuppNm = "ULSAN",         decUnitPrice = 500, decOrderQty = 5 },
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today.AddDays(1),    varTrxNo = "SO1907-0001",    varSuppNm = "ABC Customer",  decUnitPrice = 400, decOrderQty = 4 },
                            new ItemPurchaseHistoryOutputModel{ dtTrxDate = DateTime.Today.AddDays(1),    varTrxNo = "SO1907-0001",    varSuppNm = "LBFORCE KL",    decUnitPrice = 500, decOrderQty = 5 }
                        };
                        // Stamps the total on the first row, as the other sources do. Because the
                        // total equals the 8 rows held, load-on-demand ends up off, and
                        // LoadMoreData also refuses to run in demo mode.
                        items.FirstOrDefault().intRecordCount = items.Count;
                        this.ItemCount = items.Count;
                    }
                    else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        items = await GetOfflinePurchaseHistoryAsync();
                        // The offline page query returns no total, so a separate COUNT query with
                        // the same filters supplies it. For example, a page of 20 rows and a count
                        // of 53 yield ItemCount 53.
                        if(!items.IsNullOrEmpty())
                        {
                            var firstItem = items.FirstOrDefault();
                            var itemCount = await GetOfflinePurchaseHistoryCountAsync();
                            firstItem.intRecordCount = itemCount;
                        }
                    }
                    else
                    {
                        items = await ApiHelper.PostAsync<List<ItemPurchaseHistoryOutputModel>>("api/v1.0/Inventory/GetItemPurchaseHistory", this.SearchFilters);
                    }

                    // A null or empty result leaves Items cleared and sets the total to zero.
                    if (!items.IsNullOrEmpty())
                    {
                        this.Items.AddRange(items);
                        this.ItemCount = items.FirstOrDefault().intRecordCount;
                    }
                    else
                    {
                        this.ItemCount = 0;
                    }
                }
                catch (Exception ex)
                {
                    // A failure zeroes the count, so the finally block shows the empty state and
                    // disables load-on-demand.
                    ErrorHelper.LogAndAlert("Failed to search for Purchase History of this stock.", ex);
                    this.ItemCount = 0;
                }
                finally
                {
                    // Runs on success and on failure alike, so IsPageSearching is always released.
                    // With ItemCount 53 and 20 rows held, the list is not empty and load-on-demand
                    // is enabled.
                    this.IsItemsEmpty = ItemCount <= 0;
                    this.IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsPageSearching = false;
                }
            }
        }

        public virtual async Task LoadMoreData()
        {
            // Demo mode is excluded because its sample rows are all added by Search.
            if (IsAllowedToViewData && this.IsLoadOnDemandEnabled && IsNotPageSearching && !AppHelper.IsDemoApp)
            {
                // Kept so that a failed fetch restores the page number, and the next call asks for
                // the same page again.
                long lastPageNo = SearchFilters.intCurrentPageNo;
                try
                {
                    IsPageSearching = true;

                    // Advanced before fetching, because both the offline OFFSET and the API
                    // request read intCurrentPageNo.
                    SearchFilters.intCurrentPageNo += 1;

                    IList<ItemPurchaseHistoryOutputModel> items = null;
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        items = await GetOfflinePurchaseHistoryAsync();
                    }
                    else
                    {
                        items = await ApiHelper.PostAsync<List<ItemPurchaseHistoryOutputModel>>("api/v1.0/Inventory/GetItemPurchaseHistory", this.SearchFilters);
                    }
                    // Rows are appended after the existing ones. ItemCount is left as Search set
                    // it, so the total from the first page governs all later paging.
                    Items.AddRange(items);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more data.", ex);
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // With a total of 53 and 20 rows per page, 40 rows held keeps loading on (40 <
                    // 53). After the third page, 53 rows turn it off.
                    this.IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Counts offline rows that match the same filters as GetOfflinePurchaseHistoryAsync. A
        /// supplier or warehouse ID of zero or less drops that clause. Each optional parameter must
        /// be added in the same order as its ? placeholder, otherwise values bind to the wrong
        /// column. Returns 0 when the query yields no row.
        /// </summary>
        private async Task<long> GetOfflinePurchaseHistoryCountAsync()
        {
            var sql = $"SELECT COUNT(*) AS intRecordCount" + Environment.NewLine +
                      $"FROM mvwInv_PurHistoryForOfflineTbl" + Environment.NewLine +
                      $"WHERE intInvID = ?" + Environment.NewLine +
                      (SearchFilters.intSuppID > 0 ? $"AND intSuppID = ?" + Environment.NewLine : "") +
                      (SearchFilters.intWarehouseID > 0 ? $"AND intWarehouseID = ?" + Environment.NewLine : "") +
                      $"AND dtTrxDate BETWEEN ? AND ?" + Environment.NewLine;

            var parameters = new List<object> { SearchFilters.intInvID };
            if (SearchFilters.intSuppID > 0) parameters.Add(SearchFilters.intSuppID);
            if (SearchFilters.intWarehouseID > 0) parameters.Add(SearchFilters.intWarehouseID);
            // Both period bounds are bound as strings in a fixed yyyy-MM-dd HH:mm:ss.fff layout,
            // not as DateTime values.
            parameters.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", SearchFilters.dtPeriodFrom));
            parameters.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", SearchFilters.dtPeriodTo));

            var items = await OfflineDataHelper.SharedOfflineQueryAsync<Models.RecordCount>(sql, parameters.ToArray());

            if (!items.IsNullOrEmpty())
            {
                return items.FirstOrDefault().intRecordCount;
            }
            return 0;
        }
        /// <summary>
        /// Reads one page of offline rows using the same filter and parameter order as the count
        /// query, plus LIMIT and OFFSET. dtTrxDate is also selected under the name varTrxDate, and
        /// the loop below turns that copy back into dtTrxDate.
        /// </summary>
        private async Task<List<ItemPurchaseHistoryOutputModel>> GetOfflinePurchaseHistoryAsync()
        {
            var sql = $"SELECT dtTrxDate AS varTrxDate, *" + Environment.NewLine +
                      $"FROM mvwInv_PurHistoryForOfflineTbl" + Environment.NewLine +
                      $"WHERE intInvID = ?" + Environment.NewLine +
                      (SearchFilters.intSuppID > 0 ? $"AND intSuppID = ?" + Environment.NewLine : "") +
                      (SearchFilters.intWarehouseID > 0 ? $"AND intWarehouseID = ?" + Environment.NewLine : "") +
                      $"AND dtTrxDate BETWEEN ? AND ?" + Environment.NewLine +
                      $"LIMIT ?" + Environment.NewLine +
                      $"OFFSET ?";

            var parameters = new List<object> { SearchFilters.intInvID };
            if (SearchFilters.intSuppID > 0) parameters.Add(SearchFilters.intSuppID);
            if (SearchFilters.intWarehouseID > 0) parameters.Add(SearchFilters.intWarehouseID);
            parameters.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", SearchFilters.dtPeriodFrom));
            parameters.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", SearchFilters.dtPeriodTo));
            parameters.Add(SearchFilters.intCountPerPage);
            // The offset skips all earlier pages. For example, 20 per page on page 3 gives LIMIT
            // 20 OFFSET 40.
            parameters.Add(SearchFilters.intCountPerPage * (SearchFilters.intCurrentPageNo - 1));

            var items = await OfflineDataHelper.SharedOfflineQueryAsync<ItemPurchaseHistoryOutputModel>(sql, parameters.ToArray());

            foreach (var item in items)
            {
                // Fills dtTrxDate from the varTrxDate copy of the same column, using
                // Convert.ToDateTime.
                item.dtTrxDate = Convert.ToDateTime(item.varTrxDate);
            }

            return items;
        }
    }
}
