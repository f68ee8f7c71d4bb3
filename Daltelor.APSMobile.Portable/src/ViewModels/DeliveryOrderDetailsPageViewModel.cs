/*
 * Drives the delivery order details page. It loads an order's header and lines from one of four
 * sources: demo data, the device's own SQLite tables, the shared offline database, or the web API.
 * It keeps the totals current and saves back to the matching store. Setting PageStatus fixes the
 * titles and editability, and setting CurrentOrder then triggers LoadData, so PageStatus must be
 * set first for a View or Edit order to load anything. Every change to Items recalculates the
 * totals. The add-item popup and the network approval popup report back through PropertyChanged
 * handlers.
 */
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// Page view model for one delivery order. GeneralVM and ItemsVM must be assigned before
    /// CurrentOrder is set, because LoadData dereferences both to toggle their searching flags.
    /// </summary>
    public class DeliveryOrderDetailsPageViewModel : PageViewModelBase
    {
        #region Fields
        /// <summary>
        /// The listing row the page was opened for. Its intDONo keys every load query, and its
        /// IsLocalMode flag selects the device-local tables for both load and save.
        /// </summary>
        DeliveryOrderListingOutputModel _currentOrder;

        /// <summary>
        /// Starts true, so the page is read-only until PageStatus or LoadData says otherwise.
        /// </summary>
        private bool _isReadOnly = true;

        /// <summary>
        /// Starts as None, which matches no case in the PageStatus switch and no branch in
        /// LoadData, so nothing is loaded until a real status is assigned.
        /// </summary>
        TrxStatus _pageStatus = TrxStatus.None;

        TabViewItem _selectedTab;

        List<RoundSettingModel> _roundAdjSource = new List<RoundSettingModel>();

        /// <summary>
        /// Created eagerly so that the constructor's InitPrefix and the Add case of PageStatus can
        /// write to it before any load replaces it.
        /// </summary>
        DeliveryOrderGeneralOutputModel _general = new DeliveryOrderGeneralOutputModel();

        /// <summary>
        /// The constructor attaches Items_CollectionChanged to this instance only. A collection
        /// assigned later through the Items setter gets no totals recalculation.
        /// </summary>
        ObservableCollection<DeliveryOrderItemOutputModel> _items = new ObservableCollection<DeliveryOrderItemOutputModel>();

        private bool _isItemsEmpty;

        /// <summary>
        /// When set, SaveDO removes the saved lines' inventory IDs from the current cart after
        /// saving.
        /// </summary>
        private bool _isClearCartItemsAfterSave;
        #endregion

        #region Commands
        /// <summary>
        /// Both save commands share CanExecute, and SaveDO refreshes them together so that both are
        /// disabled while a save is running.
        /// </summary>
        public ICommand SaveDOCommand { get; private set; }

        public ICommand SavePrintDOCommand { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// Read from the current server on every access, so it always reflects the active server
        /// rather than the state when the page opened.
        /// </summary>
        public bool IsOfflineMode
        {
            get => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;
        }

        public DeliveryOrderDetailsGeneralContentViewModel GeneralVM { get; set; }

        public DeliveryOrderDetailsItemsContentViewModel ItemsVM { get; set; }

        public NetworkApprovalRequestPageViewModel DeliveryOrderDetailsGeneral { get; set; }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        /// <summary>
        /// The setter also shows the transaction number as the subtitle and starts an asynchronous
        /// reload. Assigning null throws here, when varTrxNo is read.
        /// </summary>
        public DeliveryOrderListingOutputModel CurrentOrder
        {
            get => _currentOrder;
            set
            {
                SetProperty(ref _currentOrder, value);
                // Shown before loading begins. In Add status, PageStatus has already set the
                // subtitle to "Add New", and assigning an order replaces it.
                SubTitle = value.varTrxNo;
                // Fire-and-forget reload, because LoadData is async void. The property returns
                // before the data arrives.
                LoadData();
            }
        }

        public TrxStatus PageStatus
        {
            get => _pageStatus;
            set
            {
                SetProperty(ref _pageStatus, value);
                // Each case returns after setting the title and editability. Any other status,
                // such as None, leaves the previous title and IsReadOnly untouched.
                switch (value)
                {
                    case TrxStatus.Add:
                        {
                            Title = "Delivery Order";
                            SubTitle = "Add New";
                            IsReadOnly = false;
                            // The placeholder text stands in the customer field until a customer
                            // is picked. SaveDO rejects the order while intCustID is still 0 or
                            // less.
                            General.varCustShortNm = "Pick a Customer";
                            return;
                        }
                    case TrxStatus.Edit:
                        {
                            Title = "Update Delivery Order";
                            // Editability here is provisional: LoadData resets IsReadOnly in Edit
                            // status from the loaded order's delete and read-only flags.
                            IsReadOnly = false;
                            return;
                        }
                    case TrxStatus.View:
                    case TrxStatus.Delete:
                        {
                            Title = "View Delivery Order";
                            IsReadOnly = true;
                            return;
                        }
                }
            }
        }

        /// <summary>
        /// Switching tabs decides whether the New button shows. It shows only when the chosen tab's
        /// content view is bound to the items view model and the page is editable.
        /// </summary>
        public TabViewItem SelectedTab
        {
            get => _selectedTab;
            set
            {
                SetProperty(ref _selectedTab, value);
                // Assumes the tab content is a ContentView. Any other content type makes the cast
                // yield null and the BindingContext access throw.
                IsNewVisible = ((value.Content as ContentView).BindingContext is DeliveryOrderDetailsItemsContentViewModel && !IsReadOnly);
            }
        }

        /// <summary>
        /// The rounding table fetched from the API. Each entry maps a last-cent digit, in
        /// intRemainder, to a cent adjustment, in intRoundAmt.
        /// </summary>
        public List<RoundSettingModel> RoundAdjSource
        {
            get => _roundAdjSource;
            set => SetProperty(ref _roundAdjSource, value);
        }

        public DeliveryOrderGeneralOutputModel General
        {
            get => _general;
            set => SetProperty(ref _general, value);
        }

        public ObservableCollection<DeliveryOrderItemOutputModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => SetProperty(ref _isItemsEmpty, value);
        }

        public bool IsClearItemsFromCartAfterSave
        {
            get => _isClearCartItemsAfterSave;
            set => SetProperty(ref _isClearCartItemsAfterSave, value);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Order matters. The header date is stamped before the commands exist, and the totals
        /// handler is attached last, to the initial Items collection.
        /// </summary>
        public DeliveryOrderDetailsPageViewModel()
        {
            InitPrefix();
            InitCommands();

            Items.CollectionChanged += Items_CollectionChanged;
        }
        #endregion

        #region Methods
        private void InitPrefix()
        {
            // Every new instance starts with today's date and time as the DO date. A later load
            // replaces General and this value with it.
            General.dtCustDODate = DateTime.Now;
        }

        private void InitCommands()
        {
            SaveDOCommand = new Command(OnSaveDOCommand, CanExecute);
            SavePrintDOCommand = new Command(OnSavePrintDOCommand, CanExecute);
        }

        /// <summary>
        /// Runs on every add, remove or clear. The totals are recomputed first, then the empty flag
        /// is updated, so an empty list also resets the totals on the online path.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CalculateTrxTotal();

            IsItemsEmpty = Items.IsNullOrEmpty();
        }

        /// <summary>
        /// Loads the header and lines according to PageStatus and the data source, then resolves
        /// editability. In Add or None status it only clears Items. Because it is async void,
        /// errors are logged and shown inside it rather than reaching the caller.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                // A chained assignment, so the page and both tab view models show the searching
                // state together. The finally block clears all three the same way.
                IsPageSearching =
                GeneralVM.IsPageSearching =
                ItemsVM.IsPageSearching = true;

                // Clearing first stops a reload from appending to old lines. It also raises
                // CollectionChanged, which recalculates the totals on the empty list.
                Items.Clear();

                if (PageStatus == TrxStatus.View || PageStatus == TrxStatus.Edit)
                {
                    // Demo builds fill fixed sample data in place on the existing General object
                    // instead of querying any store.
                    if (AppHelper.IsDemoApp)
                    {
                        General.intDONo = 1001;
                        General.intCustID = 1001;
                        General.varCustShortNm = "Dummy Customer";
                        General.decCurrRate = 2.3m;
                        General.dtCustDODate = DateTime.Today;
                        General.varCustOrderNo = "Dummy varCustOrderNo No.";
                        General.intRefCodeID = 1002;
                        General.varRefNo = "Dummy Ref No.";
                        General.varRemarks = "Dummy Remarks";
                        General.decTotalAmt = 1050.53m;
                        General.decRoundAmt = 0.03m;

                        Items.AddRange(new List<DeliveryOrderItemOutputModel>
                        {
                            new DeliveryOrderItemOutputModel
                            {
                                intInvID = 1001,
                                charItemCode = "Item 001",
                                varDesc = "Dummy Item 001",
                                decOrderQty = 10,
                                decUnitPrice = 550.00m,
                                decDiscPercent1 = 10.00m,
                                decDiscPercent2 = 0.00m,
                            },
                            new DeliveryOrderItemOutputModel
                            {
                                intInvID = 1002,
                                charItemCode = "Item 002",
                                varDesc = "Dummy Item 002",
                                decOrderQty = 10,
                                decUnitPrice = 500.03m,
                                decDiscPercent1 = 10.00m,
                                decDiscPercent2 = 0.00m,
                            },
                        });
                    }
                    else
                    {
                        // Orders saved on this device take priority over the server mode. A local
                        // order is read from the device's SQLite tables even when an online server
                        // is active.
                        if (CurrentOrder != null && CurrentOrder.IsLocalMode)
                        {
                            General = await GetLocalOrderGeneralAsync();
                            Items.AddRange(await GetLocalOrderItemsAsync());
                        }
                        else
                        {
                            // For non-local orders, an offline server means reading from the
                            // shared offline database rather than calling the API.
                            if (IsOfflineMode)
                            {
                                General = await GetOfflineOrderGeneralAsync();
                                Items.AddRange(await GetOfflineOrderItemsAsync());
                            }
                            else
                            {
                                // The API returns the header and lines together in one
                                // DeliveryOrderOutputModel, keyed by the order number.
                                var result = await ApiHelper.GetAsync<DeliveryOrderOutputModel>($"api/v1.0/DeliveryOrder/GetDeliveryOrderDetails/{CurrentOrder.intDONo}");

                                General = result.General;
                                // Only positive reference code IDs are matched. The match converts
                                // each option's varValueField to Int64. A non-numeric value throws
                                // and lands in the catch below, and no match leaves
                                // SelectedRefCode null.
                                if (result.General.intRefCodeID > 0)
                                {
                                    GeneralVM.SelectedRefCode = GeneralVM.RefCodes.Where(itm => Convert.ToInt64(itm.varValueField) == result.General.intRefCodeID).FirstOrDefault();
                                }

                                Items.AddRange(result.Items);
                            }
                        }
                    }
                }

                // A View page is forced read-only even if PageStatus was not set through its
                // setter.
                if (PageStatus == TrxStatus.View)
                {
                    IsReadOnly = true;
                }

                if (PageStatus == TrxStatus.Edit)
                {
                    // The delete flag is a string, compared case-insensitively against "true". For
                    // example, "True" or "TRUE" both count as deleted.
                    bool isDeleted = General.blnIsDelete.ToUpper() == "true".ToUpper();
                    if (isDeleted)
                    {
                        // The deleted-order toast takes precedence. The read-only toast below is
                        // shown only for orders that are not deleted.
                        DependencyService.Get<IToastMessageService>().LongAlert("Transaction Deleted, it is now in view only mode");
                    }

                    if (!isDeleted && General.blnIsReadOnly == true)
                    {
                        DependencyService.Get<IToastMessageService>().LongAlert("You are now in view only mode");
                    }
                    // In Edit status the server's read-only flag overrides editability, and a
                    // deleted order is always read-only.
                    IsReadOnly = isDeleted || General.blnIsReadOnly;
                }
            }
            catch (Exception ex)
            {
                // Load failures are logged and alerted here. The page stays open with whatever was
                // loaded before the failure.
                ErrorHelper.LogAndAlert("Failed to load Delivery Order Details.", ex);
            }
            finally
            {
                IsPageSearching =
                GeneralVM.IsPageSearching =
                ItemsVM.IsPageSearching = false;
            }
        }

        /// <summary>
        /// Opens the add-item popup. IsPageBusy is raised and the New command re-evaluated around
        /// the push, so it cannot be triggered twice while the popup is being created.
        /// </summary>
        public override async void OnNewCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(NewCommand);

                // The created page is cast to PopupPage. If the service returns another page type,
                // newPage is null, and the BindingContext access throws into the catch.
                var newPage = DependencyService.Get<INavigationService>().CreatePage(typeof(AddItemPageViewModel)) as PopupPage;
                if (newPage.BindingContext is AddItemPageViewModel vm)
                {
                    // The subscription is made on each popup's view model. Each selection it
                    // reports becomes a new line through AddItem_PropertyChanged.
                    vm.PropertyChanged += AddItem_PropertyChanged;
                }

                await PopupNavigation.Instance.PushAsync(newPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(NewCommand);
            }
        }

        async void OnSaveDOCommand()
        {
            await SaveDO(false);
        }

        async void OnSavePrintDOCommand()
        {
            await SaveDO(true);
        }

        /// <summary>
        /// Validates the order, asks for confirmation, and then saves to the demo stub, the
        /// device's SQLite tables, or the API. The cart cleanup and the final busy, command and HUD
        /// reset follow the save. Validation failures only toast and return, before any busy state
        /// is set.
        /// </summary>
        async Task SaveDO(bool isPrintAfterSave = false)
        {
            var toast = DependencyService.Get<IToastMessageService>();
            var hud = DependencyService.Get<IHUDService>();

            // A customer ID of zero or less means none was picked, which matches the Add-status
            // placeholder.
            if (General.intCustID <= 0)
            {
                toast.LongAlert($"You must select a customer.");
                return;
            }

            if (Items.Count <= 0)
            {
                toast.LongAlert($"You must add at least 1 item.");
                return;
            }

            // Every line must have a positive quantity. For example, a single line at quantity 0
            // blocks the whole save.
            if (Items.Where(x => x.decOrderQty <= 0).Count() > 0)
            {
                toast.LongAlert($"Order quantity of each item must be more than 0.");
                return;
            }

            // Declining the confirmation ends the method without touching the busy state or the
            // HUD.
            if (await Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want save this Delivery Order?", "Confirm", "Cancel"))
            {
                try
                {
                    IsPageBusy = true;
                    // Both save commands are re-evaluated together so that their CanExecute sees
                    // IsPageBusy and disables both during the save.
                    CommandHelper.RefreshCommandCanExecute(SaveDOCommand, SavePrintDOCommand);

                    await Task.Run(() =>
                    {
                        // The HUD is shown on a background task. The finally block dismisses it
                        // whether the save succeeds, is rejected or throws.
                        hud.Show(maskType: Daltelor.MCore.Enumerations.HUD.MaskType.Black);
                    });

                    if (General != null && Items != null)
                    {
                        // Demo App

                        if (AppHelper.IsDemoApp)
                        {
                            await Application.Current.MainPage.DisplayAlert("Save Successful", $"Transaction No. : DO1234", "OK");
                            base.OnBackCommand();
                        }

                        // Non Demo

                        else
                        {
                            // Local orders are saved back to the device tables. So is every order
                            // while the server is offline, including new ones.
                            if ((CurrentOrder != null && CurrentOrder.IsLocalMode) || IsOfflineMode)
                            {
                                SQLiteAsyncConnection conn = await InitAndGetLocalDbConnectionAsync();

                                // The view-side header and lines are copied into the local table
                                // models. The header gets save-time stamps below, which are
                                // overwritten again on every edit.
                                var localGeneral = ModelHelper.MapToObject<DeliveryOrderGeneralOutputModel, LocalDeliveryOrderGeneralModel>(General);
                                var localItems = ModelHelper.MapToObject<DeliveryOrderItemOutputModel, LocalDeliveryOrderItemModel>(Items);

                                localGeneral.decDOAfterCalcAmt = localGeneral.decNetAmt;
                                localGeneral.dtCreatedDate = DateTime.Now;
                                localGeneral.varCreatedBy = AppHelper.CurrentApp.CurrentServer.Username;

                                // Only Add and Edit write anything. Any other status skips
                                // straight to navigating back.
                                if (PageStatus == TrxStatus.Add)
                                {
                                    await conn.RunInTransactionAsync(conn2 =>
                                    {
                                        // The header is inserted first so that its
                                        // auto-incremented intDONo is assigned. The loop then
                                        // stamps that number onto every line before inserting
                                        // them.
                                        conn2.Insert(localGeneral);

                                        foreach (var item in localItems)
                                        {
                                            item.intDONo = localGeneral.intDONo;
                                        }

                                        conn2.InsertAll(localItems);

                                        conn2.Commit();
                                    });

                                    await conn.CloseAsync();
                                    await Application.Current.MainPage.DisplayAlert("Save Successful", $"Offline Transaction No. : {localGeneral.varTrxNo}", "OK");
                                }
                                else if (PageStatus == TrxStatus.Edit)
                                {
                                    // The existing lines are fetched before the transaction,
                                    // because the transaction callback uses the synchronous
                                    // connection and deletes exactly these rows.
                                    var existingItems = await conn.QueryAsync<LocalDeliveryOrderItemModel>($"SELECT * FROM {nameof(LocalDeliveryOrderItemModel)} WHERE intDONo = ?", localGeneral.intDONo);

                                    await conn.RunInTransactionAsync(conn2 =>
                                    {
                                        // An edit rewrites the header in place, then replaces all
                                        // of its lines wholesale: old rows are deleted and the
                                        // current list is inserted fresh.
                                        conn2.Update(localGeneral);

                                        foreach (var item in existingItems)
                                        {
                                            conn2.Delete(item);
                                        }

                                        foreach (var item in localItems)
                                        {
                                            // Reset to avoid a primary key error on insert
                                            item.intDODetailsNo = 0;
                                            item.intDONo = localGeneral.intDONo;
                                        }

                                        conn2.InsertAll(localItems);

                                        conn2.Commit();
                                    });

                                    await conn.CloseAsync();
                                    await Application.Current.MainPage.DisplayAlert("Save Successful", $"Updated Order: {localGeneral.varTrxNo}", "OK");
                                }

                                // After any local save the page navigates back, even when the
                                // status was neither Add nor Edit.
                                base.OnBackCommand();
                            }
                            else
                            {
                                // The live General and Items objects are posted as they are. The
                                // same object is passed on to the approval request if the server
                                // withholds approval.
                                var data = new DeliveryOrderOutputModel { General = General, Items = Items };

                                var result = await ApiHelper.PostAsync<DeliveryOrderSaveOutputModel>($"api/v1.0/DeliveryOrder/SaveDeliveryOrder", data);
                                // HasAR true means the save went through, and the message names
                                // the transaction number the server returned. Otherwise, the
                                // server's approval titles, messages and authorization details are
                                // forwarded to the approval popup.
                                if (result.HasAR)
                                {
                                    if (PageStatus == TrxStatus.Add)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Save Successful", $"Transaction No. : {result.Output.varTrxNo}", "OK");
                                    }

                                    if (PageStatus == TrxStatus.Edit)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Save Successful", $"Updated Order: {result.Output.varTrxNo}", "OK");
                                    }

                                    base.OnBackCommand();
                                }
                                else
                                {
                                    PromptNetworkApprovalRequest(data, result.varTitle, result.varHeaderARValidationMsg, result.ARResult, result.AuthorizationResult);
                                }
                                
                            }
                        }

                        // This runs after every save path that does not throw, including the
                        // network approval path and the demo path.
                        if (IsClearItemsFromCartAfterSave)
                        {
                            // A deferred query over Items. It is evaluated while the cart is
                            // filtered, so the cart lines that match any saved inventory ID are
                            // removed.
                            var itemsToBeRemoved = Items.Select(i => i.intInvID);

                            await CartHelper.RemoveItemAsync(CartHelper.CurrentCart.Items.Where(x => itemsToBeRemoved.Contains(x.intInvID)).ToList());
                        }

                    }
                    else
                    {
                        toast.LongAlert("There is nothing to be saved.");
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is put into the alert text, and the exception itself
                    // is passed along for logging.
                    ErrorHelper.LogAndAlert("DO Save Failed: " + ex.Message, ex);
                }
                finally
                {
                    IsPageBusy = false;
                    CommandHelper.RefreshCommandCanExecute(SaveDOCommand, SavePrintDOCommand);
                    hud.Dismiss();
                }
            }
        }


        /// <summary>
        /// Prepares the device database before each local save: it creates the folder if needed,
        /// opens a writable connection, and creates the header and line tables if they are missing.
        /// The caller must close the returned connection.
        /// </summary>
        private async Task<SQLite.SQLiteAsyncConnection> InitAndGetLocalDbConnectionAsync()
        {
            // Ensure db folder's existence
            {
                string folderPath = LocalDataHelper.GetLocalDbFolderPath();

                if (!System.IO.Directory.Exists(folderPath))
                {
                    System.IO.Directory.CreateDirectory(folderPath);
                }
            }

            // Get and Init local DB
            var conn = LocalDataHelper.GetCreateWriteOfflineAsyncConnection();

            // Create LocalDeliveryOrderGeneral table, if none.
            {
                if (!await conn.IsTableExistAsync(nameof(LocalDeliveryOrderGeneralModel)))
                {
                    // AutoIncPK makes the primary key auto-increment, which is what gives a newly
                    // inserted header its intDONo.
                    await conn.CreateTableAsync(typeof(LocalDeliveryOrderGeneralModel), CreateFlags.AutoIncPK);
                }
            }

            // Create LocalDeliveryOrderItem table, if none.
            {
                if (!await conn.IsTableExistAsync(nameof(LocalDeliveryOrderItemModel)))
                {
                    await conn.CreateTableAsync(typeof(LocalDeliveryOrderItemModel), CreateFlags.AutoIncPK);
                }
            }

            return conn;
        }

        #region Add item to DO
        #region AddItemPageViewModel
        /// <summary>
        /// Called for every property change on an add-item popup. It reacts only to
        /// HasItemSelected, whatever its new value, and appends one line per notification.
        /// </summary>
        private void AddItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasItemSelected")
            {
                if (sender is AddItemPageViewModel itemPage)
                {
                    // Every selection appends a new line. The same item picked twice produces two
                    // lines rather than a larger quantity. The list price becomes the unit price,
                    // and the quantity starts at 1.
                    Items.Add(new DeliveryOrderItemOutputModel
                    {
                        intInvID = itemPage.SelectedItem.intInvID,
                        charItemCode = itemPage.SelectedItem.charItemCode,
                        charAssemblyType = itemPage.SelectedItem.charAssemblyType,
                        varDesc = itemPage.SelectedItem.varDesc,
                        varModel = itemPage.SelectedItem.varModel,
                        varBrandNm = itemPage.SelectedItem.varBrandNm,
                        decUnitPrice = itemPage.SelectedItem.decListPrice,
                        decAvgCost = itemPage.SelectedItem.decAvgCost,
                        decCost = itemPage.SelectedItem.decCost,
                        decOrderQty = 1,
                        decGSTRate = itemPage.SelectedItem.decGSTRate,
                        intGSTGrpID = itemPage.SelectedItem.intGSTGrpID,
                        intGrpID = itemPage.SelectedItem.intGrpID,
                        intBrandID = itemPage.SelectedItem.intBrandID,
                        intItemTypeID = itemPage.SelectedItem.intItemTypeID,
                        intStockUnitID = itemPage.SelectedItem.intStockUnitID,
                        decMinimumSP = itemPage.SelectedItem.decMinimumSP,
                        decRecommendedPrice = itemPage.SelectedItem.decRecommendedPrice
                    });
                }
            }
        }
        #endregion

        #region AddItemPage
        /// <summary>
        /// Recomputes header totals from the lines. Demo and offline modes sum only the
        /// after-discount amounts, with no tax or rounding, and leave the totals unchanged when the
        /// list is empty. Online mode adds GST and rounding, and zeroes all three totals when the
        /// list is empty. As async void, it runs fire-and-forget from each collection change.
        /// </summary>
        public async void CalculateTrxTotal()
        {
            IToastMessageService toast = DependencyService.Get<IToastMessageService>();
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    if (Items.Count > 0)
                    {
                        decimal decSubTotal = decimal.Zero;

                        foreach (var item in Items)
                        {
                            decSubTotal += item.decAfterDiscAmt;
                        }

                        General.decTotalAmt = decSubTotal;
                    }
                }
                else
                {
                    if (IsOfflineMode)
                    {
                        if (Items.Count > 0)
                        {
                            decimal decSubTotal = decimal.Zero;

                            foreach (var item in Items)
                            {
                                decSubTotal += item.decAfterDiscAmt;
                            }

                            General.decTotalAmt = decSubTotal;
                        }
                    }
                    else
                    {
                        // The rounding table is fetched on every recalculation in online mode,
                        // even when Items is empty.
                        RoundAdjSource = await ApiHelper.GetAsync<List<RoundSettingModel>>($"api/v1.0/DeliveryOrder/GetDeliveryOrderRoundAdjSetting/DO");

                        if (Items.Count > 0)
                        {
                            decimal decSubTotal = decimal.Zero;
                            decimal decTaxAmt = decimal.Zero;

                            foreach (var item in Items)
                            {
                                decSubTotal += item.decAfterDiscAmt;
                                decTaxAmt += item.decTaxAmount;
                            }

                            // Both sums are rounded to two places before rounding is applied, so
                            // GetRoundAdjAmt receives an amount with exact cents. For example, the
                            // sample lines give 1050.53 with 0 GST.
                            General.decTotalAmt = Math.Round(decSubTotal, 2);
                            General.decGSTAmt = Math.Round(decTaxAmt, 2);

                            // Total Trx
                            if (RoundAdjSource?.Count > 0)
                            {
                                // With no rounding rows, decRoundAmt keeps its previous value
                                // instead of being reset.
                                General.decRoundAmt = GetRoundAdjAmt(General.decTotalAmt + General.decGSTAmt);
                            }
                        }
                        else
                        {
                            General.decTotalAmt = 0;
                            General.decGSTAmt = 0;
                            General.decRoundAmt = 0;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                ErrorHelper.LogAndAlert("Error calculating Transaction Total.", Ex);
            }
        }

        /// <summary>
        /// Returns the cents to add so the total matches the rounding rule for its last cent digit.
        /// Take 1050.53: the remainder is 3. An entry for 3 with an intRoundAmt of -3 gives 105053
        /// - 3 = 105050 cents, or 1050.50, minus 1050.53, which is -0.03.
        /// </summary>
        private decimal GetRoundAdjAmt(decimal decTrxTotalBeforeAdj)
        {
            // The tiny addition pushes exact half-cent values up, where the default banker's
            // rounding would go to even: 10.125 becomes 10.13, not 10.12. Dividing by 0.01
            // converts to cents, and % 10 takes the last cent digit. Totals above 21,474,836.47
            // overflow Int32 and throw.
            int intRemainder = Convert.ToInt32(Math.Round(decTrxTotalBeforeAdj + 0.000001M, 2) / 0.01M) % 10;

            // First throws if the table has no row for this digit. The exception surfaces through
            // CalculateTrxTotal's catch.
            long intRoundAmt = RoundAdjSource.First(i => i.intRemainder == intRemainder).intRoundAmt;

            decimal decRoundAmt = (Convert.ToDecimal(Convert.ToInt32(decTrxTotalBeforeAdj / 0.01M) + intRoundAmt) * 0.01M) - Math.Round(decTrxTotalBeforeAdj, 2);

            return decRoundAmt;
        }
        #endregion
        #endregion

        /// <summary>
        /// Builds the approval request from the rejected save and opens the approval popup with the
        /// server's results. When that page's view model reports IsNetworkApprovalRequested, this
        /// page navigates back.
        /// </summary>
        private async void PromptNetworkApprovalRequest(DeliveryOrderOutputModel DOModel, string varHeaderARResultTitle, string varHeaderARResultMessage, List<TrxDetailsForARCheckingModel> ARCheckingResult, List<NetworkApprovalAuthorizationInfoModel> AuthorizationResult)
        {
            var toast = DependencyService.Get<IToastMessageService>();

            try
            {
                // The DO number is sent as the transaction ID, under the module short name "DO".
                // For a new order it is whatever intDONo General holds at this point.
                var NetworkApprovalInfo = new NetworkApprovalTransactionDetailsInputModel
                {
                    DOData = DOModel,
                    intTrxID = DOModel.General.intDONo,
                    varModuleShortNm = "DO",
                };

                var newPage = new NetworkApprovalRequestPage();
                if (newPage.BindingContext is NetworkApprovalRequestPageViewModel vm)
                {
                    vm.PropertyChanged += NetworkApprovalRequest_PropertyChanged;
                    vm.NetworkApprovalInfo = NetworkApprovalInfo;
                    vm.varHeaderARTitle = varHeaderARResultTitle;
                    vm.varHeaderARMessage = varHeaderARResultMessage;
                    vm.ARCheckingResult = ARCheckingResult;
                    // The authorization details are set after NetworkApprovalInfo is assigned,
                    // because they are written onto that same object through the view model.
                    vm.NetworkApprovalInfo.AuthorizationDetails = AuthorizationResult;
                }

                await PopupNavigation.Instance.PushAsync(newPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
        }

        private void NetworkApprovalRequest_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change notification for this property, whatever its value, closes the details
            // page.
            if (e.PropertyName == "IsNetworkApprovalRequested")
            {
                base.OnBackCommand();
            }
        }

        /// <summary>
        /// Reads the header from the shared offline database, filtered by CurrentOrder.intDONo. It
        /// returns null when no row matches.
        /// </summary>
        private async Task<DeliveryOrderGeneralOutputModel> GetOfflineOrderGeneralAsync()
        {
            string strQueryString =
            "SELECT\tso.*\n" +
            "FROM\t\tmvwSal_SOForOfflineTbl so\n" +
            $"WHERE\t\tso.intSONo = {CurrentOrder.intDONo}\n";

            // FirstOrDefault keeps only the first row. LoadData assigns the result straight to
            // General.
            return (await OfflineDataHelper.SharedOfflineQueryAsync<DeliveryOrderGeneralOutputModel>(strQueryString)).FirstOrDefault();
        }

        private async Task<List<DeliveryOrderItemOutputModel>> GetOfflineOrderItemsAsync()
        {
            string strQueryString =
            "SELECT\tsod.*\n" +
            "FROM\t\tmvwSal_SODetailsForOfflineTbl sod\n" +
            $"WHERE\t\tsod.intSoNo = {CurrentOrder.intDONo}\n";

            return await OfflineDataHelper.SharedOfflineQueryAsync<DeliveryOrderItemOutputModel>(strQueryString);
        }

        /// <summary>
        /// Reads a device-saved header from the table created by InitAndGetLocalDbConnectionAsync,
        /// then maps it back to the output model the page binds to.
        /// </summary>
        private async Task<DeliveryOrderGeneralOutputModel> GetLocalOrderGeneralAsync()
        {
            string strQueryString =
            "SELECT\tso.*\n" +
            $"FROM\t\t{nameof(LocalDeliveryOrderGeneralModel)} so\n" +
            $"WHERE\t\tso.intDONo = {CurrentOrder.intDONo}\n";

            var result = await LocalDataHelper.SharedOfflineQueryAsync<LocalDeliveryOrderGeneralModel>(strQueryString);
            return ModelHelper.MapToObject<LocalDeliveryOrderGeneralModel, DeliveryOrderGeneralOutputModel>(result).FirstOrDefault();
        }

        /// <summary>
        /// Loads a device-saved order's lines by their intDONo, as stamped during the local save,
        /// and maps them back to the page's item model.
        /// </summary>
        private async Task<List<DeliveryOrderItemOutputModel>> GetLocalOrderItemsAsync()
        {
            string strQueryString =
            "SELECT\tsod.*\n" +
            $"FROM\t\t{nameof(LocalDeliveryOrderItemModel)} sod\n" +
            $"WHERE\t\tsod.intDONo = {CurrentOrder.intDONo}\n";

            var result = await LocalDataHelper.SharedOfflineQueryAsync<LocalDeliveryOrderItemModel>(strQueryString);
            return ModelHelper.MapToObject<LocalDeliveryOrderItemModel, DeliveryOrderItemOutputModel>(result);
        }

        /// <summary>
        /// Asks for confirmation before discarding unsaved work. This covers any Add page, and any
        /// Edit page still editable after LoadData's delete and read-only checks. View and
        /// read-only pages close immediately.
        /// </summary>
        protected override async void OnBackCommand()
        {
            if (PageStatus == TrxStatus.Add || (PageStatus == TrxStatus.Edit && !IsReadOnly))
            {
                if (await Application.Current.MainPage.DisplayAlert("Leave this order", $"Your order will not be saved if you leave now.", "Confirm", "Cancel"))
                {
                    base.OnBackCommand();
                }
            }
            else
            {
                base.OnBackCommand();
            }
        }
        #endregion
    }
}
