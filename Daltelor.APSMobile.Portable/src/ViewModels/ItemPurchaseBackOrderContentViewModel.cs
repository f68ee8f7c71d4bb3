/*
 * Loads the purchase back-order lines of one stock item and pages through them for display, using
 * one of three sources. The demo app uses a fixed list, an offline server uses SQL queries against
 * a local table, and any other server uses an API post. Search resets to the first page and
 * refills Items, while LoadMoreData moves SearchFilters to the next page and appends the rows it
 * gets. Both methods share SearchFilters, Items, ItemCount and the IsPageSearching flag, which
 * stops two runs from overlapping. The total row count is read from intRecordCount on the first
 * returned row, and it decides whether more pages can be loaded.
 */
using System;
using System.Linq;
using Daltelor.JALDARA.APIModels.InputModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Daltelor.MCore.Helpers;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using Daltelor.APSMobile.Portable.Helper;
using System.Collections.Generic;
using Daltelor.APSMobile.Portable.Models;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemPurchaseBackOrderContentViewModel : SearchPageViewModelBase
    {
        #region Public Properties
        #region Parent VM
        private ItemDetailsPageViewModel _parentVM;
        public ItemDetailsPageViewModel ParentVM
        {
            set => SetProperty(ref _parentVM, value);
            get => _parentVM;
        }
        #endregion

        public bool isAllowedViewPurBO => AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewPOHistory");

        /// <summary>
        /// Copies the flag to the parent view model when one is set, so the parent shows the same
        /// filter state; with no parent, only this view model's flag changes.
        /// </summary>
        public override bool IsFilterApplied
        {
            get => base.IsFilterApplied;
            set
            {
                base.IsFilterApplied = value;

                if (ParentVM != null)
                    ParentVM.IsFilterApplied = value;
            }
        }
        #region IsLoadOnDemandEnabled
        /// <summary>
        /// Is true only while ItemCount is greater than the number of loaded rows; LoadMoreData
        /// will not run unless it is set.
        /// </summary>
        private bool _isLoadOnDemandEnabled;
		public bool IsLoadOnDemandEnabled
		{
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
			get => _isLoadOnDemandEnabled;
        }
        #endregion

        #region Search Filters
        /// <summary>
        /// The default period covers the months from GetMonthFrom(6) to GetMonthTo(1).
        /// </summary>
        private ItemPurchaseBackOrderInputModel _searchFilters = new ItemPurchaseBackOrderInputModel
        {
            dtPeriodFrom = FilterHelper.GetMonthFrom(6),
            dtPeriodTo = FilterHelper.GetMonthTo(1),
        };
        /// <summary>
        /// Search and LoadMoreData change intCurrentPageNo in place. The offline queries read the
        /// item, supplier, period and page-size fields from here.
        /// </summary>
        public ItemPurchaseBackOrderInputModel SearchFilters
        {
            set => SetProperty(ref _searchFilters, value);
            get => _searchFilters;
        }
        #endregion

        #region Items
        /// <summary>
        /// Search and LoadMoreData change this collection in place with Clear and AddRange, so the
        /// count logic in the setter below runs only when a whole new collection is assigned.
        /// </summary>
        private ObservableCollection<ItemPurchaseBackOrderOutputModel> _items = new ObservableCollection<ItemPurchaseBackOrderOutputModel>();
        public ObservableCollection<ItemPurchaseBackOrderOutputModel> Items
        {
            set
            {
                SetProperty(ref _items, value);

                // Example: assigning 20 rows whose first row has intRecordCount 45 sets ItemCount
                // to 45, hides the empty label and turns load-more on, because 45 > 20.
                if (value != null && value.Count > 0)
                {
                    //Set Result Count
                    ItemCount = value.FirstOrDefault().intRecordCount;

                    // Set Empty Label Text
                    IsItemsEmpty = false;

                    // Set Load More
                    IsLoadOnDemandEnabled = ItemCount > value.Count;
                }
                else
                {
                    // A null or empty collection resets the count and the load-more flag and shows
                    // the empty label.
                    ItemCount = 0;
                    IsItemsEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
            }
            get => _items;
        }
        #endregion

        #region Item Count
        private long _itemCount;
        public long ItemCount
        {
            set => SetProperty(ref _itemCount, value);
            get => _itemCount;
        }
        #endregion

        #region IsItemsEmpty
        /// <summary>
        /// Starts as true, so the empty state shows before the first search finishes.
        /// </summary>
        private bool _isItemsEmpty = true;
        public bool IsItemsEmpty
        {
            set => SetProperty(ref _isItemsEmpty, value);
            get => _isItemsEmpty;
        }
        #endregion

        #region IsAllowedToViewData/IsNotAllowedToViewData
        /// <summary>
        /// The demo app always passes; otherwise the current server must grant the
        /// charViewPOHistory right.
        /// </summary>
        public bool IsAllowedToViewData
        {
            get
            {
                //  Always allow for demo
                if (AppHelper.IsDemoApp) return true;

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charViewPOHistory");
            }
        }
        public bool IsNotAllowedToViewData => !IsAllowedToViewData;
        #endregion
        #endregion

        #region Search
        /// <summary>
		/// Search Purchase Back Order List
		/// </summary>
		public async Task Search()
		{
			// Returns without doing anything when the user lacks the right or a search or page
			// load is already running.
			if (IsAllowedToViewData && !IsPageSearching)
			{
				try
				{
					IsPageSearching = true;

					// Clear Item
					Items.Clear();
					ItemCount = 0;
					// Hides the empty label while loading; the finally block sets it again from
					// the final count.
					IsItemsEmpty = false;
					// Going back to page 1 makes the offline query use OFFSET 0 and makes the API
					// return the first page.
					SearchFilters.intCurrentPageNo = 1;

                    IList<ItemPurchaseBackOrderOutputModel> entitys = null;

                    if (AppHelper.IsDemoApp)
                    {
                        entitys = new List<ItemPurchaseBackOrderOutputModel>
                        {
                            new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today,
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
                            },
							new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today,
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
							},
							new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today,
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
							},
							new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today,
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
							},
							new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today.AddDays(1),
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
							},
							new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today.AddDays(1),
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
							},
							new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today.AddDays(1),
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
							},
							new ItemPurchaseBackOrderOutputModel
							{
								dtPODate = DateTime.Today.AddDays(1),
								varTrxNo = "PO1905/0008",
								varSuppNm = "EXAMPLE MOTOR SUPPLIES CO.",
								decTotalAmt = 10500.00m,		
                                decOSQty = 4950.00m,
								decOrderQty = 5000.00m,
								decDeliverQty = 50,
								decUnitPrice = 101.66m
							}
                        };
                        // Putting 8 on the first row lets the shared code below read ItemCount as
                        // 8; with all 8 rows loaded, load-more stays off.
                        entitys.FirstOrDefault().intRecordCount = entitys.Count;
                        ItemCount = entitys.Count;
                    }
                    else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // Gets the first page, then counts every matching row with a separate
                        // query and stores that total on the first row, where the shared code
                        // reads it.
                        var offlineResult = await GetOfflinePurchaseBackOderAsync();
                        
                        // When nothing matches, entitys stays null and the count is set to 0
                        // below.
                        if (!offlineResult.IsNullOrEmpty())
                        {
                            var firstItem = offlineResult.FirstOrDefault();
                            var totalCount = await GetOfflinePurchaseBackOderCountAsync();
                            firstItem.intRecordCount = totalCount;
                            entitys = offlineResult.ToList();
                        }

                    }
                    else
                    {
                        // Get Purchase Back Orders
				        entitys = await ApiHelper.PostAsync<List<ItemPurchaseBackOrderOutputModel>>
				        ("api/v1.0/Inventory/GetItemPurchaseBackOrder",
				         SearchFilters);
                    }

					// The total comes from the first row's intRecordCount, not from the number of
					// rows on this page.
					if (!entitys.IsNullOrEmpty())
					{
						// Add result to list
						Items.AddRange(entitys);

						// Set Result Count
						ItemCount = entitys.FirstOrDefault().intRecordCount;
					}
					else
					{
						ItemCount = 0;
					}
				}
				catch (Exception ex)
				{
					// Logs and shows the error, then zeroes the count so the finally block shows
					// the empty label and turns load-more off.
					ErrorHelper.LogAndAlert("Failed to search for Purchase Back Order of this stock.", ex);
					ItemCount = 0;
				}
				finally
				{
					// Set Empty Label Text
					IsItemsEmpty = ItemCount <= 0;
					// Set Load More
					IsLoadOnDemandEnabled = ItemCount > Items.Count;
					// Cleared last, inside finally, so a failed search still lets later searches
					// run.
					IsPageSearching = false;
				}
			}
		}

        /// <summary>
        /// Gets the next page with the same filters and appends it to Items; ItemCount is not
        /// recalculated, so load-more turns off once Items.Count reaches the total from Search.
        /// </summary>
        public virtual async Task LoadMoreData()
        {
            // The demo app is excluded because its fixed list is complete after Search.
            if (IsAllowedToViewData && IsLoadOnDemandEnabled && IsNotPageSearching && !AppHelper.IsDemoApp)
            {
                //  To remember last page no
                var lastPageNo = SearchFilters.intCurrentPageNo;
                try
                {
                    IsPageSearching = true;

                    // The page number goes up before the fetch, so both sources request the next
                    // page; the catch block sets it back so a retry asks for the same page again.
                    SearchFilters.intCurrentPageNo += 1;

                    IList<ItemPurchaseBackOrderOutputModel> entitys = null;
                    // Offline
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // The offline path does not run the count query again and keeps the total
                        // found by Search.
                        entitys = (await GetOfflinePurchaseBackOderAsync()).ToList();
                    }
                    else
                    {
                        // Get Purchase Back Orders
                         entitys = await ApiHelper.PostAsync<List<ItemPurchaseBackOrderOutputModel>>
                        ("api/v1.0/Inventory/GetItemPurchaseBackOrder",
                        SearchFilters);
                    }
                    // Rows are appended after the ones already loaded; the finally block compares
                    // the new Items.Count with ItemCount.
                    Items.AddRange(entitys);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more data.", ex);

                    // Reset back to last page no
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // Set Load More
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsPageSearching = false;
                }
            }
        }
        #endregion

        // Get Offline Filter Parameters
        private List<object> GetOfflineFilterParameters()
        {
            // The values must follow the order of the placeholders: item id, then the supplier id
            // only when its clause is present, then the period start and end.
            var parameters = new List<object> { SearchFilters.intInvID };

            // A supplier id of 0 or less means no supplier filter; both queries then leave out the
            // matching AND clause, so the placeholder and the value stay in step.
            if (SearchFilters.intSuppID > 0)
                parameters.Add(SearchFilters.intSuppID);

            // The dates are passed as text in yyyy-MM-dd HH:mm:ss.fff form and compared against
            // dtPODate with BETWEEN.
            parameters.Add($"{SearchFilters.dtPeriodFrom:yyyy-MM-dd HH:mm:ss.fff}");
            parameters.Add($"{SearchFilters.dtPeriodTo:yyyy-MM-dd HH:mm:ss.fff}");

            return parameters;
        }

        // Get Offline Purchase Back Order Count
        private async Task<long> GetOfflinePurchaseBackOderCountAsync()
        {
            // Uses the same WHERE clause as the page query but has no LIMIT or OFFSET, so it
            // counts the matching rows across all pages.
            var recordCounts = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(
                    "SELECT COUNT(*) AS intRecordCount\n" +
                    "FROM mvwInv_POBackOrderForOfflineTbl\n" +
                    "WHERE intInvID = ?\n" +
                    $"{(SearchFilters.intSuppID > 0 ? "AND intSuppID = ?\n" : "")}" +
                    "AND dtPODate BETWEEN ? AND ?\n",
                    GetOfflineFilterParameters().ToArray()
                    );

            // When the query returns no row, the count is 0.
            if (!recordCounts.IsNullOrEmpty())
            {
                return recordCounts.FirstOrDefault().intRecordCount;
            }
            else
            {
                return 0;
            }
        }


        // Get Offline Purchase Back Order
        private async Task<IEnumerable<ItemPurchaseBackOrderOutputModel>> GetOfflinePurchaseBackOderAsync()
        {
            // LIMIT and OFFSET are added after the filter values because their placeholders come
            // last in the SQL.
            var parameters = GetOfflineFilterParameters();
            parameters.Add(SearchFilters.intCountPerPage);
            // Example: with 20 rows per page on page 3, OFFSET is 20 × 2 = 40, which returns rows
            // 41 to 60.
            parameters.Add(SearchFilters.intCountPerPage * (SearchFilters.intCurrentPageNo - 1));

			// dtPODate is also selected under the name varTrxDate, so the loop below can build the
			// date from that column.
			var invBalances = await OfflineDataHelper.SharedOfflineQueryAsync<ItemPurchaseBackOrderOutputModel>(
                    "SELECT dtPODate AS varTrxDate, *\n" +
                    "FROM mvwInv_POBackOrderForOfflineTbl\n" +
                    "WHERE intInvID = ?\n" +
                    $"{(SearchFilters.intSuppID > 0 ? "AND intSuppID = ?\n" : "")}" +
                    "AND dtPODate BETWEEN ? AND ?\n" +
                    "LIMIT ?\n" +
                    "OFFSET ?",
                    parameters.ToArray()
                    );

            // Parse PO Date from varTrxDate
            foreach (var invBalance in invBalances)
            {
                // Fills dtPODate from the varTrxDate column; if the conversion fails it throws,
                // and the exception reaches the catch block in Search or LoadMoreData.
                invBalance.dtPODate = Convert.ToDateTime(invBalance.varTrxDate);
            }

            return invBalances;
        }
    }
}
