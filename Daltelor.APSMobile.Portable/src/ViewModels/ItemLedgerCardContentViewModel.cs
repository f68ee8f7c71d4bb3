/*
 * Loads and holds the stock ledger rows for one inventory item, for display inside an item details
 * page. Search picks one of three sources: a fixed in-memory sample when AppHelper.IsDemoApp, a
 * local SQL query when the current server is offline, or a POST of SearchFilters to the inventory
 * API. It then sorts the rows by transaction date and updates ItemCount, IsItemsEmpty and
 * IsLoadOnDemandEnabled. InvID must be set before Search, because its setter copies the id into
 * SearchFilters, which both the offline query and the API call read. Filter state is mirrored up
 * to ParentVM.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemLedgerCardContentViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// The default period uses the same FilterHelper calls (GetMonthFrom(6), GetMonthTo(1))
        /// that the filter page uses for its preset range.
        /// </summary>
        private ItemLedgerListInputModel _searchFilters = new ItemLedgerListInputModel { dtPeriodFrom = FilterHelper.GetMonthFrom(6), dtPeriodTo = FilterHelper.GetMonthTo(1) };
        private ObservableCollection<ItemLedgerListOutputModel> _items = new ObservableCollection<ItemLedgerListOutputModel>();
        private bool _isItemsEmpty = true;
        private long _invID;
        private ItemDetailsPageViewModel _parentVM;
        private bool _isLoadOnDemandEnabled;
        private bool _isFirstTimeLoad;
        /// <summary>
        /// Total number of records reported by the source in the first row's intRecordCount, which
        /// can be larger than the number of rows loaded; comparing it with Items.Count drives
        /// load-on-demand.
        /// </summary>
        private long _itemCount;

        #region "SimpleBindingProperties"

        /// <summary>
        /// Also pushes the value to ParentVM so the details page reflects the filter state; with no
        /// parent, only the base value changes.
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

        /// <summary>
        /// The setter writes the id into the current SearchFilters object; if SearchFilters is
        /// replaced later, the new object carries the id only after InvID is set again.
        /// </summary>
        public long InvID
        {
            get => _invID;
            set
            {
                SetProperty(ref _invID, value);
                SearchFilters.intInvID = value;
            }
        }

        public ItemDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        public bool IsLoadOnDemandEnabled
        {
            get => this._isLoadOnDemandEnabled;
            set => this.SetProperty<bool>(ref this._isLoadOnDemandEnabled, value);
        }

        public bool IsFirstTimeLoad
        {
            get => this._isFirstTimeLoad;
            set => this.SetProperty<bool>(ref this._isFirstTimeLoad, value);
        }
        #endregion

        #region Input_Models

        public ItemLedgerListInputModel SearchFilters
        {
            get => this._searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }
        #endregion

        #region Output_Models
        /// <summary>
        /// Assigning a collection recomputes the derived flags from its first row. For example, 9
        /// demo rows with intRecordCount 9 give ItemCount 9 and no load-on-demand (9 &gt; 9 is
        /// false); a server reporting 50 with 20 rows loaded turns load-on-demand on.
        /// </summary>
        public ObservableCollection<ItemLedgerListOutputModel> Items
        {
            get => this._items;
            set
            {
                SetProperty(ref this._items, value);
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
            get => this._itemCount;
            set => this.SetProperty(ref this._itemCount, value);
        }

        public bool IsItemsEmpty
        {
            get => this._isItemsEmpty;
            set => SetProperty(ref this._isItemsEmpty, value);
        }
        #endregion

        /// <summary>
        /// A fire-and-forget entry point for the view; Search catches its own exceptions, so none
        /// escape this async void.
        /// </summary>
        public async void LoadData()
        {
            await Search();
        }

        public async Task Search()
        {
            // Re-entrancy guard: a call made while a search is running returns at once rather than
            // waiting for that search.
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;
                // Hides the empty state while loading; the finally block recomputes it.
                IsItemsEmpty = false;
                // True only for the first search, because IsLoaded becomes true in the finally
                // block.
                IsFirstTimeLoad = IsPageSearching && !IsLoaded;

                ItemCount = 0;
                // Clears in place, so the view empties before the fetch completes.
                Items?.Clear();

                IList<ItemLedgerListOutputModel> data = null;
                if (AppHelper.IsDemoApp)
                {
                    data = new ObservableCollection<ItemLedgerListOutputModel>()
                    {
                        new ItemLedgerListOutputModel
                        {
                            charType = "BF",
                            varTrxType = "Balance B/F",
                            intTrxNo = 0,
                            varTrxNo = null,
                            decOrderQty = null,
                            varCustNm = null,
                            decBalance = 9990.00m,
                            dtTrxDate = new DateTime(1998, 06, 23)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "DF",
                            varTrxType = "DF",
                            intTrxNo = 1001,
                            varTrxNo = "001001",
                            decOrderQty = 99.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 20.00m,
                            dtTrxDate = new DateTime(1998, 06, 23)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "FADJ",
                            varTrxType = "FADJ",
                            intTrxNo = 1003,
                            varTrxNo = "001003",
                            decOrderQty = 9990.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 9987.00m,
                            dtTrxDate = new DateTime(1998, 06, 24)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "FADJ",
                            varTrxType = "FADJ",
                            intTrxNo = 1014,
                            varTrxNo = "001014",
                            decOrderQty = 80.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 10.00m,
                            dtTrxDate = new DateTime(1998, 06, 24)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "DF",
                            varTrxType = "DF",
                            intTrxNo = 1009,
                            varTrxNo = "001009",
                            decOrderQty = 5.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 666.00m,
                            dtTrxDate = new DateTime(1998, 06, 23)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "FADJ",
                            varTrxType = "FADJ",
                            intTrxNo = 1014,
                            varTrxNo = "001014",
                            decOrderQty = 80.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 10.00m,
                            dtTrxDate = new DateTime(1998, 06, 24)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "DF",
                            varTrxType = "DF",
                            intTrxNo = 1009,
                            varTrxNo = "001009",
                            decOrderQty = 5.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 666.00m,
                            dtTrxDate = new DateTime(1998, 06, 23)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "FADJ",
                            varTrxType = "FADJ",
                            intTrxNo = 1014,
                            varTrxNo = "001014",
                            decOrderQty = 80.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 10.00m,
                            dtTrxDate = new DateTime(1998, 06, 24)
                        },
                        new ItemLedgerListOutputModel
                        {
                            charType = "DF",
                            varTrxType = "DF",
                            intTrxNo = 1009,
                            varTrxNo = "001009",
                            decOrderQty = 5.00m,
                            varCustNm = "ABC Sdn. Bhd",
                            decBalance = 666.00m,
                            dtTrxDate = new DateTime(1998, 06, 23)
                        }
                    };
                    // Demo data stamps the total on its first row, as the server would; here it is
                    // 9.
                    data.FirstOrDefault().intRecordCount = data.Count;
                }
                else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    // The offline query returns every row for the item with no paging, so the row
                    // count is the total.
                    data = await GetOfflineLedgerCardAsync();
                    if (data != null && data.Count > 0)
                        data.FirstOrDefault().intRecordCount = data.Count;
                }
                else
                {
                    // Online, the server supplies intRecordCount on the rows it returns.
                    data = await ApiHelper.PostAsync<List<ItemLedgerListOutputModel>>("api/v1.0/Inventory/GetItemLedgerList", SearchFilters);
                }

                if (data != null && data.Count > 0)
                {
                    // Items was cleared above, so after AddRange it holds just this result.
                    Items.AddRange(data);
                    // Assigning a new, date-sorted collection runs the Items setter. That setter
                    // reads intRecordCount from the sorted first row, which in demo and offline
                    // mode may not be the row that carries the total.
                    Items = new ObservableCollection<ItemLedgerListOutputModel>(Items.OrderBy(x => x.dtTrxDate).ToList());
                    // Restores the total from the unsorted data's first row, the row stamped above
                    // or by the server.
                    ItemCount = data.FirstOrDefault().intRecordCount;
                }
                else
                {
                    ItemCount = 0;
                }
            }
            catch (Exception ex)
            {
                // Logged and shown to the user; the finally block still resets the flags.
                ErrorHelper.LogAndAlert("Failed to search for Ledger Card of this stock.", ex);
            }
            finally
            {
                // Runs on both success and failure. After a failure ItemCount is 0 from the
                // earlier reset, so the page shows empty with load-on-demand off.
                IsItemsEmpty = ItemCount <= 0;
                IsLoadOnDemandEnabled = ItemCount > Items.Count;
                IsPageSearching = false;
                IsFirstTimeLoad = false;
                IsLoaded = true;
            }
        }

        /// <summary>
        /// The parameterised query binds SearchFilters.intInvID to the single ?. It also returns
        /// dtTrxDate and dtCreatedDate again under the column names dtTrxDateString and
        /// dtCreatedDateString.
        /// </summary>
        private async Task<List<ItemLedgerListOutputModel>> GetOfflineLedgerCardAsync()
        {
            return await Helper.OfflineDataHelper.SharedOfflineQueryAsync<ItemLedgerListOutputModel>("SELECT *\n" +
                    ", dtTrxDate AS dtTrxDateString\n" +
                    ", dtCreatedDate AS dtCreatedDateString\n" +
                    "FROM mvwInv_StockLedgerForOfflineTbl\n" +
                    "WHERE intInvID = ?", SearchFilters.intInvID);
        }
    }
}
