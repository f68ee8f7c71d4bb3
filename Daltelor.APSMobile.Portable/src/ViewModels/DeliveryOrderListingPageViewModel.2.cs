/*
 * Lists delivery orders for a search page. Rows come from a fixed sample in the demo app, from
 * local database queries when the current server is offline, and from a paged web API otherwise.
 * Search resets paging to page one and refills Items. LoadMoreData appends the next page while the
 * total in ItemCount exceeds the rows loaded, and both share IsPageSearching so only one load runs
 * at a time. Selecting a row, or running the new, edit or delete command, opens or acts on the
 * details page, setting IsPageBusy and refreshing command CanExecute state around each step; a
 * successful delete runs Search again.
 */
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
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.Common;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class DeliveryOrderListingPageViewModel : SearchPageViewModelBase
    {
        #region Properties
        /// <summary>
        /// Property IsLoadOnDemandEnabled, IsLoadOnDemandEnabled.
        /// </summary>
        private bool _isLoadOnDemandEnabled;

        /// <summary>
        /// Property HasItemSelected, Indicate does the item on list being selected.
        /// </summary>
        private bool _hasItemSelected;

        /// <summary>
        /// Filter Page
        /// </summary>
        private PopupPage _filterPage;

        /// <summary>
        /// Property DeleteDeliveryOrderCommand.
        /// </summary>
        public ICommand DeleteDeliveryOrderCommand { get; private set; }

        /// <summary>
        /// Property EditDeliveryOrderCommand.
        /// </summary>
        public ICommand EditDeliveryOrderCommand { get; private set; }

        /// <summary>
        /// Property UploadCommand.
        /// </summary>
        public ICommand UploadCommand { get; private set; }

        /// <summary>
        /// Property PrintDeliveryOrderCommand.
        /// </summary>
        public ICommand PrintDeliveryOrderCommand { get; private set; }

        public CartModel Cart => CartHelper.CurrentCart;

        /// <summary>
        /// Read from the current server's info on every access, so Search, LoadMoreData and the
        /// edit and delete checks each see the mode in force at that moment.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        /// <summary>
        /// Property IsLoadOnDemandEnabled, IsLoadOnDemandEnabled.
        /// </summary>
        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            // Search and LoadMoreData keep this equal to whether ItemCount is greater than
            // Items.Count, so load-on-demand turns off once every reported row is loaded.
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        /// <summary>
        /// Property HasItemSelected, Indicate does the item on list being selected.
        /// </summary>
        public bool HasItemSelected
        {
            get => _hasItemSelected;
            set => SetProperty(ref _hasItemSelected, value);
        }

        /// <summary>
        /// Filter page.
        /// </summary>
        public PopupPage FilterPage
        {
            get => _filterPage;
            set => SetProperty(ref _filterPage, value);
        }

        /// <summary>
        /// Property mdlSearchFilters, Search filters.
        /// </summary>
        private DeliveryOrderListingInputModel _searchFilters = new DeliveryOrderListingInputModel();
        /// <summary>
        /// Search writes the keyword and page number into this object before each query, and
        /// LoadMoreData advances its page number. The same instance is posted to the API.
        /// </summary>
        public DeliveryOrderListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        /// <summary>
        /// Property SelectedItem, the item selected on the list.
        /// </summary>
        private DeliveryOrderListingOutputModel _selectedItem;
        public DeliveryOrderListingOutputModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Store the value before the null check so the reset to null in
                // OnViewDeliveryOrderCommand clears the list selection without opening another
                // details page.
                SetProperty(ref _selectedItem, value);

                if (SelectedItem != null)
                {
                    // A non-null selection starts navigation at once. The handler is async void,
                    // so the setter returns before the details page opens.
                    OnViewDeliveryOrderCommand(SelectedItem);
                }
            }
        }

        /// <summary>
        /// Property mdlItems, Items collection.
        /// </summary>
        private ObservableCollection<DeliveryOrderListingOutputModel> _items = new ObservableCollection<DeliveryOrderListingOutputModel>();
        public ObservableCollection<DeliveryOrderListingOutputModel> Items
        {
            get => _items;
            set
            {
                // Replacing the whole collection resets ItemCount to the new row count. Search and
                // LoadMoreData instead use Clear and AddRange on the existing instance, which
                // skips this, so they set ItemCount themselves to the total record count.
                SetProperty(ref _items, value);

                ItemCount = _items?.Count ?? 0;
            }
        }

        /// <summary>
        /// Property ItemCount, ItemCount.
        /// </summary>
        private long _itemCount;
        /// <summary>
        /// Total number of matching records reported by the source, not the number loaded. For
        /// example, 45 matches with 20 loaded gives ItemCount 45 and Items.Count 20.
        /// </summary>
        public long ItemCount
        {
            get => _itemCount;
            set => SetProperty(ref _itemCount, value);
        }

        /// <summary>
        /// Property IsItemsEmpty, IsItemsEmpty.
        /// </summary>
        private bool _isItemsEmpty;
        /// <summary>
        /// Set only in Search's finally block from ItemCount, so it stays false while a search is
        /// running and shows the empty state only after a load ends with no records.
        /// </summary>
        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => SetProperty(ref _isItemsEmpty, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor used to initialize.
        /// </summary>
        public DeliveryOrderListingPageViewModel() : base()
        {
            // Assigns the command properties once; the base constructor runs first.
            InitCommands();
        }
        #endregion

        #region Event Command
        protected override void InitCommands()
        {
            // Each command shares the base CanExecute predicate. Methods below call
            // CommandHelper.RefreshCommandCanExecute after changing IsPageBusy, so bound controls
            // query it again.
            EditDeliveryOrderCommand = new Command<DeliveryOrderListingOutputModel>(OnEditDeliveryOrderCommand, CanExecute);
            DeleteDeliveryOrderCommand = new Command<DeliveryOrderListingOutputModel>(OnDeleteDeliveryOrderCommand, CanExecute);
            PrintDeliveryOrderCommand = new Command<DeliveryOrderListingOutputModel>(OnPrintDeliveryOrderCommand, CanExecute);
            UploadCommand = new Command(OnUploadCommand, CanExecute);
        }

        /// <summary>
        /// Event to be fired when user tap on the Search button.
        /// </summary>
        protected override async void OnSearchCommand() => await Search();

        /// <summary>
        /// Event to be fired when user tap on the SearcbarCompleted.
        /// </summary>
        protected override async void OnSearchbarCompletedCommand() => await Search();

        /// <summary>
        /// Event to be fired when user tap on the FilterCommand.
        /// </summary>
        public override async void OnFilterCommand()
        {
            (_filterPage.BindingContext as DeliveryOrderListingFilterPageViewModel)?.LoadFilters();

            // FilterPage must be assigned before this command runs, because its BindingContext is
            // read above without a null check. Filters are reloaded into the filter view model
            // before the popup is shown.
            await PopupNavigation.Instance.PushAsync(_filterPage);
        }

        /// <summary>
        /// Search item list by key
        /// </summary>
        /// <returns></returns>
        public async Task Search()
        {
            // A second call while any search or page load is in progress returns without doing
            // anything, so taps during loading cannot interleave two result sets.
            if (!IsPageSearching)
            {
                IsPageSearching = true;
                // Turn off paging and clear the count first, so LoadMoreData cannot append rows
                // from an older query while this one runs.
                IsLoadOnDemandEnabled = false;
                IsItemsEmpty = false;
                ItemCount = 0;
                Items.Clear();
                // Every search restarts at page one. The page number only grows through
                // LoadMoreData.
                SearchFilters.intCurrentPageNo = 1;
                // The trimmed search bar text goes to the API as the keyword. The offline queries
                // below build their pattern from varSearchKey instead.
                SearchFilters.varKeywords = SearchText.Trim();
                try
                {
                    if (AppHelper.IsDemoApp)
                    {
                        // Demo mode uses a fixed in-memory list and never calls the server or the
                        // local database.
                        var tempObvValue = new ObservableItemCollection<DeliveryOrderListingOutputModel>()
                        {
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1011,
                                dtCustDODate = new DateTime(2019,12,18),
                                varTrxNo = "DO1912/0011",
                                varCustShortNm = "NORTHWIND FOOTWEAR",
                                charCustType = "CR",
                                charRef = "A013",
                                decDOAfterCalcAmt = 0.00M,
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1008,
                                dtCustDODate = new DateTime(2019,12,17),
                                varTrxNo = "DO1912/0008",
                                varCustShortNm = "DELTA MOTOR SUPPLY",
                                charCustType = "CR",
                                charRef = "C010",
                                decDOAfterCalcAmt = 0.00M,
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1005,
                                dtCustDODate = new DateTime(2019,12,18),
                                varTrxNo = "DO1912/0005",
                                varCustShortNm = "BRIGHTLINE EQUIPMENT",
                                charCustType = "CR",
                                charRef = "A008",
                                decDOAfterCalcAmt = 0.00M,
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1004,
                                dtCustDODate = new DateTime(2019,12,18),
                                varTrxNo = "DO1912/0004",
                                varCustShortNm = "EVERGREEN TRADING LTD",
                                charCustType = "CR",
                                charRef = "A016",
                                decDOAfterCalcAmt = 0.00M,
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1011,
                                dtCustDODate = new DateTime(2019,12,18),
                                varTrxNo = "DO1912/0011",
                                varCustShortNm = "NORTHWIND FOOTWEAR",
                                charCustType = "CR",
                                charRef = "A013",
                                decDOAfterCalcAmt = 0.00M,
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1008,
                                dtCustDODate = new DateTime(2019,12,17),
                                varTrxNo = "DO1912/0008",
                                varCustShortNm = "DELTA MOTOR SUPPLY",
                                charCustType = "CR",
                                charRef = "C010",
                                decDOAfterCalcAmt = 0.00M,
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1005,
                                dtCustDODate = new DateTime(2019,12,18),
                                varTrxNo = "DO1912/0005",
                                varCustShortNm = "BRIGHTLINE EQUIPMENT",
                                charCustType = "CR",
                                charRef = "A008",
                                decDOAfterCalcAmt = 0.00M,
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                intDONo = 1004,
                                dtCustDODate = new DateTime(2019,12,18),
                                varTrxNo = "DO1912/0004",
                                varCustShortNm = "EVERGREEN TRADING LTD",
                                charCustType = "CR",
                                charRef = "A016",
                                decDOAfterCalcAmt = 0.00M,
                            },
                        };

                        // Copy the list size into the first row's intRecordCount, matching the API
                        // convention where the first row carries the total.
                        tempObvValue.FirstOrDefault().intRecordCount = tempObvValue.Count;

                        // The total equals the rows added, so the finally block leaves
                        // load-on-demand off in demo mode.
                        ItemCount = tempObvValue.Count;

                        Items.AddRange(tempObvValue);
                    }
                    else if (IsOfflineMode)
                    {
                        // Offline mode counts matching rows first and runs the page query only
                        // when that count is above zero.
                        long tRecordCount = await GetOfflineDeliveryOrderCountAsync();

                        if (tRecordCount > 0)
                        {
                            List<DeliveryOrderListingOutputModel> mdlItems = await GetOfflineDeliveryOrderAsync();

                            if (!mdlItems.IsNullOrEmpty())
                            {
                                // The counted total is copied onto the first row, as the API rows
                                // carry it there.
                                mdlItems.FirstOrDefault().intRecordCount = tRecordCount;

                                // If the count is positive but the page query returns nothing,
                                // ItemCount stays 0 and the list shows as empty.
                                ItemCount = tRecordCount;

                                Items.AddRange(mdlItems);
                            }
                        }
                    }
                    else
                    {
                        //API Call
                        List<DeliveryOrderListingOutputModel> mdlItems = await ApiHelper.PostAsync<List<DeliveryOrderListingOutputModel>>("api/v1.0/DeliveryOrder/GetDeliveryOrderListing", SearchFilters);

                        //If there are items on the server record then
                        if (!mdlItems.IsNullOrEmpty())
                        {
                            //Get total count 
                            ItemCount = mdlItems.FirstOrDefault().intRecordCount;

                            //Add items to the page view model 
                            Items.AddRange(mdlItems);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and shown, not rethrown. Rows added before the failure
                    // stay in Items, and the finally block still settles the flags.
                    ErrorHelper.LogAndAlert("Failed to search for delivery orders.", ex);
                }
                finally
                {
                    // With 45 matches and 20 rows loaded this is 45 > 20, so true; once all 45 are
                    // loaded it turns false.
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    // Reset the busy flag last, so a LoadMoreData call triggered by these flag
                    // changes is still blocked until both are set.
                    IsItemsEmpty = ItemCount <= 0;
                    IsPageSearching = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Load more and more item from server side.
        /// </summary>
        /// <returns></returns>
        public async Task LoadMoreData()
        {
            // Paging runs only after a Search has enabled it, never during another load, and never
            // in demo mode, whose rows are all loaded at once.
            if (IsLoadOnDemandEnabled && !IsPageSearching && !AppHelper.IsDemoApp)
            {
                // Kept so a failed load can restore the page number and the next attempt asks for
                // the same page again.
                var lastPageNo = SearchFilters.intCurrentPageNo;

                try
                {
                    // Set inside the try so the finally block always clears it, even when the
                    // query throws.
                    IsPageSearching = true;

                    //Increment intCurrentPageNo by one for page change
                    SearchFilters.intCurrentPageNo++;

                    IList<DeliveryOrderListingOutputModel> mdlItems;

                    if (IsOfflineMode)
                    {
                        // The offline query reads the page number already incremented above. For
                        // example, page 3 with 20 per page skips 40 rows and returns the next 20.
                        mdlItems = await GetOfflineDeliveryOrderAsync();
                    }
                    else
                    {
                        //API Call
                        mdlItems = await ApiHelper.PostAsync<List<DeliveryOrderListingOutputModel>>("api/v1.0/DeliveryOrder/GetDeliveryOrderListing", SearchFilters);
                    }
                    
                    // The new rows are appended after those already shown. ItemCount is not
                    // changed here, so the total from the last Search still decides when paging
                    // stops.
                    Items.AddRange(mdlItems);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more delivery orders.", ex);
                    // Undo the increment so the failed page is requested again next time rather
                    // than skipped.
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // With 45 records and 20 per page, this stays true after 20 and 40 rows and
                    // turns false at 45.
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsPageSearching = false;
                }
            }
        }

        #region Method
        /// <summary>
        /// Event to be fired when user tap on the NewCommand.
        /// </summary>
        public async override void OnNewCommand()
        {
            try
            {
                // Mark the page busy and refresh every command before navigating, so the controls
                // reflect the busy state while the details page opens.
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditDeliveryOrderCommand, DeleteDeliveryOrderCommand, PrintDeliveryOrderCommand);

                // Opens the details page and takes its view model from the returned page's
                // BindingContext. If the cast fails, vm is null and no setup is done.
                DeliveryOrderDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<DeliveryOrderDetailsPageViewModel>(true, true)).BindingContext as DeliveryOrderDetailsPageViewModel;
               
                if (vm != null)
                {
                    // Presets are initialised first; the page status is then set to Add.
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
                // Always cleared, even when navigation fails, so the commands become available
                // again after the refresh below.
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditDeliveryOrderCommand, DeleteDeliveryOrderCommand, PrintDeliveryOrderCommand);
            }
        }

        /// <summary>
        /// Open a new Delivery Order with the given cart items.
        /// </summary>
        public async void MakeNewDO(List<JALDARA.APIModels.CartItemModel> cartItems)
        {
            try
            {
                // Opens the details page in add mode, passing the cart items to it. Errors are
                // only logged and shown; nothing on this page changes.
                await DependencyService.Get<INavigationService>().NavigateToAsync<DeliveryOrderDetailsPageViewModel>(true, true, 0, "", TrxStatus.Add, cartItems, true);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to checkout to new Delivery Order.",ex);
            }
        }

        /// <summary>
        /// Event to be fired when user selects a Delivery Order to view.
        /// </summary>
        private async void OnViewDeliveryOrderCommand(JALDARA.APIModels.OutputModels.DeliveryOrderListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;
                // Only the edit and delete commands are refreshed around viewing.
                CommandHelper.RefreshCommandCanExecute(EditDeliveryOrderCommand, DeleteDeliveryOrderCommand);

                DeliveryOrderDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<DeliveryOrderDetailsPageViewModel>(true, true)).BindingContext as DeliveryOrderDetailsPageViewModel;
                if (vm != null)
                {
                    await vm.GeneralVM.InitPreset();

                    // The status is set to View before the order is handed over.
                    vm.PageStatus = TrxStatus.View;

                    // The selected listing row is passed as the order to show.
                    vm.CurrentOrder = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Delivery Order.", ex);
            }
            finally
            {
                IsPageBusy = false;
                // Clearing the selection lets the list select the same row again later. The
                // setter's null check stops this from navigating a second time.
                SelectedItem = null;
                CommandHelper.RefreshCommandCanExecute(EditDeliveryOrderCommand, DeleteDeliveryOrderCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the EditOrderCommand.
        /// </summary>
        private async void OnEditDeliveryOrderCommand(DeliveryOrderListingOutputModel mdlSelected)
        {
            // In offline mode, only orders flagged IsLocalMode may be edited; others stop here
            // with a toast.
            if (IsOfflineMode && !mdlSelected.IsLocalMode)
            {
                DependencyService.Get<IToastMessageService>().LongAlert("You cannot edit an order in offline mode.");
                return;
            }

            // Both checks run before IsPageBusy is set, so returning early needs no command
            // refresh.
            if (mdlSelected.blnIsReadOnly)
            {
                DependencyService.Get<IToastMessageService>().LongAlert("This transaction is read only.");
                return;
            }

            try
            {
                IsPageBusy = true;
                // Refresh all commands so they reflect the busy state while the details page
                // opens.
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditDeliveryOrderCommand, DeleteDeliveryOrderCommand, PrintDeliveryOrderCommand);

                DeliveryOrderDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<DeliveryOrderDetailsPageViewModel>(true, true)).BindingContext as DeliveryOrderDetailsPageViewModel;
                
                if (vm != null)
                {
                    await vm.GeneralVM.InitPreset();

                    // Same flow as viewing, but the details page opens in Edit status for the
                    // selected order.
                    vm.PageStatus = TrxStatus.Edit;

                    vm.CurrentOrder = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to edit Delivery Order.",ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, UploadCommand, EditDeliveryOrderCommand, DeleteDeliveryOrderCommand, PrintDeliveryOrderCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the DeleteDeliveryOrderCommand.
        /// </summary>
        private async void OnDeleteDeliveryOrderCommand(DeliveryOrderListingOutputModel mdlSelected)
        {
            var toast = DependencyService.Get<IToastMessageService>();

            // Set only after the server delete call returns, so the list is reloaded only when a
            // delete was actually sent.
            bool blnIsNeededRefresh = false;

            try
            {
                // Returning here from inside the try still runs the finally block, which clears
                // the busy flag and refreshes the commands.
                if (!mdlSelected.blnIsAllowDelete)
                {
                    toast.LongAlert("Not allowed to delete this transaction.");
                    return;
                }

                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(EditDeliveryOrderCommand, DeleteDeliveryOrderCommand);

                // The user first confirms the delete, then gives a reason. Choosing No ends the
                // flow without any server call.
                if (await Application.Current.MainPage.DisplayAlert("Delete Transaction", $"Are you sure you want to delete {mdlSelected.varTrxNo}?", "Yes", "No"))
                {
                    // A blank or cancelled reason skips the delete. Demo and offline modes also
                    // skip it without any message.
                    string delete_reason = await Application.Current.MainPage.DisplayPromptAsync("Delete Reason", $"Please enter reason of deletion for {mdlSelected.varTrxNo}.", "Confirm", "Cancel");

                    //Check if the reason is given and the server is available
                    if (!string.IsNullOrWhiteSpace(delete_reason) && !AppHelper.IsDemoApp && !IsOfflineMode)
                    {
                        //Perform server validation
                        var response = await ApiHelper.UniversalCallApiAsync(MCore.Helpers.Enumerations.RequestMethod.Get, $"api/v1.0/DeliveryOrder/GetDeleteValidation/{mdlSelected.intDONo}", null);

                        // The validation endpoint answers with plain text; an empty body means the
                        // delete may go ahead.
                        var result = await response.Content.ReadAsStringAsync();

                        //Check if validated message return is not empty, alert the validated message.
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            // Any text returned is shown as the reason the delete was refused, and
                            // the order is not deleted.
                            await Application.Current.MainPage.DisplayAlert("Failed to delete", result, "Ok");
                            return;
                        }

                        //Perform API call to delete documents
                        await ApiHelper.DeleteAsync($"api/v1.0/DeliveryOrder/DeleteDeliveryOrder/{mdlSelected.intDONo}?varMsg={Uri.EscapeDataString(delete_reason)}");

                        // The delete call has returned, so the finally block reloads the list.
                        blnIsNeededRefresh = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is included in the alert text.
                ErrorHelper.LogAndAlert($"Failed to delete Delivery Order: {ex.Message}",ex);
            }
            finally
            {
                IsPageBusy = false;
                
                // The reload runs after IsPageBusy is cleared and is awaited before the commands
                // are refreshed, so the list returns to page one with current rows.
                if (blnIsNeededRefresh)
                {
                    await Search();
                }
                
                CommandHelper.RefreshCommandCanExecute(EditDeliveryOrderCommand, DeleteDeliveryOrderCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the PrintDeliveryOrderCommand.
        /// </summary>
        private void OnPrintDeliveryOrderCommand(DeliveryOrderListingOutputModel mdlSelected)
        {
            var toast = DependencyService.Get<IToastMessageService>();

            // Printing is not done here; the command shows only a toast.
            toast.LongAlert("This feature will be available in the future.");
        }

        private void OnUploadCommand()
        {

        }

        /// <summary>
        /// Event to fire when CartCommand is called.
        /// </summary>
        public async override void OnCartCommand()
        {
            try
            {
                // Busy state is set and only the cart command is refreshed while the cart page
                // opens.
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
                // Runs even when opening the cart fails, so the cart command becomes usable again.
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        /// <summary>
        /// Counts offline delivery orders that match the search pattern and the active filter,
        /// using the same conditions as the page query below so the total and the pages agree.
        /// </summary>
        private async Task<long> GetOfflineDeliveryOrderCountAsync()
        {
            List<RecordCount> mdlItems;

            // The key is wrapped in SQL wildcards, so "A01" becomes "%A01%" and matches any row
            // where one of the six columns contains it.
            var searchKey = $"%{SearchFilters.varSearchKey}%";
            // The same pattern fills all six LIKE placeholders. The seventh is bitIsActive: when
            // it is 0 the condition is true for every row, so deleted rows are counted too;
            // otherwise only rows with BitIsDelete 0 are counted.
            mdlItems = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(
            @"SELECT COUNT(*) AS intRecordCount
            FROM vwSal_DOTblForLPListing d
            LEFT JOIN vwActiveSal_CustomerTbl c ON d.intCustID = c.intCustID
            WHERE d.blnIsDirectIV LIKE 'FALSE'
            AND (
                d.varTrxNo LIKE ?
                OR d.charRef LIKE ?
                OR d.varCustNm LIKE ?
                OR c.varCustShortNm LIKE ?
                OR d.varRefNo LIKE ?
                OR d.varCustOrderNo LIKE ?
            ) AND (? = 0 OR d.BitIsDelete = 0)", searchKey, searchKey, searchKey, searchKey, searchKey, searchKey, SearchFilters.bitIsActive);

            if (mdlItems != null && mdlItems.Count > 0)
            {
                // COUNT(*) yields one row, whose intRecordCount holds the total.
                return mdlItems.FirstOrDefault().intRecordCount;
            }

            // A null or empty result counts as zero matches.
            return 0;
        }

        /// <summary>
        /// Reads one page of offline delivery orders with the same filter as the count query,
        /// newest customer order date first, with ties broken by higher order number.
        /// </summary>
        private async Task<List<DeliveryOrderListingOutputModel>> GetOfflineDeliveryOrderAsync()
        {
            List<DeliveryOrderListingOutputModel> mdlItems;

            // Same wildcard pattern as the count query, so both queries select the same rows.
            var searchKey = $"%{SearchFilters.varSearchKey}%";
            // LIMIT takes the offset and then the page size. Page 1 with 20 per page gives offset
            // 0; page 3 gives offset 40. The query also maps BitIsDelete 0 to the status text
            // ACTIVE and any other value to DELETED.
            mdlItems = await OfflineDataHelper.SharedOfflineQueryAsync<DeliveryOrderListingOutputModel>(
            @"SELECT
                d.intDONo
                , d.dtCustDODate
                , d.varTrxNo
                , c.varCustShortNm
                , c.charCustType
                , d.charRef
                , d.decDOAfterCalcAmt
                , d.BitIsDelete AS bitIsDelete
                , CASE WHEN d.BitIsDelete = 0 THEN 'ACTIVE' ELSE 'DELETED' END AS varTrxStatus
            FROM vwSal_DOTblForLPListing d
            LEFT JOIN vwActiveSal_CustomerTbl c ON d.intCustID = c.intCustID
            WHERE d.blnIsDirectIV LIKE 'FALSE'
            AND (
                d.varTrxNo LIKE ?
                OR d.charRef LIKE ?
                OR d.varCustNm LIKE ?
                OR c.varCustShortNm LIKE ?
                OR d.varRefNo LIKE ?
                OR d.varCustOrderNo LIKE ?
            ) AND (? = 0 OR d.BitIsDelete = 0)
            ORDER BY d.dtCustDODate DESC, d.intDONo DESC
            LIMIT ?, ?", searchKey, searchKey, searchKey, searchKey, searchKey, searchKey, SearchFilters.bitIsActive,
            (SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage, SearchFilters.intCountPerPage);

            return mdlItems;
        }
        #endregion
    }
}
