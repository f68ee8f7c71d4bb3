/*
 * Searches inventory inside a popup, pages through the results and lets the user pick one row,
 * then closes the popup with that row still in SelectedItem. Search resets paging and loads the
 * first page from one of three sources: a built-in demo list, a local offline table when the
 * current server is an offline one, or the inventory listing API, which receives SearchFilters as
 * the request body. LoadMoreData appends later pages by advancing SearchFilters.intCurrentPageNo
 * and rolls that number back if a load fails. Both methods take the overall total from the first
 * returned row, keep it in ItemCount, and allow load-on-demand only while fewer rows are shown
 * than that total. IsPageSearching stops a second load from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class AddItemPageViewModel : SearchPageViewModelBase
    {
        #region Commands
        /// <summary>
        /// Created in InitCommands, which the constructor calls, so it is set before any binding
        /// reads it.
        /// </summary>
        public ICommand AddToOrderCommand { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// Read again on every access, so switching the current server changes where the next
        /// Search or LoadMoreData gets its rows.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        /// <summary>
        /// True only while the total reported for the search is larger than the number of rows
        /// already in Items; LoadMoreData returns at once when this is false.
        /// </summary>
        private bool _isLoadOnDemandEnabled = false;
        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value, nameof(IsLoadOnDemandEnabled));
        }

        /// <summary>
        /// Set to true only after a row has been chosen, just before the popup is closed.
        /// </summary>
        private bool _hasItemSelected = false;
        public bool HasItemSelected
        {
            get => _hasItemSelected;
            set => SetProperty(ref _hasItemSelected, value, nameof(HasItemSelected));
        }

        /// <summary>
        /// Sent as-is to the API, and read by the offline queries for the page number, page size,
        /// keywords and per-column filters. Search resets the page number to 1 and LoadMoreData
        /// advances it.
        /// </summary>
        private InventoryListingInputModel _searchFilters = new InventoryListingInputModel();
        public InventoryListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value, nameof(SearchFilters));
        }

        /// <summary>
        /// OnAddToOrderCommand checks this for null to decide whether to close the popup or show a
        /// toast.
        /// </summary>
        private InventoryListingOutputModel _selectedItem = null;
        public InventoryListingOutputModel SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value, nameof(SelectedItem));
        }

        private ObservableCollection<InventoryListingOutputModel> _items = new ObservableCollection<InventoryListingOutputModel>();
        public ObservableCollection<InventoryListingOutputModel> Items
        {
            get => _items;
            // Assigning a new collection also recomputes the count and flags. Search and
            // LoadMoreData change the existing collection in place, so this setter does not run
            // for them and they set those values themselves.
            set
            {
                SetProperty(ref _items, value, nameof(Items));
                // A null or empty list gives a count of zero, marks the list empty and turns off
                // load-on-demand.
                if (value.IsNullOrEmpty())
                {
                    ItemCount = 0;
                    IsItemsEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
                else
                {
                    // Follows the rule used throughout this class: the first row carries the total
                    // for the whole search, not just for this page.
                    ItemCount = value.FirstOrDefault().intRecordCount;
                    IsItemsEmpty = false;
                    // For example, a total of 45 with 20 rows loaded enables further loading, and
                    // 20 of 20 does not.
                    IsLoadOnDemandEnabled = ItemCount > value.Count;
                }
            }
        }

        /// <summary>
        /// The total number of matching rows across all pages, not the number currently in Items.
        /// </summary>
        private long _itemCount = 0;
        public long ItemCount
        {
            get => _itemCount;
            set => SetProperty(ref _itemCount, value, nameof(ItemCount));
        }

        /// <summary>
        /// Search sets this to false while it runs, so an "empty" state is not shown during
        /// loading, and works out the real value in finally.
        /// </summary>
        private bool _isItemsEmpty;
        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => SetProperty(ref _isItemsEmpty, value, nameof(IsItemsEmpty));
        }
        #endregion

        #region Constructors
        public AddItemPageViewModel()
        {
            InitCommands();
        }

        protected override void InitCommands()
        {
            // The can-execute check comes from the base class. OnAddToOrderCommand re-queries it
            // around its busy period.
            AddToOrderCommand = new Command(OnAddToOrderCommand, CanExecute);
        }
        #endregion

        #region Methods
        /// <summary>
        /// async void is needed to fit the base command handler signature; Search catches its own
        /// exceptions.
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
        /// Starts a new search from page 1 and replaces whatever is shown. The demo check comes
        /// first, then the offline or online source.
        /// </summary>
        public virtual async Task Search()
        {
            // Skips the call if any search or page load is already running, so two loads never add
            // to Items at the same time.
            if (IsPageSearching) return;
            IsPageSearching = true;
            IsLoadOnDemandEnabled = false;
            // Items is cleared in place, not replaced, so the Items setter does not run. The count
            // and flags are reset by hand on the lines around it.
            Items.Clear();
            ItemCount = 0;
            IsItemsEmpty = false;
            // Pages are numbered from 1. The offline queries turn this into a LIMIT offset of
            // (page − 1) × intCountPerPage.
            SearchFilters.intCurrentPageNo = 1;

            try
            {
                // In the demo app the fixed list below is shown and no server or local data is
                // read.
                if (AppHelper.IsDemoApp)
                {
                    var inventoryDemoModel = new List<InventoryListingOutputModel>
                    {
                        new InventoryListingOutputModel
                        {
                            intCountInCart = 1,
                            intInvID = 10000249,
                            charItemCode = "PC42000A",
                            varBrandNm = "OTH",
                            blnContainImg = true,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "P/WINDOW REGULATOR ASSY LH",
                            varModel = "MCAR",
                            decQtyOnHand = 10,
                            decListPrice = (decimal)123.45
                        },
                        new InventoryListingOutputModel
                        {
                            intCountInCart = 1,
                            intInvID = 10000250,
                            charItemCode = "PC420301",
                            varBrandNm = "OTH",
                            blnContainImg = true,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "FACE FR BUMPER",
                            varModel = "LMST",
                            decQtyOnHand = 20,
                            decListPrice = (decimal)3453.45
                        },
                        new InventoryListingOutputModel
                        {
                            intCountInCart = 1,
                            intInvID = 10000251,
                            charItemCode = "PC420303",
                            varBrandNm = "OTH",
                            blnContainImg = true,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "REINF,RR BUMPER",
                            varModel = "M24 UK",
                            decQtyOnHand = 30,
                            decListPrice = (decimal)6673.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000252,
                            charItemCode = "PC420304",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "GARNISH LICENCE",
                            varModel = "M21 AUSTRALIA",
                            decQtyOnHand = 20,
                            decListPrice = (decimal)44443.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000253,
                            charItemCode = "PC420307",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "SPACER B KIT ss",
                            varModel = "PF41V6 xx",
                            decQtyOnHand = 5,
                            decListPrice = (decimal)43.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000254,
                            charItemCode = "PC420309",
                            varBrandNm = "OTH",
                            blnContainImg = true,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "BRACKET B",
                            varModel = "PF41V6",
                            decQtyOnHand = 85,
                            decListPrice = (decimal)5.05
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000255,
                            charItemCode = "PC420310",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "REINFORCEMENT REAR BUMPER",
                            varModel = "LM CC#3",
                            decQtyOnHand = 41,
                            decListPrice = (decimal)13.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000256,
                            charItemCode = "PC420311",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "NUT,RR STEP CYL",
                            varModel = "M27 ALL",
                            decQtyOnHand = 12,
                            decListPrice = 12.40m
                        }
                        ,
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000251,
                            charItemCode = "PC420312",
                            varBrandNm = "OTH",
                            blnContainImg = true,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "REINF,RR BUMPER",
                            varModel = "M24 UK",
                            decQtyOnHand = 30,
                            decListPrice = (decimal)6673.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000252,
                            charItemCode = "PC420313",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "GARNISH LICENCE",
                            varModel = "M21 AUSTRALIA",
                            decQtyOnHand = 20,
                            decListPrice = (decimal)44443.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000253,
                            charItemCode = "PC420314",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "SPACER B KIT ss",
                            varModel = "PF41V6 xx",
                            decQtyOnHand = 5,
                            decListPrice = (decimal)43.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000254,
                            charItemCode = "PC420315",
                            varBrandNm = "OTH",
                            blnContainImg = true,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "BRACKET B",
                            varModel = "PF41V6",
                            decQtyOnHand = 85,
                            decListPrice = (decimal)5.05
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000255,
                            charItemCode = "PC420316",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "REINFORCEMENT REAR BUMPER",
                            varModel = "LM CC#3",
                            decQtyOnHand = 41,
                            decListPrice = (decimal)13.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000256,
                            charItemCode = "PC420317",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "NUT,RR STEP CYL",
                            varModel = "M27 ALL",
                            decQtyOnHand = 12,
                            decListPrice = 12.40m
                        }
                        ,
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000252,
                            charItemCode = "PC420313",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "GARNISH LICENCE",
                            varModel = "M21 AUSTRALIA",
                            decQtyOnHand = 20,
                            decListPrice = (decimal)44443.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000253,
                            charItemCode = "PC420314",
                            varBrandNm = "OTH",
                            blnContainImg = false,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "SPACER B KIT ss",
                            varModel = "PF41V6 xx",
                            decQtyOnHand = 5,
                            decListPrice = (decimal)43.45
                        },
                        new InventoryListingOutputModel
                        {
                            intInvID = 10000254,
                            charItemCode = "PC420315",
                            varBrandNm = "OTH",
                            blnContainImg = true,
                            varImgUrl = "https://www.partsshop.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                            varDesc = "BRACKET B",
                            varModel = "PF41V6",
                            decQtyOnHand = 85,
                            decListPrice = (decimal)5.05
                        },
                    };
                    // The total is written onto the first row so the list follows the same
                    // first-row-carries-the-total rule as API results. The list has 17 entries, so
                    // the total is 17.
                    inventoryDemoModel.FirstOrDefault().intRecordCount = inventoryDemoModel.Count;
                    ItemCount = inventoryDemoModel.Count;
                    Items.AddRange(inventoryDemoModel);
                    // Returning here still runs finally. With ItemCount 17 and 17 rows,
                    // load-on-demand stays off and IsItemsEmpty is false. LoadMoreData also
                    // refuses to run in the demo app.
                    return;
                }

                // Offline, the total is counted first. If nothing matches, the row query is
                // skipped, ItemCount stays 0, and finally marks the list empty.
                if (IsOfflineMode)
                {
                    var count = await GetOfflineInventoryCountAsync();
                    if (count > 0)
                    {
                        var result = await GetOfflineInventoryAsync();
                        if (!result.IsNullOrEmpty())
                        {
                            // The counted total is placed on the first row so these rows match the
                            // API convention that the first row carries the total.
                            result.FirstOrDefault().intRecordCount = count;
                            ItemCount = count;
                            Items.AddRange(result);
                        }
                    }
                }
                else
                {
                    // SearchFilters, with intCurrentPageNo now 1, is posted as the body. The total
                    // comes back on the first row of the result.
                    var result = await ApiHelper.PostAsync<List<InventoryListingOutputModel>>("api/v1.0/Inventory/GetInventoryListing", SearchFilters);
                    if (!result.IsNullOrEmpty())
                    {
                        Items.AddRange(result);
                        ItemCount = result.FirstOrDefault().intRecordCount;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in Items. finally still works out the flags
                // from whatever ItemCount and Items now hold.
                ErrorHelper.LogAndAlert("Failed to search for inventory.", ex);
            }
            finally
            {
                // Runs on every path, including the early demo return and failures, so the flags
                // always match the current count and rows.
                IsLoadOnDemandEnabled = ItemCount > Items.Count;
                IsItemsEmpty = ItemCount <= 0;
                // Cleared last, so a new search or page load can only start once the flags above
                // are up to date.
                IsPageSearching = false;
            }
        }

        /// <summary>
        /// Adds the next page to Items without clearing it, using the same filters and source as
        /// the last Search. It is meant to be called when the list asks for more rows.
        /// </summary>
        public virtual async Task LoadMoreData()
        {
            // Does nothing once all rows are loaded, while any load is running, or in the demo
            // app.
            if (!IsLoadOnDemandEnabled || IsPageSearching || AppHelper.IsDemoApp) return;
            // Saved so that a failed page load does not leave the page number one ahead of the
            // rows actually shown.
            var lastPageNo = SearchFilters.intCurrentPageNo;

            try
            {
                IsPageSearching = true;
                // For example, after Search (page 1) the first call asks for page 2, which offline
                // means LIMIT intCountPerPage, intCountPerPage.
                SearchFilters.intCurrentPageNo++;

                // The offline path adds the same search conditions it used for the count, so pages
                // line up with ItemCount. ItemCount is not recomputed here.
                IList<InventoryListingOutputModel> result;
                if (IsOfflineMode)
                {
                    result = await GetOfflineInventoryAsync();
                }
                else
                {
                    result = await ApiHelper.PostAsync<List<InventoryListingOutputModel>>("api/v1.0/Inventory/GetInventoryListing", SearchFilters);
                }
                Items.AddRange(result);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load more inventory.", ex);
                // Restoring the page number means the next call asks for the same page again
                // instead of skipping it.
                SearchFilters.intCurrentPageNo = lastPageNo;
            }
            finally
            {
                // Once the rows shown reach the total from Search, further loading is turned off.
                // For example, a total of 45 with pages of 20 stops after the third page (60 ≥
                // 45).
                IsLoadOnDemandEnabled = ItemCount > Items.Count;
                IsPageSearching = false;
            }
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Runs from AddToOrderCommand. It closes the popup only when a row is selected, and
        /// otherwise only shows a toast.
        /// </summary>
        private async void OnAddToOrderCommand()
        {
            try
            {
                IsPageBusy = true;
                // Re-queries can-execute after IsPageBusy changes, so the button state follows the
                // busy period. The finally block does the same when it ends.
                CommandHelper.RefreshCommandCanExecute(AddToOrderCommand);
                if (SelectedItem != null)
                {
                    // Set before the popup is popped, so it is already true by the time the pop
                    // finishes.
                    HasItemSelected = true;
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    // The popup stays open so the user can pick a row and try again.
                    DependencyService.Get<IToastMessageService>().LongAlert("Please select an item to add.");
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to add item.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(AddToOrderCommand);
            }
        }

        /// <summary>
        /// Returns the number of offline rows that match the current keywords and filters, or 0
        /// when the query returns no rows.
        /// </summary>
        private async Task<long> GetOfflineInventoryCountAsync()
        {
            // The count uses the same conditions as the row query, so the total matches the rows
            // that paging can load.
            var args = new List<object>();
            var conditions = GetOfflineSearchConditions(args);
            // The conditions string and args are filled by the same call, so each ? placeholder
            // lines up with its value in order.
            var count = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>("SELECT COUNT(*) AS intRecordCount\n" +
                                                                                    "FROM mvwInv_StockForOfflineTbl\n" +
                                                                                    "WHERE\n" +
                                                                                    "blnIsDelete LIKE 'FALSE'\n" +
                                                                                    "AND intInvID NOT LIKE '1'\n" +
                                                                                    conditions,
                                                                                    args.ToArray());

            // A null or empty result gives 0, which makes Search skip the row query.
            return count?.Count > 0 ? count.FirstOrDefault().intRecordCount : 0;
        }

        /// <summary>
        /// Gets one page of offline rows ordered by charItemCode. The page offset is
        /// (intCurrentPageNo − 1) × intCountPerPage, so page 3 with 20 per page gives LIMIT 40, 20.
        /// </summary>
        private async Task<List<InventoryListingOutputModel>> GetOfflineInventoryAsync()
        {
            string query;
            var args = new List<object>();
            // With no keywords and no filter applied, the query has no placeholders and args stays
            // empty.
            if (string.IsNullOrWhiteSpace(SearchFilters.varKeywords) && !IsFilterApplied)
            {
                query = "SELECT *\n" +
                        "FROM mvwInv_StockForOfflineTbl s\n" +
                        "WHERE\n" +
                        "blnIsDelete LIKE 'FALSE'\n" +
                        "AND intInvID NOT LIKE '1'\n" +
                        "ORDER BY s.charItemCode\n" +
                        string.Format("LIMIT {0}, {1}", (SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage, SearchFilters.intCountPerPage);
            }
            else
            {
                // Adds the same conditions as the count query and puts their values into args in
                // placeholder order. Each condition ends with a newline, so the next AND starts on
                // its own line.
                string keywords = GetOfflineSearchConditions(args);

                query = "SELECT *\n" +
                        "FROM mvwInv_StockForOfflineTbl \n" +
                        "WHERE\n" +
                        "blnIsDelete LIKE 'FALSE'\n" +
                        $"{keywords}" +
                        "AND intInvID NOT LIKE '1'\n" +
                        "ORDER BY charItemCode\n" +
                        string.Format("LIMIT {0}, {1}", (SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage, SearchFilters.intCountPerPage);
            }

            // args must be passed in the same order the conditions were added, or values would be
            // bound to the wrong placeholders.
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<InventoryListingOutputModel>(query, args.ToArray());
            return result;
        }

        /// <summary>
        /// The conditions that the count and the row query share. The keywords are joined with
        /// OR, as in the inventory listing, so a row that matches any one word is returned; the
        /// empty terms that extra spaces give are skipped. Each filter that is set adds its own
        /// condition.
        /// </summary>
        private string GetOfflineSearchConditions(List<object> args)
        {
            // Every condition starts with AND, so the result can follow a WHERE that already has a
            // condition. An empty string adds nothing.
            var conditions = "";
            // A null varKeywords is treated as no keywords. For example, "brake  pad" gives two
            // terms, and the double space does not add an empty one.
            var keys = (SearchFilters.varKeywords ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (keys.Length > 0)
            {
                // For the two terms above this gives "AND (varFullKeywords LIKE ? OR
                // varFullKeywords LIKE ?)", and args gets "%brake%" and "%pad%".
                conditions += "AND (" + string.Join(" OR ", keys.Select(key => "varFullKeywords LIKE ?")) + ")\n";
                args.AddRange(keys.Select(key => $"%{key}%"));
            }
            // columns and values are paired by index, so a new filter needs an entry in both
            // arrays at the same position.
            var columns = new[] { "charItemCode", "varFullDesc", "varFullModel", "varGrpNmForDisplay", "varBrandNmForDisplay", "varItemTypeNmForDisplay" };
            var values = new[] { SearchFilters.charItemCode, SearchFilters.varDesc, SearchFilters.varModel, SearchFilters.varGrpNm, SearchFilters.varBrandNm, SearchFilters.varItemTypeNm };
            for (var i = 0; i < columns.Length; i++)
            {
                // A null or empty filter adds nothing. For example, only varModel "M24" adds "AND
                // varFullModel LIKE ?" with "%M24%".
                if (string.IsNullOrEmpty(values[i])) continue;
                conditions += $"AND {columns[i]} LIKE ?\n";
                args.Add($"%{values[i]}%");
            }
            return conditions;
        }

        /// <summary>
        /// Closes the popup without setting HasItemSelected.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion
    }
}
