/*
 * Drives a page that adds, edits or views one sales order, keeping its header in General and its
 * lines in Items. Setting PageStatus picks the title and whether the page is editable. Setting
 * CurrentOrder then calls LoadData, which fills General and Items from built-in demo values, this
 * device's order tables, the shared offline database or the web API. Every change to Items
 * recalculates the totals, and new lines arrive through an add-item popup. SaveSO validates the
 * order and asks for confirmation, then writes to the local SQLite tables or posts to the API; a
 * result without HasAR opens a network approval popup instead of leaving the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SQLite;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    #region Sales Order Details Page View Model
    /// <summary>
    /// Shares state with the General and Items content view models through GeneralVM and ItemsVM.
    /// Both must be assigned before CurrentOrder is set, because LoadData reads and writes their
    /// IsPageSearching flags, including in its finally block.
    /// </summary>
    public class SalesOrderDetailsPageViewModel : PageViewModelBase
    {
        #region Constructors
        public SalesOrderDetailsPageViewModel()
        {
            // InitPrefix runs first so a new order starts dated now; LoadData later replaces
            // General for existing orders.
            InitPrefix();
            InitCommands();
            // Hooks only the collection created with the field, so totals and IsItemsEmpty follow
            // every add, remove or clear made on it.
            Items.CollectionChanged += Items_CollectionChanged;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Both save commands use the inherited CanExecute and are refreshed before and after each
        /// save while IsPageBusy changes.
        /// </summary>
        public ICommand SaveSOCommand { get; private set; }
        public ICommand SavePrintSOCommand { get; private set; }
        #endregion

        #region Bindable Properties
        // Bindable Properties - Show in View Only Code
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        /// <summary>
        /// Starts read-only. PageStatus and LoadData switch it, and SelectedTab and OnBackCommand
        /// read it.
        /// </summary>
        private bool _isReadOnly = true;
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        private SalesOrderListingOutputModel _currentOrder;
        public SalesOrderListingOutputModel CurrentOrder
        {
            get => _currentOrder;
            // Assigning an order overwrites SubTitle and starts LoadData at once, so PageStatus
            // has to be set first for View or Edit details to load. The value must not be null,
            // since its varTrxNo is read directly.
            set
            {
                SetProperty(ref _currentOrder, value);

                // Show the Transaction No as the Subtitle
                SubTitle = value.varTrxNo;

                LoadData();
            }
        }

        private TrxStatus _pageStatus = TrxStatus.None;
        public TrxStatus PageStatus
        {
            get => _pageStatus;
            // Each mode sets the title and editability, while None and any other value only store
            // the status. Edit keeps whatever subtitle is already set, and LoadData can still turn
            // Edit read-only from the order's delete and read-only flags.
            set
            {
                SetProperty(ref _pageStatus, value);

                switch (value)
                {
                    case TrxStatus.Add:
                        Title = "Sales Order";
                        SubTitle = "Add New";
                        // Add mode is editable, and the customer name in General starts as a
                        // prompt that stays until a customer is picked.
                        IsReadOnly = false;

                        // Init Cust Label
                        General.varCustShortNm = "Pick a Customer";
                        break;
                    case TrxStatus.Edit:
                        Title = "Update Sales Order";
                        IsReadOnly = false;
                        break;
                    case TrxStatus.View:
                        Title = "View Sales Order";
                        IsReadOnly = true;
                        break;
                    default:
                        break;
                }
            }
        }

        private TabViewItem _selectedTab;
        public TabViewItem SelectedTab
        {
            get => _selectedTab;
            // The New button shows only on the items tab of an editable order. The check runs only
            // when the tab changes, so a later change to IsReadOnly is not reflected until the
            // next tab change. The value must not be null.
            set
            {
                SetProperty(ref _selectedTab, value);
                IsNewVisible = value.Content.BindingContext is SalesOrderDetailsItemsContentViewModel && !IsReadOnly;
            }
        }

        /// <summary>
        /// Rounding table filled from the API in CalculateTrxTotal. GetRoundAdjAmt finds the entry
        /// whose intRemainder equals the last cent digit of the total (0 to 9) and adds its
        /// intRoundAmt in cents.
        /// </summary>
        private List<RoundSettingModel> _roundAdjSource = new List<RoundSettingModel>();
        public List<RoundSettingModel> RoundAdjSource
        {
            get => _roundAdjSource;
            set => SetProperty(ref _roundAdjSource, value);
        }

        public SalesOrderDetailsGeneralContentViewModel GeneralVM { get; set; }
        public SalesOrderDetailsItemsContentViewModel ItemsVM { get; set; }
        public NetworkApprovalRequestPageViewModel NetworkApprovalRequestVM { get; set; }

        private SalesOrderGeneralOutputModel _general = new SalesOrderGeneralOutputModel();
        public SalesOrderGeneralOutputModel General
        {
            get => _general;
            set => SetProperty(ref _general, value);
        }

        /// <summary>
        /// Order lines. Changes to this collection drive Items_CollectionChanged, and both save
        /// paths take it as the full line list.
        /// </summary>
        private ObservableCollection<SalesOrderItemOutputModel> _items = new ObservableCollection<SalesOrderItemOutputModel>();
        public ObservableCollection<SalesOrderItemOutputModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        private bool _isItemsEmpty;
        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => SetProperty(ref _isItemsEmpty, value);
        }

        /// <summary>
        /// When true, a save that completes also removes the saved items from the shared cart,
        /// matched by intInvID.
        /// </summary>
        private bool _isClearCartItemsAfterSave = false;
        public bool IsClearItemsFromCartAfterSave
        {
            get => _isClearCartItemsAfterSave;
            set => SetProperty(ref _isClearCartItemsAfterSave, value);
        }
        #endregion

        #region Methods - Lifecycle Methods

        private void InitPrefix()
        {
            General.dtSODate = DateTime.Now;
        }

        #endregion

        #region Methods - Commands
        private void InitCommands()
        {
            SaveSOCommand = new Command(OnSaveSOCommand, CanExecute);
            SavePrintSOCommand = new Command(OnSavePrintSOCommand, CanExecute);
        }

        /// <summary>
        /// Recomputes totals and the empty flag after every change. CalculateTrxTotal is async
        /// void, so on the web path the totals are updated only after its rounding-table request
        /// returns.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CalculateTrxTotal();
            IsItemsEmpty = Items.IsNullOrEmpty();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fills General and Items for the current mode. The IsPageSearching check drops a call
        /// that arrives while a load is still running, and finally clears the flag so a failed load
        /// can be retried. In Add mode the only effect is emptying Items.
        /// </summary>
        public async void LoadData()
        {
            if (!IsPageSearching)
            {
                try
                {
                    IsPageSearching = true;
                    GeneralVM.IsPageSearching = true;
                    ItemsVM.IsPageSearching = true;

                    // Cleared first before populating items
                    Items.Clear();

                    // Get details for view and edit mode only
                    if (PageStatus == TrxStatus.View || PageStatus == TrxStatus.Edit)
                    {
                        // Demo mode builds fixed header values and two lines in memory, with no
                        // network or database access.
                        if (AppHelper.IsDemoApp)
                        {
                            General.intSONo = 1001;
                            General.intCustID = 1001;
                            General.varCustShortNm = "Dummy Customer";
                            General.decCurrRate = 2.30M;
                            General.dtSODate = DateTime.Today;
                            General.intProjectCodeID = 1001;
                            General.charCustPONo = "Dummy PO No.";
                            General.intRefCodeID = 1002;
                            General.varRefNo = "Dummy Ref No.";
                            General.varRemarks = "Dummy Remarks";
                            General.decTotalAmt = 1050.53M;
                            General.decRoundAmt = 0.03M;

                            Items.AddRange(new List<SalesOrderItemOutputModel>
                            {
                                new SalesOrderItemOutputModel
                                {
                                    intInvID = 1001,
                                    charItemCode = "Item 001",
                                    varDesc = "Dummy Item 001",
                                    decOrderQty = 10,
                                    decUnitPrice = 550.00M,
                                    decDiscPercent1 = 10.00M,
                                    decDiscPercent2 = 0.00M,
                                },

                                new SalesOrderItemOutputModel
                                {
                                    intInvID = 1002,
                                    charItemCode = "Item 002",
                                    varDesc = "Dummy Item 002",
                                    decOrderQty = 10,
                                    decUnitPrice = 500.03M,
                                    decDiscPercent1 = 10.00M,
                                    decDiscPercent2 = 0.00M,
                                },
                            });
                        }
                        else
                        {
                            // Orders saved on this device take precedence over the offline server,
                            // which in turn takes precedence over the web API. Every branch reads
                            // CurrentOrder.intSONo, so an order must be assigned.
                            if (CurrentOrder != null && CurrentOrder.IsLocalMode)
                            {
                                General = await GetLocalOrderGeneralAsync();
                                Items.AddRange(await GetLocalOrderItemsAsync());
                            }
                            else if (IsOfflineMode)
                            {
                                General = await GetOfflineOrderGeneralAsync();
                                Items.AddRange(await GetOfflineOrderItemsAsync());
                            }
                            else
                            {
                                // Get Details from API for Normal View and Edit
                                var result = await ApiHelper.GetAsync<SalesOrderOutputModel>($"api/v1.0/SalesOrder/GetSalesOrderDetails/{CurrentOrder.intSONo}");
                                // The API header replaces the whole model bound to the General
                                // tab.
                                General = result.General;

                                // Ugly Solution for Showing Ref Code
                                if (result.General.intRefCodeID > 0)
                                {
                                    // Selects the ref code whose varValueField, read as a 64-bit
                                    // integer, equals the order's intRefCodeID; with no match
                                    // SelectedRefCode becomes null. Only the API path does this,
                                    // so orders from the local and offline sources keep
                                    // intRefCodeID without a selected entry.
                                    GeneralVM.SelectedRefCode = GeneralVM.RefCodes.Where(itm => Convert.ToInt64(itm.varValueField) == result.General.intRefCodeID).FirstOrDefault();
                                }

                                Items.AddRange(result.Items);
                            }
                        }
                    }

                    // Just Additional Checking in Case IsReadOnly value is not correctly loaded from API Result
                    if (PageStatus == TrxStatus.View)
                    {
                        // View mode is forced read-only, whatever the loaded flags say.
                        IsReadOnly = true;
                    }

                    if (PageStatus == TrxStatus.Edit)
                    {
                        // blnIsDelete is a string compared case-insensitively with "true", so
                        // "True" and "TRUE" count as deleted and any other text, empty included,
                        // does not.
                        bool isDeleted = General.blnIsDelete.ToUpper() == "true".ToUpper();

                        if (isDeleted)
                        {
                            DependencyService.Get<IToastMessageService>().LongAlert("Transaction Deleted, it is now in view only mode");
                        }

                        // At most one toast shows, and the deleted message takes precedence over
                        // the read-only one.
                        if (!isDeleted && General.blnIsReadOnly)
                        {
                            DependencyService.Get<IToastMessageService>().LongAlert("You are now in view only mode");
                        }
                        
                        // A deleted order is always read-only, as is one flagged read-only.
                        IsReadOnly = isDeleted || General.blnIsReadOnly;
                    }
                }
                catch (Exception e)
                {
                    // The error is logged and shown, but whatever General and Items were filled
                    // before the failure stay on the page.
                    ErrorHelper.LogAndAlert("Failed to load Sales Order Details.", e);
                }
                finally
                {
                    IsPageSearching = false;
                    GeneralVM.IsPageSearching = false;
                    ItemsVM.IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Opens the add-item popup and subscribes to its view model, so picks come back through
        /// AddItem_PropertyChanged. IsPageBusy stays raised only while the popup is being pushed,
        /// not while it remains open.
        /// </summary>
        public override async void OnNewCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(NewCommand);

                // If the page's BindingContext is not an AddItemPageViewModel, no handler is
                // attached and picks made in the popup are not added.
                var page = DependencyService.Get<INavigationService>().CreatePage(typeof(AddItemPageViewModel)) as PopupPage;

                AddItemPageViewModel AddItemVm = page.BindingContext as AddItemPageViewModel;

                if (AddItemVm != null)
                {
                    AddItemVm.PropertyChanged += AddItem_PropertyChanged;
                }

                await PopupNavigation.Instance.PushAsync(page, true);

            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(NewCommand);
            }
        }

        private async void OnSaveSOCommand()
        {
            await SaveSO();
        }

        private async void OnSavePrintSOCommand()
        {
            await SaveSO(true);
        }

        /// <summary>
        /// Checks run in order: customer, at least one line, a positive quantity on every line,
        /// then user confirmation. Any failed check returns before IsPageBusy or the HUD is
        /// touched. Save paths leave through base.OnBackCommand, which skips the unsaved-order
        /// prompt of this class's OnBackCommand.
        /// </summary>
        private async Task SaveSO(bool isPrintAfterSave = false)
        {
            var toast = DependencyService.Get<IToastMessageService>();

            // Validate Customer
            if (General.intCustID <= 0)
            {
                toast.LongAlert("You must select a customer.");
                return;
            }

            if (Items.Count <= 0)
            {
                toast.LongAlert("You must add at least 1 item.");
                return;
            }

            // A zero or negative quantity on any line blocks the save. For example, one line at
            // 0.00 stops it even when every other line is valid.
            if (Items.Where(x => x.decOrderQty <= 0.00M).Count() > 0)
            {
                toast.LongAlert("Order quantity of each item must be more than 0.");
                return;
            }

            if (!await Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want save this Sales Order?", "Confirm", "Cancel"))
            {
                return;
            }

            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(SaveSOCommand, SavePrintSOCommand);

                await Task.Run(() =>
                {
                    // Shows the progress HUD without a mask; finally dismisses it whatever the
                    // outcome.
                    DependencyService.Get<IHUDService>().Show(maskType: Daltelor.MCore.Enumerations.HUD.MaskType.None);
                });

                // A null header or line list produces a nothing-to-save toast instead of a save.
                if (General != null && Items != null)
                {
                    // ================= DEMO ======================
                    if (AppHelper.IsDemoApp)
                    {
                        await Application.Current.MainPage.DisplayAlert("Save Successful", $"Transaction No. : SO1234", "OK");

                        // Call the back
                        base.OnBackCommand();
                    }
                    else
                    {
                        // ================= OFFLINE SERVER ======================
                        if ((CurrentOrder != null && CurrentOrder.IsLocalMode) || IsOfflineMode)
                        {
                            // =============================================================
                            #region LOCAL DB - Add or Update Local Database
                            SQLiteAsyncConnection conn = await InitAndGetLocalDbConnectionAsync();

                            // Map the data
                            LocalSalesOrderGeneralModel localGeneral = General.MapToObject<SalesOrderGeneralOutputModel, LocalSalesOrderGeneralModel>();
                            // Header and lines are mapped into the row types stored in the
                            // on-device tables, and the local header takes decNetAmt as its
                            // document amount.
                            List<LocalSalesOrderItemModel> localItems = Items.MapToObject<SalesOrderItemOutputModel, LocalSalesOrderItemModel>();

                            // Set DocAmount
                            localGeneral.decSOAfterCalcAmt = localGeneral.decNetAmt;

                            // Created date and user are stamped on every local save, edits
                            // included, so an edited order records the time and user of its latest
                            // save.
                            localGeneral.dtCreatedDate = DateTime.Now;
                            localGeneral.varCreatedBy = AppHelper.CurrentApp.CurrentServer.Username;
                            
                            // Add or Update
                            if (PageStatus == TrxStatus.Add)
                            {
                                // Header and lines are written in one transaction, so a failure
                                // leaves neither half stored. The loop copies the header's
                                // intSONo, as it stands after Insert, into every line.
                                await conn.RunInTransactionAsync(conn2 =>
                                {
                                    // Insert Record
                                    conn2.Insert(localGeneral);

                                    // Set the Master ID to the Details
                                    foreach (var item in localItems)
                                    {
                                        item.intSONo = localGeneral.intSONo;
                                    }

                                    // Insert Details
                                    conn2.InsertAll(localItems);
                                    conn2.Commit();
                                });

                                // The connection is closed after each local add or edit; the next
                                // save opens a fresh one through InitAndGetLocalDbConnectionAsync.
                                await conn.CloseAsync();

                                await Application.Current.MainPage.DisplayAlert("Save Successful", $"Offline Transaction No. : {localGeneral.varTrxNo}", "OK");
                            }
                            else if (PageStatus == TrxStatus.Edit)
                            {
                                // Get Existing Items
                                var existingItems = await conn.QueryAsync<LocalSalesOrderItemModel>("SELECT * FROM LocalSalesOrderItemModel WHERE intSONo = ?", localGeneral.intSONo);

                                // Edit replaces the lines instead of matching them. The rows read
                                // before the transaction are deleted, and the current lines are
                                // inserted again under the same intSONo.
                                await conn.RunInTransactionAsync(conn2 =>
                                {
                                    // Update Record
                                    conn2.Update(localGeneral);

                                    // Delete Existing Items
                                    foreach (var existing in existingItems)
                                    {
                                        conn2.Delete(existing);
                                    }

                                    // Set the Master ID to the Details
                                    foreach (var item in localItems)
                                    {
                                        // Each line's intSODetailsNo is cleared to 0 before it is
                                        // inserted again, so no line keeps the number it was
                                        // loaded with.
                                        item.intSODetailsNo = 0;
                                        item.intSONo = localGeneral.intSONo;
                                    }

                                    // Insert Details
                                    conn2.InsertAll(localItems);
                                    conn2.Commit();
                                });

                                await conn.CloseAsync();

                                await Application.Current.MainPage.DisplayAlert("Save Successful", $"Updated Order: {localGeneral.varTrxNo}", "OK");
                            }

                            // Call the back
                            base.OnBackCommand();

                            #endregion
                        }
                        else
                        {
                            // ================= WEB SERVER ======================
                            // Construct Finalized Data
                            var data = new SalesOrderOutputModel()
                            {
                                General = General,
                                Items = Items,
                            };

                            // The web save posts header and lines together, and HasAR on the
                            // result decides between the success alert and the network approval
                            // popup.
                            var result = await ApiHelper.PostAsync<SalesOrderSaveOutputModel>("api/v1.0/SalesOrder/SaveSalesOrder", data);

                            if (result.HasAR)
                            {
                                // Alert for save success
                                if (PageStatus == TrxStatus.Add)
                                    await Application.Current.MainPage.DisplayAlert("Save Successful", $"Transaction No. : {result.Output.varTrxNo}", "OK");

                                if (PageStatus == TrxStatus.Edit)
                                    await Application.Current.MainPage.DisplayAlert("Save Successful", $"Updated Order: {result.Output.varTrxNo}", "OK");

                                // Call the back
                                base.OnBackCommand();
                            }
                            else
                            {
                                // Without HasAR the page stays open. The popup receives the order,
                                // the validation title and message, the per-line results and the
                                // authorization details.
                                PromptNetworkApprovalRequest(data, result.varTitle, result.varHeaderARValidationMsg, result.ARResult, result.AuthorizationResult);
                            }
                        }

                        // Not reached in demo mode. Runs after the local or web branch returns
                        // without throwing, whatever HasAR was, and removes every cart line whose
                        // intInvID appears in the order.
                        if (IsClearItemsFromCartAfterSave)
                        {
                            // ================= Remove Added SO Items ======================
                            var itemsToBeRemoved = Items.Select(i => i.intInvID);
                            // For example, an order holding items 1001 and 1002 removes every cart
                            // line for either item.
                            await CartHelper.RemoveItemAsync(CartHelper.CurrentCart.Items.Where(x => itemsToBeRemoved.Contains(x.intInvID)).ToList());
                        }
                        
                    }
                }
                else
                {
                    toast.LongAlert("There is nothing to be saved.");
                }
            }
            catch (Exception e)
            {
                // The exception text is added to the alert message; finally still clears the busy
                // state, refreshes both commands and dismisses the HUD.
                ErrorHelper.LogAndAlert("SO Save Failed: " + e.Message, e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(SaveSOCommand, SavePrintSOCommand);
                DependencyService.Get<IHUDService>().Dismiss();
            }
        }

        /// <summary>
        /// Creates the database folder and both order tables on first use, with auto-incrementing
        /// primary keys. It hands the connection to the caller, which closes it after saving.
        /// </summary>
        private async Task<SQLiteAsyncConnection> InitAndGetLocalDbConnectionAsync()
        {
            // Ensure local database directory is created
            string localDbDirPath = LocalDataHelper.GetLocalDbFolderPath();

            if (!Directory.Exists(localDbDirPath))
            {
                Directory.CreateDirectory(localDbDirPath);
            }

            // Init Local Database Conns
            SQLiteAsyncConnection conn = LocalDataHelper.GetCreateWriteOfflineAsyncConnection();
            // Create Local Doc if not exist
            if (!await SQLiteHelper.IsTableExistAsync(conn, nameof(LocalSalesOrderGeneralModel)))
            {
                await conn.CreateTableAsync<LocalSalesOrderGeneralModel>(CreateFlags.AutoIncPK);
            }

            // Create Local Doc Item if not exist
            if (!await SQLiteHelper.IsTableExistAsync(conn, nameof(LocalSalesOrderItemModel)))
            {
                await conn.CreateTableAsync<LocalSalesOrderItemModel>(CreateFlags.AutoIncPK);
            }

            return conn;
        }

        private void AddItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each HasItemSelected notification appends one line built from the popup's
            // SelectedItem, whatever the flag's new value. The list price becomes the unit price
            // and the quantity starts at 1. The add fires CollectionChanged, which recalculates
            // the totals.
            if (e.PropertyName == nameof(AddItemPageViewModel.HasItemSelected))
            {
                var addItemVm = sender as AddItemPageViewModel;

                if (addItemVm != null)
                {
                    Items.Add(new SalesOrderItemOutputModel()
                    {
                        intInvID = addItemVm.SelectedItem.intInvID,
                        charItemCode = addItemVm.SelectedItem.charItemCode,
                        charAssemblyType = addItemVm.SelectedItem.charAssemblyType,
                        varDesc = addItemVm.SelectedItem.varDesc,
                        varModel = addItemVm.SelectedItem.varModel,
                        varBrandNm = addItemVm.SelectedItem.varBrandNm,
                        decUnitPrice = addItemVm.SelectedItem.decListPrice,
                        decAvgCost = addItemVm.SelectedItem.decAvgCost,
                        decCost = addItemVm.SelectedItem.decCost,
                        decOrderQty = 1.00M,
                        decGSTRate = addItemVm.SelectedItem.decGSTRate,
                        intGSTGrpID = addItemVm.SelectedItem.intGSTGrpID,
                        intGrpID = addItemVm.SelectedItem.intGrpID,
                        intBrandID = addItemVm.SelectedItem.intBrandID,
                        intItemTypeID = addItemVm.SelectedItem.intItemTypeID,
                        intStockUnitID = addItemVm.SelectedItem.intStockUnitID,
                        decMinimumSP = addItemVm.SelectedItem.decMinimumSP,
                        decRecommendedPrice = addItemVm.SelectedItem.decRecommendedPrice
                    });
                }
            }
        }

        /// <summary>
        /// Demo and offline-server modes only sum decAfterDiscAmt, with no rounding, tax or
        /// rounding adjustment, and leave the totals unchanged when Items is empty. The web path
        /// reloads the rounding table on every call, rounds the line total and tax to 2 places, and
        /// sets all three amounts to zero when Items is empty.
        /// </summary>
        public async void CalculateTrxTotal()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    if (Items.Count > 0)
                    {
                        decimal total = 0.00M;

                        foreach (var item in Items)
                        {
                            total += item.decAfterDiscAmt;
                        }

                        General.decTotalAmt = total;
                        return;
                    }
                }
                else if (IsOfflineMode)
                {
                    if (Items.Count > 0)
                    {
                        decimal total = 0.00M;

                        foreach (var item in Items)
                        {
                            total += item.decAfterDiscAmt;
                        }

                        General.decTotalAmt = total;
                        return;
                    }
                }
                else
                {
                    // Initialize Round Settings
                    RoundAdjSource = await ApiHelper.GetAsync<List<RoundSettingModel>>($"api/v1.0/SalesOrder/GetSalesOrderRoundAdjSetting/SO");

                    if (Items.Count > 0)
                    {
                        decimal total = 0.00M;
                        decimal tax = 0.00M;

                        foreach (var item in Items)
                        {
                            total += item.decAfterDiscAmt;
                            tax += item.decTaxAmount;
                        }

                        // For example, line totals of 495.004 and 450.03 sum to 945.034 and are
                        // stored as 945.03.
                        General.decTotalAmt = Math.Round(total, 2);
                        General.decGSTAmt = Math.Round(tax, 2);

                        // The adjustment is based on total plus GST and is set only when the table
                        // has entries; otherwise decRoundAmt keeps its previous value.
                        if (RoundAdjSource?.Count() > 0)
                        {
                            General.decRoundAmt = GetRoundAdjAmt(General.decTotalAmt + General.decGSTAmt);
                        }
                    }
                    else
                    {
                        General.decTotalAmt = 0.00M;
                        General.decGSTAmt = 0.00M;
                        General.decRoundAmt = 0.00M;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures, including the rounding-table request or a cent digit with no table
                // entry, are logged and shown, and the totals stay as last set.
                ErrorHelper.LogAndAlert("Error calculating Transaction Total.", e);
            }
        }

        // Get Rounding Adjustment Amount
        private decimal GetRoundAdjAmt(decimal decTrxTotalBeforeAdj)
        {
            // The total is rounded to cents, with a tiny nudge first so an exact half cent rounds
            // up instead of to even under Math.Round's default; its last cent digit then picks the
            // table entry. Example: 105.47 gives 10547 cents and remainder 7, and if that entry's
            // intRoundAmt is 3 the result is 105.50 minus 105.47, an adjustment of 0.03.
            int intRemainder = Convert.ToInt32((Math.Round(decTrxTotalBeforeAdj + 0.000001M, 2) / 0.01M)) % 10;

            // First throws when no entry has this remainder, and CalculateTrxTotal catches the
            // exception.
            long intRoundAmt = RoundAdjSource.First(i => i.intRemainder == intRemainder).intRoundAmt;

            // Convert.ToInt32 rounds the cent count to the nearest integer, sending exact halves
            // to the even one.
            return (Convert.ToDecimal(Convert.ToInt32(decTrxTotalBeforeAdj / 0.01M) + intRoundAmt) * 0.01M) - Math.Round(decTrxTotalBeforeAdj, 2);
        }

        /// <summary>
        /// Builds the approval request around the unsaved order, using its intSONo as the
        /// transaction ID and SO as the module, then fills the popup's view model and shows it.
        /// Leaving the order page afterwards depends on NetworkApprovalRequest_PropertyChanged.
        /// </summary>
        private async void PromptNetworkApprovalRequest(SalesOrderOutputModel SOModel, string varHeaderARResultTitle, string varHeaderARResultMessage, List<TrxDetailsForARCheckingModel> ARCheckingResult, List<NetworkApprovalAuthorizationInfoModel> AuthorizationResult)
        {
            try
            {
                var NetworkApprovalInfo = new NetworkApprovalTransactionDetailsInputModel()
                {
                    SOData = SOModel,
                    intTrxID = SOModel.General.intSONo,
                    varModuleShortNm = "SO"
                };

                var page = new NetworkApprovalRequestPage();

                NetworkApprovalRequestPageViewModel networkApprovalRequestPageViewModel = page.BindingContext as NetworkApprovalRequestPageViewModel;

                if (networkApprovalRequestPageViewModel != null)
                {
                    networkApprovalRequestPageViewModel.PropertyChanged += NetworkApprovalRequest_PropertyChanged;

                    networkApprovalRequestPageViewModel.NetworkApprovalInfo = NetworkApprovalInfo;
                    networkApprovalRequestPageViewModel.varHeaderARTitle = varHeaderARResultTitle;
                    networkApprovalRequestPageViewModel.varHeaderARMessage = varHeaderARResultMessage;
                    networkApprovalRequestPageViewModel.ARCheckingResult = ARCheckingResult;
                    // AuthorizationDetails is set on the request object just assigned, so this
                    // must follow the NetworkApprovalInfo assignment.
                    networkApprovalRequestPageViewModel.NetworkApprovalInfo.AuthorizationDetails = AuthorizationResult;
                }

                await PopupNavigation.Instance.PushAsync(page, true);
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
        }

        private void NetworkApprovalRequest_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change notification for IsNetworkApprovalRequested closes the order page through
            // the base back handler, skipping the unsaved-order prompt.
            if (e.PropertyName == nameof(NetworkApprovalRequestPageViewModel.IsNetworkApprovalRequested))
            {
                base.OnBackCommand();
            }
        }

        /// <summary>
        /// Reads the header from the shared offline database. The date also comes back aliased as
        /// varSODate and is converted into dtSODate on the first row, which is the row returned.
        /// </summary>
        private async Task<SalesOrderGeneralOutputModel> GetOfflineOrderGeneralAsync()
        {
            var query = "SELECT\tso.*, so.dtSODate AS varSODate\nFROM\t\tmvwSal_SOForOfflineTbl so\n"
                        + $"WHERE\t\tso.intSONo = {CurrentOrder.intSONo}\n";

            var result = await OfflineDataHelper.SharedOfflineQueryAsync<SalesOrderGeneralOutputModel>(query);
            result.FirstOrDefault().dtSODate = Convert.ToDateTime(result.FirstOrDefault().varSODate);

            // Show View
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Reads the current order's lines from the offline details table, matched by order number.
        /// </summary>
        private async Task<List<SalesOrderItemOutputModel>> GetOfflineOrderItemsAsync()
        {
            var query = "SELECT\tsod.*\nFROM\t\tmvwSal_SODetailsForOfflineTbl sod\n"
                        + $"WHERE\t\tsod.intSoNo = {CurrentOrder.intSONo}\n";

            var result = await OfflineDataHelper.SharedOfflineQueryAsync<SalesOrderItemOutputModel>(query);

            // Show View
            return result;
        }

        /// <summary>
        /// Reads the header saved on this device for the current order number and maps it back to
        /// the output model the page binds to; the first row is returned.
        /// </summary>
        private async Task<SalesOrderGeneralOutputModel> GetLocalOrderGeneralAsync()
        {
            var query = "SELECT\tso.*\nFROM\t\tLocalSalesOrderGeneralModel so\n"
                        + $"WHERE\t\tso.intSONo = {CurrentOrder.intSONo}\n";

            var result = await LocalDataHelper.SharedOfflineQueryAsync<LocalSalesOrderGeneralModel>(query);

            // Show View
            return result.MapToObject<LocalSalesOrderGeneralModel, SalesOrderGeneralOutputModel>().FirstOrDefault();
        }

        /// <summary>
        /// Reads this device's saved lines for the order and maps them to the page's line model.
        /// </summary>
        private async Task<List<SalesOrderItemOutputModel>> GetLocalOrderItemsAsync()
        {
            var query = "SELECT\tsod.*\nFROM\t\tLocalSalesOrderItemModel sod\n"
                        + $"WHERE\t\tsod.intSoNo = {CurrentOrder.intSONo}\n";

            var result = await LocalDataHelper.SharedOfflineQueryAsync<LocalSalesOrderItemModel>(query);

            // Show View
            return result.MapToObject<LocalSalesOrderItemModel, SalesOrderItemOutputModel>();
        }

        /// <summary>
        /// Add mode, and Edit while still editable, ask before leaving because changes would be
        /// lost, and Cancel keeps the page open. View and read-only Edit leave directly.
        /// </summary>
        protected async override void OnBackCommand()
        {
            // For Add and Edit Not in Read Only Mode, check if left without saving
            if (PageStatus == TrxStatus.Add || (PageStatus == TrxStatus.Edit && !IsReadOnly))
            {
                if (await Application.Current.MainPage.DisplayAlert("Leave this order", $"Your order will not be saved if you leave now.", "Confirm", "Cancel") == true)
                {
                    base.OnBackCommand();
                }

                return;
            }

            base.OnBackCommand();
        }
        #endregion
    }
    #endregion
}
