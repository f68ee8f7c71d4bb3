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
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// View model for the sales order list. It pages through results from the server, or in
    /// offline mode through the orders saved on this device and the offline database, and opens
    /// the details page to view, add or edit an order.
    /// </summary>
    public class SalesOrderListingPageViewModel : SearchPageViewModelBase
    {
        #region Properties
        /// <summary>
        /// Property IsLoadOnDemandEnabled, IsLoadOnDemandEnabled.
        /// </summary>
        private bool _isLoadOnDemandEnabled;
        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        /// <summary>
        /// Filter page.
        /// </summary>
        private PopupPage _filterPage;
        public PopupPage FilterPage
        {
            get => _filterPage;
            set => SetProperty(ref _filterPage, value);
        }

        /// <summary>
        /// Property EditSalesOrderCommand.
        /// </summary>
        public ICommand EditSalesOrderCommand { get; private set; }

        /// <summary>
        /// Property PrintSalesOrderCommand.
        /// </summary>
        public ICommand PrintSalesOrderCommand { get; private set; }

        /// <summary>
        /// Property DeleteSalesOrderCommand.
        /// </summary>
        public ICommand DeleteSalesOrderCommand { get; private set; }

        /// <summary>
        /// Property SearchFilters, Search filters.
        /// </summary>
        private SalesOrderListingInputModel _searchFilters = new SalesOrderListingInputModel();
        public SalesOrderListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        /// <summary>
        /// Property SelectedItem, the order selected on the list.
        /// </summary>
        private SalesOrderListingOutputModel _selectedItem;
        public SalesOrderListingOutputModel SelectedItem
        {
            get => _selectedItem;
            // Selecting a row opens it for viewing. The view handler sets this back to null, and
            // the null check keeps that reset from opening it again.
            set
            {
                SetProperty(ref _selectedItem, value);

                if (SelectedItem != null)
                {
                    OnViewSalesOrderCommand(SelectedItem);
                }
            }
        }

        /// <summary>
        /// Property Orders, the orders loaded so far.
        /// </summary>
        private ObservableItemCollection<SalesOrderListingOutputModel> _orders = new ObservableItemCollection<SalesOrderListingOutputModel>();
        public ObservableItemCollection<SalesOrderListingOutputModel> Orders
        {
            get => _orders;
            set => SetProperty(ref _orders, value);
        }

        /// <summary>
        /// Property OrderCount, the total number of orders found by the search.
        /// </summary>
        private long _orderCount;
        public long OrderCount
        {
            get => _orderCount;
            set => SetProperty(ref _orderCount, value);
        }

        /// <summary>
        /// Property IsOrdersEmpty, IsOrdersEmpty.
        /// </summary>
        private bool _isOrdersEmpty;
        public bool IsOrdersEmpty
        {
            get => _isOrdersEmpty;
            set => SetProperty(ref _isOrdersEmpty, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor used to initialize.
        /// </summary>
        public SalesOrderListingPageViewModel() : base()
        {
            InitCommands();
        }
        #endregion

        #region Event Command
        protected override void InitCommands()
        {
            EditSalesOrderCommand = new Command<SalesOrderListingOutputModel>(OnEditSalesOrderCommand, CanExecute);
            PrintSalesOrderCommand = new Command<SalesOrderListingOutputModel>(OnPrintSalesOrderCommand, CanExecute);
            DeleteSalesOrderCommand = new Command<SalesOrderListingOutputModel>(OnDeleteSalesOrderCommand, CanExecute);
        }

        /// <summary>
        /// Event to be fired when user tap on the Search button.
        /// </summary>
        protected override async void OnSearchCommand() => await Search();

        /// <summary>
        /// Event to be fired when user tap on the SearchbarCompleted.
        /// </summary>
        protected override async void OnSearchbarCompletedCommand() => await Search();

        /// <summary>
        /// Event to be fired when user tap on the FilterCommand.
        /// </summary>
        public override async void OnFilterCommand()
        {
            (_filterPage.BindingContext as SalesOrderListingFilterPageViewModel)?.LoadFilters();

            await PopupNavigation.Instance.PushAsync(_filterPage);
        }

        /// <summary>
        /// Search order list by key
        /// </summary>
        /// <returns></returns>
        public async Task Search()
        {
            // A search already running makes this call do nothing instead of queueing it.
            if (!IsPageSearching)
            {
                IsPageSearching = true;
                IsLoadOnDemandEnabled = false;
                IsOrdersEmpty = false;
                OrderCount = 0;
                Orders.Clear();
                SearchFilters.intCurrentPageNo = 1;
                SearchFilters.varKeywords = SearchText.Trim();

                try
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // Orders saved on this device come first and are all loaded on the first
                        // page. Later pages only fetch rows from the offline database, so the
                        // total counts both.
                        List<SalesOrderListingOutputModel> localItems = await GetLocalSalesOrderAsync();

                        long tOfflineCount = await GetOfflineSalesOrderCountAsync();

                        long tRecordCount = localItems.Count + tOfflineCount;

                        if (tRecordCount > 0)
                        {
                            List<SalesOrderListingOutputModel> mdlItems = localItems;

                            if (tOfflineCount > 0)
                            {
                                mdlItems.AddRange(await GetOfflineSalesOrderAsync());
                            }

                            if (!mdlItems.IsNullOrEmpty())
                            {
                                mdlItems.FirstOrDefault().intRecordCount = tRecordCount;

                                OrderCount = tRecordCount;

                                Orders.AddRange(mdlItems);
                            }
                        }
                    }
                    else
                    {
                        //API Call
                        List<SalesOrderListingOutputModel> mdlItems = await ApiHelper.PostAsync<List<SalesOrderListingOutputModel>>("api/v1.0/SalesOrder/GetSalesOrderListing", SearchFilters);

                        if (!mdlItems.IsNullOrEmpty())
                        {
                            //Get total count
                            OrderCount = mdlItems.FirstOrDefault().intRecordCount;

                            Orders.AddRange(mdlItems);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to search for sales orders.", ex);
                }
                finally
                {
                    // Paging stays on only while the total is larger than the number of rows
                    // loaded.
                    IsLoadOnDemandEnabled = OrderCount > Orders.Count;
                    IsOrdersEmpty = OrderCount <= 0;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Load more and more orders from server side.
        /// </summary>
        /// <returns></returns>
        public async Task LoadMoreData()
        {
            if (IsLoadOnDemandEnabled && !IsPageSearching)
            {
                // Kept so a failed fetch can roll back and the next scroll asks for the same page.
                var lastPageNo = SearchFilters.intCurrentPageNo;

                try
                {
                    IsPageSearching = true;

                    //Increment intCurrentPageNo by one for page change
                    SearchFilters.intCurrentPageNo++;

                    IList<SalesOrderListingOutputModel> mdlItems;

                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        mdlItems = await GetOfflineSalesOrderAsync();
                    }
                    else
                    {
                        //API Call
                        mdlItems = await ApiHelper.PostAsync<List<SalesOrderListingOutputModel>>("api/v1.0/SalesOrder/GetSalesOrderListing", SearchFilters);
                    }

                    Orders.AddRange(mdlItems);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more sales orders.", ex);
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    IsLoadOnDemandEnabled = OrderCount > Orders.Count;
                    IsPageSearching = false;
                }
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Event to be fired when user tap on the NewCommand.
        /// </summary>
        public override async void OnNewCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);

                SalesOrderDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<SalesOrderDetailsPageViewModel>(true, true)).BindingContext as SalesOrderDetailsPageViewModel;

                if (vm != null)
                {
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
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user selects a Sales Order to view.
        /// </summary>
        private async void OnViewSalesOrderCommand(SalesOrderListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);

                SalesOrderDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<SalesOrderDetailsPageViewModel>(true, true)).BindingContext as SalesOrderDetailsPageViewModel;

                if (vm != null)
                {
                    await vm.GeneralVM.InitPreset();

                    // The status is set before CurrentOrder, whose setter starts loading the order.
                    vm.PageStatus = TrxStatus.View;

                    vm.CurrentOrder = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Sales Order.", ex);
            }
            finally
            {
                IsPageBusy = false;
                // Clearing the selection lets the same row be tapped again.
                SelectedItem = null;
                CommandHelper.RefreshCommandCanExecute(EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the EditSalesOrderCommand.
        /// </summary>
        private async void OnEditSalesOrderCommand(SalesOrderListingOutputModel mdlSelected)
        {
            // In offline mode only orders saved on this device can be edited.
            if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer && !mdlSelected.IsLocalMode)
            {
                DependencyService.Get<IToastMessageService>().LongAlert("You cannot edit an order in offline mode.");
                return;
            }

            if (mdlSelected.blnIsReadOnly)
            {
                DependencyService.Get<IToastMessageService>().LongAlert("This transaction is read only.");
                return;
            }

            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);

                SalesOrderDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<SalesOrderDetailsPageViewModel>(true, true)).BindingContext as SalesOrderDetailsPageViewModel;

                if (vm != null)
                {
                    await vm.GeneralVM.InitPreset();

                    vm.PageStatus = TrxStatus.Edit;

                    vm.CurrentOrder = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to edit Sales Order.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the DeleteSalesOrderCommand.
        /// </summary>
        private async void OnDeleteSalesOrderCommand(SalesOrderListingOutputModel mdlSelected)
        {
            if (!mdlSelected.IsLocalMode)
            {
                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    DependencyService.Get<IToastMessageService>().LongAlert("You cannot delete an order in offline mode.");
                }
                else if (!mdlSelected.blnIsAllowDelete)
                {
                    DependencyService.Get<IToastMessageService>().LongAlert("Not allowed to delete this transaction.");
                }
                else
                {
                    try
                    {
                        IsPageBusy = true;
                        CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);

                        if (await Application.Current.MainPage.DisplayAlert("Delete Transaction", $"Are you sure you want to delete {mdlSelected.varTrxNo}?", "Yes", "No"))
                        {
                            var reason = await Application.Current.MainPage.DisplayPromptAsync("Delete Reason", $"Please enter reason of deletion for {mdlSelected.varTrxNo}.", "Confirm", "Cancel");

                            // A cancelled prompt or a blank reason deletes nothing.
                            if (!string.IsNullOrWhiteSpace(reason))
                            {
                                // A non-empty validation reply is the server's reason for refusing.
                                var response = await ApiHelper.UniversalCallApiAsync(MCore.Helpers.Enumerations.RequestMethod.Get, $"api/v1.0/SalesOrder/GetDeleteValidation/{mdlSelected.intSONo}", null);
                                var validationResult = await response.Content.ReadAsStringAsync();

                                if (!string.IsNullOrWhiteSpace(validationResult))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Failed to delete", validationResult, "Ok");
                                    return;
                                }

                                await ApiHelper.DeleteAsync($"api/v1.0/SalesOrder/DeleteSalesOrder/{mdlSelected.intSONo}?varMsg={Uri.EscapeDataString(reason)}");

                                await Search();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorHelper.LogAndAlert($"Failed to delete Sales Order: {ex.Message}", ex);
                    }
                    finally
                    {
                        IsPageBusy = false;
                        CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditSalesOrderCommand, DeleteSalesOrderCommand, PrintSalesOrderCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the PrintSalesOrderCommand.
        /// </summary>
        private void OnPrintSalesOrderCommand(SalesOrderListingOutputModel mdlSelected)
        {
            DependencyService.Get<IToastMessageService>().LongAlert("This feature will be available in the future.");
        }

        /// <summary>
        /// Event to fire when CartCommand is called.
        /// </summary>
        public override async void OnCartCommand()
        {
            try
            {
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
        /// FROM and WHERE shared by the offline count and list queries, so both count the same
        /// rows. Its three ? take the keyword.
        /// </summary>
        private string GetOfflineSalesOrderFilterSql()
        {
            return "FROM\t\tmvwSal_SOForOfflineTbl so\n" +
                   "LEFT JOIN\tmvwSal_CustomerForOfflineTbl c ON so.intCustID = c.intCustID\n" +
                   "LEFT JOIN\tAdm_CurrencyTbl cu ON so.intCurrID = cu.intCurrID\n" +
                   "LEFT JOIN\tAdm_UserTbl s ON so.intSalManID = s.intUserID\n" +
                   "WHERE\t\t( so.varTrxNo LIKE '%' || ? || '%'\n" +
                   "OR\t\tc.varCustShortNm LIKE '%' || ? || '%'\n" +
                   "OR\t\tc.charRef LIKE '%' || ? || '%' )\n" +
                   (SearchFilters.bitIsActive ? "AND\t\tso.blnIsDelete LIKE 'FALSE'\n" : "") +
                   (SearchFilters.bitIsNonDelivered ? "AND\t\tso.varTrxStatus NOT LIKE 'DELIVERED'\n" : "");
        }

        private async Task<long> GetOfflineSalesOrderCountAsync()
        {
            var keyword = SearchFilters.varKeywords ?? "";

            List<RecordCount> mdlItems = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(
                "SELECT\tCOUNT(*) AS intRecordCount\n" + GetOfflineSalesOrderFilterSql(),
                keyword, keyword, keyword);

            if (mdlItems != null && mdlItems.Count > 0)
            {
                return mdlItems.FirstOrDefault().intRecordCount;
            }

            return 0;
        }

        private async Task<List<SalesOrderListingOutputModel>> GetOfflineSalesOrderAsync()
        {
            var keyword = SearchFilters.varKeywords ?? "";

            // varTrxStatus must not be null, because the model's setter upper-cases it. The offline
            // view holds the order date as text (as the details page reads it); it is handed over as
            // ticks, which is how the connection reads dates.
            var query = "SELECT\tso.intSONo\n" +
                        ",\t\tso.varTrxNo\n" +
                        ",\t\tIFNULL(so.varTrxStatus, '') AS varTrxStatus\n" +
                        ",\t\tCAST((julianday(so.dtSODate) - julianday('0001-01-01')) * 864000000000 AS INTEGER) AS dtSODate\n" +
                        ",\t\tso.decSOAfterCalcAmt\n" +
                        ",\t\tc.varCustShortNm\n" +
                        ",\t\tc.charCustType\n" +
                        ",\t\tc.charRef\n" +
                        ",\t\tcu.charCurrCode\n" +
                        ",\t\ts.varUserNm AS varSalmanNm\n" +
                        GetOfflineSalesOrderFilterSql() +
                        "ORDER BY\tso.dtSODate DESC, so.intSONo DESC\n" +
                        "LIMIT\t\t?, ?\n";

            return await OfflineDataHelper.SharedOfflineQueryAsync<SalesOrderListingOutputModel>(query,
                keyword, keyword, keyword,
                (SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage, SearchFilters.intCountPerPage);
        }

        /// <summary>
        /// Orders the current user saved on this device and has not uploaded yet, newest first.
        /// </summary>
        private async Task<List<SalesOrderListingOutputModel>> GetLocalSalesOrderAsync()
        {
            if (!LocalDataHelper.IsCurrentLocalDbExist()
                || !await LocalDataHelper.GetSharedOfflineAsyncConnection().IsTableExistAsync(nameof(LocalSalesOrderGeneralModel)))
            {
                return new List<SalesOrderListingOutputModel>();
            }

            var localGeneral = await LocalDataHelper.SharedOfflineQueryAsync<LocalSalesOrderGeneralModel>(
                "SELECT\tso.*\n" +
                "FROM\t\tLocalSalesOrderGeneralModel so\n" +
                "WHERE\t\tso.varCreatedBy = ?\n" +
                "ORDER BY\tso.intSONo DESC\n",
                AppHelper.CurrentApp.CurrentServer.Username);

            var keyword = SearchFilters.varKeywords ?? "";

            // The keyword is matched here rather than in SQL because the local varTrxNo is built
            // by the model from the key, not read from the stored column.
            var result = localGeneral.MapToObject<LocalSalesOrderGeneralModel, SalesOrderListingOutputModel>()
                .Where(x => (x.varTrxNo ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0
                         || (x.varCustShortNm ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0
                         || (x.charRef ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();

            foreach (var item in result)
            {
                item.IsLocalMode = true;
            }

            return result;
        }
        #endregion
    }
}
