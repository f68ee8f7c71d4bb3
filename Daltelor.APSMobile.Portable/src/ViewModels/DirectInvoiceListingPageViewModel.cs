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
    /// View model for the direct invoice list. It pages through results from the server, or in
    /// offline mode through the invoices saved on this device and the offline database, and opens
    /// the details page to view, add or edit an invoice.
    /// </summary>
    public class DirectInvoiceListingPageViewModel : SearchPageViewModelBase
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
        /// Property EditDirectInvoiceCommand.
        /// </summary>
        public ICommand EditDirectInvoiceCommand { get; private set; }

        /// <summary>
        /// Property DeleteDirectInvoiceCommand.
        /// </summary>
        public ICommand DeleteDirectInvoiceCommand { get; private set; }

        /// <summary>
        /// Property SearchFilters, Search filters.
        /// </summary>
        private DirectInvoiceListingInputModel _searchFilters = new DirectInvoiceListingInputModel();
        public DirectInvoiceListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        /// <summary>
        /// Property SelectedItem, the invoice selected on the list.
        /// </summary>
        private DirectInvoiceListingOutputModel _selectedItem;
        public DirectInvoiceListingOutputModel SelectedItem
        {
            get => _selectedItem;
            // Selecting a row opens it for viewing. The view handler sets this back to null, and
            // the null check keeps that reset from opening it again.
            set
            {
                SetProperty(ref _selectedItem, value);

                if (SelectedItem != null)
                {
                    OnViewDirectInvoiceCommand(SelectedItem);
                }
            }
        }

        /// <summary>
        /// Property Orders, the invoices loaded so far.
        /// </summary>
        private ObservableItemCollection<DirectInvoiceListingOutputModel> _orders = new ObservableItemCollection<DirectInvoiceListingOutputModel>();
        public ObservableItemCollection<DirectInvoiceListingOutputModel> Orders
        {
            get => _orders;
            set => SetProperty(ref _orders, value);
        }

        /// <summary>
        /// Property OrderCount, the total number of invoices found by the search.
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
        public DirectInvoiceListingPageViewModel() : base()
        {
            InitCommands();
        }
        #endregion

        #region Event Command
        protected override void InitCommands()
        {
            EditDirectInvoiceCommand = new Command<DirectInvoiceListingOutputModel>(OnEditDirectInvoiceCommand, CanExecute);
            DeleteDirectInvoiceCommand = new Command<DirectInvoiceListingOutputModel>(OnDeleteDirectInvoiceCommand, CanExecute);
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
            (_filterPage.BindingContext as DirectInvoiceListingFilterPageViewModel)?.LoadFilters();

            await PopupNavigation.Instance.PushAsync(_filterPage);
        }

        /// <summary>
        /// Search invoice list by key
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
                        // Invoices saved on this device come first and are all loaded on the first
                        // page. Later pages only fetch rows from the offline database, so the
                        // total counts both.
                        List<DirectInvoiceListingOutputModel> localItems = await GetLocalDirectInvoiceAsync();

                        long tOfflineCount = await GetOfflineDirectInvoiceCountAsync();

                        long tRecordCount = localItems.Count + tOfflineCount;

                        if (tRecordCount > 0)
                        {
                            List<DirectInvoiceListingOutputModel> mdlItems = localItems;

                            if (tOfflineCount > 0)
                            {
                                mdlItems.AddRange(await GetOfflineDirectInvoiceAsync());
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
                        List<DirectInvoiceListingOutputModel> mdlItems = await ApiHelper.PostAsync<List<DirectInvoiceListingOutputModel>>("api/v1.0/DirectInvoice/GetDirectInvoiceListing", SearchFilters);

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
                    ErrorHelper.LogAndAlert("Failed to search for direct invoices.", ex);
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
        /// Load more and more invoices from server side.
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

                    IList<DirectInvoiceListingOutputModel> mdlItems;

                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        mdlItems = await GetOfflineDirectInvoiceAsync();
                    }
                    else
                    {
                        //API Call
                        mdlItems = await ApiHelper.PostAsync<List<DirectInvoiceListingOutputModel>>("api/v1.0/DirectInvoice/GetDirectInvoiceListing", SearchFilters);
                    }

                    Orders.AddRange(mdlItems);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more direct invoices.", ex);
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
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);

                DirectInvoiceDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<DirectInvoiceDetailsPageViewModel>(true, true)).BindingContext as DirectInvoiceDetailsPageViewModel;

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
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user selects a Direct Invoice to view.
        /// </summary>
        private async void OnViewDirectInvoiceCommand(DirectInvoiceListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);

                DirectInvoiceDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<DirectInvoiceDetailsPageViewModel>(true, true)).BindingContext as DirectInvoiceDetailsPageViewModel;

                if (vm != null)
                {
                    await vm.GeneralVM.InitPreset();

                    // The status is set before CurrentOrder, whose setter starts loading the invoice.
                    vm.PageStatus = TrxStatus.View;

                    vm.CurrentOrder = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Direct Invoice.", ex);
            }
            finally
            {
                IsPageBusy = false;
                // Clearing the selection lets the same row be tapped again.
                SelectedItem = null;
                CommandHelper.RefreshCommandCanExecute(EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the EditDirectInvoiceCommand.
        /// </summary>
        private async void OnEditDirectInvoiceCommand(DirectInvoiceListingOutputModel mdlSelected)
        {
            // In offline mode only invoices saved on this device can be edited.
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
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);

                DirectInvoiceDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>().NavigateToAsync<DirectInvoiceDetailsPageViewModel>(true, true)).BindingContext as DirectInvoiceDetailsPageViewModel;

                if (vm != null)
                {
                    await vm.GeneralVM.InitPreset();

                    vm.PageStatus = TrxStatus.Edit;

                    vm.CurrentOrder = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to edit Direct Invoice.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);
            }
        }

        /// <summary>
        /// Event to be fired when user tap on the DeleteDirectInvoiceCommand.
        /// </summary>
        private async void OnDeleteDirectInvoiceCommand(DirectInvoiceListingOutputModel mdlSelected)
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
                        CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);

                        if (await Application.Current.MainPage.DisplayAlert("Delete Transaction", $"Are you sure you want to delete {mdlSelected.varTrxNo}?", "Yes", "No"))
                        {
                            var reason = await Application.Current.MainPage.DisplayPromptAsync("Delete Reason", $"Please enter reason of deletion for {mdlSelected.varTrxNo}.", "Confirm", "Cancel");

                            // A cancelled prompt or a blank reason deletes nothing.
                            if (!string.IsNullOrWhiteSpace(reason))
                            {
                                // A non-empty validation reply is the server's reason for refusing.
                                var response = await ApiHelper.UniversalCallApiAsync(MCore.Helpers.Enumerations.RequestMethod.Get, $"api/v1.0/DirectInvoice/GetDeleteValidation/{mdlSelected.intDONo}", null);
                                var validationResult = await response.Content.ReadAsStringAsync();

                                if (!string.IsNullOrWhiteSpace(validationResult))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Failed to delete", validationResult, "Ok");
                                    return;
                                }

                                await ApiHelper.DeleteAsync($"api/v1.0/DirectInvoice/DeleteDirectInvoice/{mdlSelected.intDONo}?varMsg={Uri.EscapeDataString(reason)}");

                                await Search();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorHelper.LogAndAlert($"Failed to delete Direct Invoice: {ex.Message}", ex);
                    }
                    finally
                    {
                        IsPageBusy = false;
                        CommandHelper.RefreshCommandCanExecute(CartCommand, NewCommand, FilterCommand, EditDirectInvoiceCommand, DeleteDirectInvoiceCommand);
                    }
                }
            }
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
        /// rows. Direct invoices are the delivery orders flagged blnIsDirectIV. Its three ? take
        /// the keyword.
        /// </summary>
        private string GetOfflineDirectInvoiceFilterSql()
        {
            return "FROM\t\tmvwSal_DOForOfflineTbl di\n" +
                   "LEFT JOIN\tmvwSal_CustomerForOfflineTbl c ON di.intCustID = c.intCustID\n" +
                   "LEFT JOIN\tAdm_CurrencyTbl cu ON di.intCurrID = cu.intCurrID\n" +
                   "WHERE\t\tdi.blnIsDirectIV LIKE 'TRUE'\n" +
                   "AND\t\t( di.varTrxNo LIKE '%' || ? || '%'\n" +
                   "OR\t\tc.varCustShortNm LIKE '%' || ? || '%'\n" +
                   "OR\t\tc.charRef LIKE '%' || ? || '%' )\n" +
                   (SearchFilters.bitIsActive ? "AND\t\tdi.blnIsDelete LIKE 'FALSE'\n" : "");
        }

        private async Task<long> GetOfflineDirectInvoiceCountAsync()
        {
            var keyword = SearchFilters.varKeywords ?? "";

            List<RecordCount> mdlItems = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>(
                "SELECT\tCOUNT(*) AS intRecordCount\n" + GetOfflineDirectInvoiceFilterSql(),
                keyword, keyword, keyword);

            if (mdlItems != null && mdlItems.Count > 0)
            {
                return mdlItems.FirstOrDefault().intRecordCount;
            }

            return 0;
        }

        private async Task<List<DirectInvoiceListingOutputModel>> GetOfflineDirectInvoiceAsync()
        {
            var keyword = SearchFilters.varKeywords ?? "";

            // The offline rows have no text status, so deleted ones are marked here. varTrxStatus
            // must not be null, because the model's setter upper-cases it.
            var query = "SELECT\tdi.intDONo\n" +
                        ",\t\tdi.varTrxNo\n" +
                        ",\t\tdi.dtCustDODate\n" +
                        ",\t\tdi.decDOAfterCalcAmt\n" +
                        ",\t\tCASE WHEN di.blnIsDelete LIKE 'TRUE' THEN 1 ELSE 0 END AS bitIsDelete\n" +
                        ",\t\tCASE WHEN di.blnIsDelete LIKE 'TRUE' THEN 'Deleted' ELSE '' END AS varTrxStatus\n" +
                        ",\t\tc.varCustShortNm\n" +
                        ",\t\tc.charCustType\n" +
                        ",\t\tc.charRef\n" +
                        ",\t\tcu.charCurrCode\n" +
                        GetOfflineDirectInvoiceFilterSql() +
                        "ORDER BY\tdi.dtCustDODate DESC, di.intDONo DESC\n" +
                        "LIMIT\t\t?, ?\n";

            return await OfflineDataHelper.SharedOfflineQueryAsync<DirectInvoiceListingOutputModel>(query,
                keyword, keyword, keyword,
                (SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage, SearchFilters.intCountPerPage);
        }

        /// <summary>
        /// Invoices the current user saved on this device and has not uploaded yet, newest first.
        /// </summary>
        private async Task<List<DirectInvoiceListingOutputModel>> GetLocalDirectInvoiceAsync()
        {
            if (!LocalDataHelper.IsCurrentLocalDbExist()
                || !await LocalDataHelper.GetSharedOfflineAsyncConnection().IsTableExistAsync(nameof(LocalDirectInvoiceGeneralModel)))
            {
                return new List<DirectInvoiceListingOutputModel>();
            }

            var localGeneral = await LocalDataHelper.SharedOfflineQueryAsync<LocalDirectInvoiceGeneralModel>(
                "SELECT\tdi.*\n" +
                "FROM\t\tLocalDirectInvoiceGeneralModel di\n" +
                "WHERE\t\tdi.varCreatedBy = ?\n" +
                "ORDER BY\tdi.intDONo DESC\n",
                AppHelper.CurrentApp.CurrentServer.Username);

            var keyword = SearchFilters.varKeywords ?? "";

            // The keyword is matched here rather than in SQL because the local varTrxNo is built
            // by the model from the key, not read from the stored column.
            var result = localGeneral.MapToObject<LocalDirectInvoiceGeneralModel, DirectInvoiceListingOutputModel>()
                .Where(x => (x.varTrxNo ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0
                         || (x.varCustShortNm ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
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
