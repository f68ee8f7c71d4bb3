/*
 * Drives the cash sales detail page: it loads one order's header and item lines, keeps the
 * transaction totals in step with the item list, and saves the order. Loading and saving each
 * choose among a local SQLite store for orders flagged as local, an offline server copy, and the
 * web API, with a demo branch that uses fixed sample data instead. PageStatus must be set before
 * CurrentOrder, because the CurrentOrder setter starts LoadData at once and LoadData reads
 * PageStatus to decide whether to fetch; GeneralVM and ItemsVM must already be assigned by then.
 * Items arrive through an item picker popup, and an online save that the server does not approve
 * opens a network approval popup.
 */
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
using Daltelor.MCore.Services;
using Daltelor.MCore.ViewModels;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using static System.FormattableString;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// Page view model that owns the order header (General) and its lines (Items), which the
    /// general and items content view models on the tabs display and edit.
    /// </summary>
    public class CashSalesDetailsPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Starts read-only so nothing is editable until PageStatus switches the page to Add or
        /// Edit.
        /// </summary>
        private bool _isReadOnly = true;
        /// <summary>
        /// Mirrors whether Items is null or empty; refreshed on every change to the collection.
        /// </summary>
        private bool _isItemsEmpty;
        /// <summary>
        /// When set, a successful save pass also removes the saved items from the shared cart.
        /// </summary>
        private bool _isClearCartItemsAfterSave;
        private CashSalesGeneralOutputModel _general = new CashSalesGeneralOutputModel();
        private ObservableCollection<CashSalesItemOutputModel> _items = new ObservableCollection<CashSalesItemOutputModel>();
        private TabViewItem _selectedTab;
        /// <summary>
        /// None until the caller sets a status; LoadData only fetches data for View and Edit.
        /// </summary>
        private Enumerations.TrxStatus _pageStatus = Enumerations.TrxStatus.None;
        /// <summary>
        /// Rounding table from the server, one entry per last cent digit, used by GetRoundAdjAmt.
        /// </summary>
        private List<RoundSettingModel> _roundAdjSource;
        /// <summary>
        /// The listing row that was opened; its intCSNo keys every load query and its IsLocalMode
        /// flag picks the local store.
        /// </summary>
        private CashSalesListingOutputModel _currentOrder;

        /// <summary>
        /// Data Primitives.
        /// </summary>
        public ICommand SaveCSCommand { get; private set; }
        /// <summary>
        /// Same save flow as SaveCSCommand but passes true for printing after save; both share the
        /// CanExecute check from the base class.
        /// </summary>
        public ICommand SavePrintCSCommand { get; private set; }
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }
        /// <summary>
        /// Bound for the empty-list state of the items tab.
        /// </summary>
        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => SetProperty(ref _isItemsEmpty, value);
        }
        /// <summary>
        /// Read by SaveCS after saving to decide whether to prune the cart.
        /// </summary>
        public bool IsClearItemsFromCartAfterSave
        {
            get => _isClearCartItemsAfterSave;
            set => SetProperty(ref _isClearCartItemsAfterSave, value);
        }

        /// <summary>
        /// View models.
        /// </summary>
        public CashSalesDetailsGeneralContentViewModel GeneralVM { get; set; }
        /// <summary>
        /// Items tab view model; its IsPageSearching flag is toggled together with this page's
        /// during LoadData.
        /// </summary>
        public CashSalesDetailsItemsContentViewModel ItemsVM { get; set; }
        /// <summary>
        /// Held as a property here, although PromptNetworkApprovalRequest takes the popup's own
        /// view model from the page it creates.
        /// </summary>
        public NetworkApprovalRequestPageViewModel NetworkApprovalRequestVM { get; set; }

        /// <summary>
        /// UI Controller properties.
        /// </summary>
        public TabViewItem SelectedTab
        {
            get => _selectedTab;
            // Switching tabs recomputes whether the New (add item) button shows.
            set
            {
                SetProperty(ref _selectedTab, value);
                // New shows only on the items tab and only while the page is editable. It is not
                // recomputed when IsReadOnly changes later, only when the tab changes.
                IsNewVisible = value.Content.BindingContext is CashSalesDetailsItemsContentViewModel && !IsReadOnly;
            }
        }
        /// <summary>
        /// Order header. Replaced wholesale by LoadData for View and Edit, otherwise edited in
        /// place.
        /// </summary>
        public CashSalesGeneralOutputModel General
        {
            get => _general;
            set => SetProperty(ref _general, value);
        }
        public List<RoundSettingModel> RoundAdjSource
        {
            get => _roundAdjSource;
            set => SetProperty(ref _roundAdjSource, value);
        }
        /// <summary>
        /// The collection object itself gets the CollectionChanged handler in the constructor, so a
        /// collection assigned through this setter is not watched for changes.
        /// </summary>
        public ObservableCollection<CashSalesItemOutputModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }
        public CashSalesListingOutputModel CurrentOrder
        {
            get => _currentOrder;
            // Assigning an order immediately triggers a load, so PageStatus must already hold View
            // or Edit for the order's data to be fetched.
            set
            {
                SetProperty(ref _currentOrder, value);
                // The transaction number becomes the subtitle before loading starts.
                SubTitle = value.varTrxNo;
                LoadData();
            }
        }
        public Enumerations.TrxStatus PageStatus
        {
            get => _pageStatus;
            // Setting the status sets the title, subtitle and editability in one step.
            set
            {
                SetProperty(ref _pageStatus, value);
                switch (value)
                {
                    // A new order becomes editable and shows a prompt in the customer name until
                    // one is picked.
                    case Enumerations.TrxStatus.Add:
                        Title = "Cash Sales";
                        SubTitle = "Add New";
                        IsReadOnly = false;
                        General.varCustShortNm = "Pick a Customer";
                        break;
                    // Edit starts editable, but LoadData may switch it back to read-only from the
                    // flags returned with the order.
                    case Enumerations.TrxStatus.Edit:
                        Title = "Update Cash Sales";
                        IsReadOnly = false;
                        break;
                    // Delete shares the View layout and is read-only.
                    case Enumerations.TrxStatus.View:
                    case Enumerations.TrxStatus.Delete:
                        Title = "View Cash Sales";
                        IsReadOnly = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the default date and commands first, then hooks Items so any later add, remove or
        /// clear recalculates totals.
        /// </summary>
        public CashSalesDetailsPageViewModel()
        {
            InitPrefix();
            InitCommands();
            Items.CollectionChanged += Items_CollectionChanged;
        }

        private void InitPrefix()
        {
            // Default date for a new order; LoadData replaces General for existing orders.
            General.dtTransactionDate = DateTime.Now;
        }

        private void InitCommands()
        {
            // Both save commands use the base CanExecute, which is refreshed around saves through
            // CommandHelper.
            SaveCSCommand = new Command(OnSaveCSCommand, CanExecute);
            SavePrintCSCommand = new Command(OnSavePrintCSCommand, CanExecute);
        }

        /// <summary>
        /// Runs on every add, remove or clear of Items, so totals and the empty flag always follow
        /// the list.
        /// </summary>
        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Online this starts a fresh request for the rounding settings on each change.
            CalculateTrxTotal();
            IsItemsEmpty = Items.IsNullOrEmpty();
        }

        /// <summary>
        /// Loads one order into General and Items. Only View and Edit fetch anything. The source is
        /// chosen in this order: demo data, the local store when CurrentOrder is local, the offline
        /// server copy, otherwise the API. Errors are logged and shown, and the busy flags are
        /// always cleared.
        /// </summary>
        public async void LoadData()
        {
            // Guards against a second overlapping load, since the CurrentOrder setter can fire
            // while one is running.
            if (IsPageSearching)
                return;

            try
            {
                // The busy flag is set on this page and both tab view models so all of them show
                // loading together.
                IsPageSearching = true;
                GeneralVM.IsPageSearching = true;
                ItemsVM.IsPageSearching = true;
                // Clearing first means a reload never appends to the old lines; the clear also
                // fires CollectionChanged and so recalculates totals.
                Items.Clear();

                // Add and Delete statuses skip fetching and keep whatever General and Items
                // already hold.
                if (PageStatus == Enumerations.TrxStatus.View || PageStatus == Enumerations.TrxStatus.Edit)
                {
                    // Demo mode fills fixed sample values instead of querying anything.
                    if (AppHelper.IsDemoApp)
                    {
                        General.intCSNo = 1001;
                        General.intCustID = 1001;
                        General.varCustShortNm = "Dummy Customer";
                        General.decCurrRate = 2.3m;
                        General.dtTransactionDate = DateTime.Today;
                        General.intRefCodeID = 1002;
                        General.varRefNo = "Dummy Ref No.";
                        General.varRemarks = "Dummy Remarks";
                        General.decTotalAmt = 1050.53m;
                        General.decRoundAmt = 0.03m;
                        Items.AddRange(new List<CashSalesItemOutputModel>
                        {
                            new CashSalesItemOutputModel
                            {
                                intInvID = 1001,
                                charItemCode = "Item 001",
                                varDesc = "Dummy Item 001",
                                decOrderQty = 10,
                                decUnitPrice = 550.00m,
                                decDiscPercent1 = 10.00m,
                                decDiscPercent2 = 0.00m
                            },
                            new CashSalesItemOutputModel
                            {
                                intInvID = 1002,
                                charItemCode = "Item 002",
                                varDesc = "Dummy Item 002",
                                decOrderQty = 10,
                                decUnitPrice = 500.03m,
                                decDiscPercent1 = 10.00m,
                                decDiscPercent2 = 0.00m
                            },
                        });
                    }
                    else
                    {
                        // Local orders are read from the local database and mapped from the local
                        // models to the output models used by the page.
                        if (CurrentOrder != null && CurrentOrder.IsLocalMode)
                        {
                            General = await GetLocalOrderGeneralAsync();
                            Items.AddRange(await GetLocalOrderItemsAsync());
                        }
                        else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                        {
                            // An offline server reads the header and lines from its offline views
                            // by intCSNo.
                            General = await GetOfflineOrderGeneralAsync();
                            Items.AddRange(await GetOfflineOrderItemsAsync());
                        }
                        else
                        {
                            // Online, the header and lines come back together in one response for
                            // the order's intCSNo.
                            var result = await ApiHelper.GetAsync<CashSalesOutputModel>($"api/v1.0/CashSales/GetCashSalesDetails/{CurrentOrder.intCSNo}");
                            General = result.General;
                            // A positive intRefCodeID is matched to the reference code list by
                            // converting each varValueField to Int64; FirstOrDefault leaves the
                            // selection null when none matches.
                            if (result.General.intRefCodeID > 0)
                            {
                                GeneralVM.SelectedRefCode = GeneralVM.RefCodes
                                    .Where((ComboBoxOutputModel itm) => { return Convert.ToInt64(itm.varValueField) == result.General.intRefCodeID; })
                                    .FirstOrDefault();
                            }
                            // Lines are added after General is replaced, so any total
                            // recalculation fired by the add uses the loaded header.
                            Items.AddRange(result.Items);
                        }
                    }
                }

                // View forces read-only even if the status setter ran earlier.
                if (PageStatus == Enumerations.TrxStatus.View)
                {
                    IsReadOnly = true;
                }

                if (PageStatus == Enumerations.TrxStatus.Edit)
                {
                    // blnIsDelete is a string, compared case-insensitively with "true"; any other
                    // value counts as not deleted.
                    bool isDeleted = General.blnIsDelete.ToUpper() == "true".ToUpper();
                    if (isDeleted)
                    {
                        DependencyService.Get<IToastMessageService>().LongAlert("Transaction Deleted, it is now in view only mode");
                    }
                    // The read-only toast shows only when the order is not deleted, so the user
                    // sees one message, not two.
                    if (!isDeleted && General.blnIsReadOnly)
                    {
                        DependencyService.Get<IToastMessageService>().LongAlert("You are now in view only mode");
                    }
                    // In Edit mode the server's read-only flag replaces the editable state set by
                    // PageStatus. A deleted order is always read-only.
                    IsReadOnly = isDeleted || General.blnIsReadOnly;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the chosen data source is logged and shown; General and Items
                // keep whatever was loaded before the error.
                ErrorHelper.LogAndAlert("Failed to load Cash Sales Details.", ex);
            }
            finally
            {
                // Cleared in finally so the guard at the top does not block later loads after an
                // error.
                IsPageSearching = false;
                GeneralVM.IsPageSearching = false;
                ItemsVM.IsPageSearching = false;
            }
        }

        /// <summary>
        /// Reads the header of CurrentOrder from the offline cash sales view; returns null when no
        /// row matches.
        /// </summary>
        private async Task<CashSalesGeneralOutputModel> GetOfflineOrderGeneralAsync()
        {
            // The order number is passed as a positional parameter for the ? placeholder, not
            // formatted into the text.
            string selectChild1 = Invariant(
                $"SELECT\tcs.*\nFROM\t\tmvwSal_CashSalesForOfflineTbl cs\n"
            );
            string filterChild1 = Invariant(
                $"WHERE\t\tcs.intCSNo = ?\n"
            );
            return (await OfflineDataHelper.SharedOfflineQueryAsync<CashSalesGeneralOutputModel>(selectChild1 + filterChild1, CurrentOrder.intCSNo)).FirstOrDefault();
        }

        /// <summary>
        /// Reads all lines of CurrentOrder from the offline cash sales details view; an order with
        /// no lines gives an empty list.
        /// </summary>
        private async Task<List<CashSalesItemOutputModel>> GetOfflineOrderItemsAsync()
        {
            string selectChild2 = Invariant(
                $"SELECT\tcsd.*\nFROM\t\tmvwSal_CashSalesDetailsForOfflineTbl csd\n"
            );
            string filterChild2 = Invariant(
                $"WHERE\t\tcsd.intCSNo = ?\n"
            );
            return await OfflineDataHelper.SharedOfflineQueryAsync<CashSalesItemOutputModel>(selectChild2 + filterChild2, CurrentOrder.intCSNo);
        }

        /// <summary>
        /// Reads the header of a locally saved order and maps it from the local model to the output
        /// model; null when no row matches.
        /// </summary>
        private async Task<CashSalesGeneralOutputModel> GetLocalOrderGeneralAsync()
        {
            string child1 = Invariant(
                $"SELECT\tcs.*\nFROM\t\tLocalCashSalesGeneralModel cs\n"
            );
            string filterChild1 = Invariant(
                $"WHERE\t\tcs.intCSNo = ?\n"
            );

            // Mapping happens before FirstOrDefault, so the whole result list is mapped and only
            // its first element kept.
            return (await LocalDataHelper.SharedOfflineQueryAsync<LocalCashSalesGeneralModel>(child1 + filterChild1, CurrentOrder.intCSNo))
                .MapToObject<LocalCashSalesGeneralModel, CashSalesGeneralOutputModel>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Reads the lines of a locally saved order by intCSNo and maps each one to the output item
        /// model.
        /// </summary>
        private async Task<List<CashSalesItemOutputModel>> GetLocalOrderItemsAsync()
        {
            string child2 = Invariant(
                $"SELECT\tcsd.*\nFROM\t\tLocalCashSalesItemModel csd\n"
            );
            string filterChild2 = Invariant(
                $"WHERE\t\tcsd.intCSNo = ?\n"
            );

            return (await LocalDataHelper.SharedOfflineQueryAsync<LocalCashSalesItemModel>(child2 + filterChild2, CurrentOrder.intCSNo))
                .MapToObject<LocalCashSalesItemModel, CashSalesItemOutputModel>();
        }

        /// <summary>
        /// Opens the item picker as a popup and listens to its view model, so each item chosen
        /// there becomes a new order line.
        /// </summary>
        public override async void OnNewCommand()
        {
            try
            {
                // Busy is raised and NewCommand refreshed so the button cannot open a second
                // picker while this one is being pushed.
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(NewCommand);

                // The page comes from the navigation service and is cast to a popup page; its
                // binding context is expected to be an AddItemPageViewModel.
                var page = DependencyService.Get<INavigationService>().CreatePage(typeof(AddItemPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
                // If the binding context has another type, the popup still opens but selections
                // are not added to the order.
                var popVM = page.BindingContext as AddItemPageViewModel;
                if (popVM != null)
                    popVM.PropertyChanged += AddItem_PropertyChanged;

                await PopupNavigation.Instance.PushAsync(page);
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

        /// <summary>
        /// Reacts only to HasItemSelected on the picker view model and copies the selected item
        /// into a new line.
        /// </summary>
        private void AddItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasItemSelected")
            {
                AddItemPageViewModel addItemVM = sender as AddItemPageViewModel;
                if (addItemVM != null)
                {
                    // Every selection adds a separate line with quantity 1, even for an item
                    // already in the list. The unit price starts at the item's list price; the Add
                    // fires CollectionChanged and so recalculates totals.
                    Items.Add(new CashSalesItemOutputModel
                    {
                        intInvID = addItemVM.SelectedItem.intInvID,
                        charItemCode = addItemVM.SelectedItem.charItemCode,
                        charAssemblyType = addItemVM.SelectedItem.charAssemblyType,
                        varDesc = addItemVM.SelectedItem.varDesc,
                        varModel = addItemVM.SelectedItem.varModel,
                        varBrandNm = addItemVM.SelectedItem.varBrandNm,
                        decUnitPrice = addItemVM.SelectedItem.decListPrice,
                        decAvgCost = addItemVM.SelectedItem.decAvgCost,
                        decCost = addItemVM.SelectedItem.decCost,
                        decOrderQty = 1,
                        decGSTRate = addItemVM.SelectedItem.decGSTRate,
                        intGSTGrpID = addItemVM.SelectedItem.intGSTGrpID,
                        intGrpID = addItemVM.SelectedItem.intGrpID,
                        intBrandID = addItemVM.SelectedItem.intBrandID,
                        intItemTypeID = addItemVM.SelectedItem.intItemTypeID,
                        intStockUnitID = addItemVM.SelectedItem.intStockUnitID,
                        decMinimumSP = addItemVM.SelectedItem.decMinimumSP,
                        decRecommendedPrice = addItemVM.SelectedItem.decRecommendedPrice
                    });
                }
            }
        }

        /// <summary>
        /// Leaving an editable order asks for confirmation first, because unsaved changes are lost;
        /// read-only pages leave at once.
        /// </summary>
        protected override async void OnBackCommand()
        {
            // Covers new orders and edits that are still editable; an Edit page made read-only by
            // LoadData skips the prompt.
            if (PageStatus == Enumerations.TrxStatus.Add || (PageStatus == Enumerations.TrxStatus.Edit && !IsReadOnly))
            {
                bool isConfirmed = await Application.Current.MainPage.DisplayAlert("Leave this order", "Your order will not be saved if you leave now.", "Confirm", "Cancel");
                if (isConfirmed)
                    base.OnBackCommand();
            }
            else
            {
                base.OnBackCommand();
            }
        }

        /// <summary>
        /// Save without printing; async void because it runs from a command.
        /// </summary>
        private async void OnSaveCSCommand()
        {
            await SaveCS();
        }

        private async void OnSavePrintCSCommand()
        {
            await SaveCS(true);
        }

        /// <summary>
        /// Checks the lines, confirms with the user, then saves to the local store or the API and
        /// navigates back on success. Every step after confirmation runs under the busy flag and
        /// HUD, which are always released in finally.
        /// </summary>
        private async Task SaveCS(bool isPrintAfterSave = false)
        {
            var toast = DependencyService.Get<IToastMessageService>();
            var hud = DependencyService.Get<IHUDService>();

            // Validation runs before the confirmation dialog, so an invalid order never asks to
            // confirm.
            if (Items.Count <= 0)
            {
                toast.LongAlert("You must add at least 1 item.");
                return;
            }
            // Any line with quantity zero or below stops the save.
            if (Items.Where(x => x.decOrderQty <= 0).Count() > 0)
            {
                toast.LongAlert("Order quantity of each item must be more than 0.");
                return;
            }
            // A missing customer does not stop the save: any value of zero or below is set to 0,
            // which the toast names as the CASH SALES default customer.
            if (General.intCustID <= 0)
            {
                toast.LongAlert("No customer selected" + Environment.NewLine + "CASH SALES as default customer.");
                General.intCustID = 0;
            }

            // Cancelling here leaves the page unchanged, with no busy state set.
            bool isConfirmed = await Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want save this Cash Sales?", "Confirm", "Cancel");
            if (isConfirmed)
            {
                try
                {
                    // Busy is raised and both save commands refreshed before work starts so
                    // neither can be pressed again mid-save.
                    IsPageBusy = true;
                    CommandHelper.RefreshCommandCanExecute(SaveCSCommand, SavePrintCSCommand);
                    // The HUD is shown from a background task, with -1 passed as its second
                    // argument and a black mask.
                    await Task.Run(() =>
                    {
                        hud.Show(null, -1, Daltelor.MCore.Enumerations.HUD.MaskType.Black);
                    });

                    if (General != null && Items != null)
                    {
                        // Demo mode only shows a fixed success message and does not navigate back.
                        if (AppHelper.IsDemoApp)
                        {
                            await Application.Current.MainPage.DisplayAlert("Save Successful", "Transaction No. : CS1234", "OK");
                        }
                        else
                        {
                            // && binds tighter than ||, so this is true for a local-mode order or,
                            // with any order, on an offline server; both save to the local
                            // database.
                            if (CurrentOrder != null && CurrentOrder.IsLocalMode
                                || AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                            {
                                // Ensures the folder and both local tables exist before writing.
                                var conn = await InitAndGetLocalDbConnectionAsync();
                                var localGeneral = General.MapToObject<CashSalesGeneralOutputModel, LocalCashSalesGeneralModel>();
                                var localItems = Items.MapToObject<CashSalesItemOutputModel, LocalCashSalesItemModel>();

                                // The local copy records the net amount as its after-calculation
                                // amount and stamps the creation time and current user.
                                localGeneral.decAfterCalcAmt = localGeneral.decNetAmt;
                                localGeneral.dtCreatedDate = DateTime.Now;
                                localGeneral.varCreatedBy = AppHelper.CurrentApp.CurrentServer.Username;

                                // A new order inserts the header and its lines inside one
                                // transaction.
                                if (PageStatus == Enumerations.TrxStatus.Add)
                                {
                                    await conn.RunInTransactionAsync((conn2) =>
                                    {
                                        conn2.Insert(localGeneral);
                                        foreach (LocalCashSalesItemModel itm in localItems)
                                        {
                                            // Each line is linked to the header's intCSNo after
                                            // the header's insert, so it uses the value the header
                                            // holds after Insert.
                                            itm.intCSNo = localGeneral.intCSNo;
                                        }
                                        conn2.InsertAll(localItems, true);
                                        conn2.Commit();
                                    });
                                    await conn.CloseAsync();
                                    await Application.Current.MainPage.DisplayAlert("Save Successful", "Offline Transaction No. : " + localGeneral.varTrxNo, "OK");
                                }
                                else if (PageStatus == Enumerations.TrxStatus.Edit)
                                {
                                    // Existing lines are read before the transaction so they can
                                    // be deleted inside it.
                                    var existingItems = await conn.QueryAsync<LocalCashSalesItemModel>("SELECT * FROM LocalCashSalesItemModel WHERE intCSNo = ?", localGeneral.intCSNo);
                                    // An edit replaces lines instead of merging them: the header
                                    // is updated, every old line deleted, then the current lines
                                    // inserted.
                                    await conn.RunInTransactionAsync((conn2) =>
                                    {
                                        conn2.Update(localGeneral);
                                        foreach (LocalCashSalesItemModel itm in existingItems)
                                        {
                                            conn2.Delete(itm);
                                        }
                                        foreach (LocalCashSalesItemModel itm in localItems)
                                        {
                                            // The detail number is reset to 0 so each line is
                                            // inserted as a new row instead of carrying its old
                                            // detail number.
                                            itm.intCSDetailsNo = 0;
                                            itm.intCSNo = localGeneral.intCSNo;
                                        }
                                        conn2.InsertAll(localItems, true);
                                        conn2.Commit();
                                    });
                                    await conn.CloseAsync();
                                    await Application.Current.MainPage.DisplayAlert("Save Successful", "Updated Order: " + localGeneral.varTrxNo, "OK");
                                }
                                // Calls the base back action directly, skipping this class's
                                // leave-confirmation prompt after a successful save.
                                base.OnBackCommand();
                            }
                            else
                            {
                                // Online save sends the header and the live Items collection
                                // together in one body.
                                CashSalesOutputModel data = new CashSalesOutputModel
                                {
                                    General = this.General,
                                    Items = this.Items
                                };

                                CashSalesSaveOutputModel result = await ApiHelper.PostAsync<CashSalesSaveOutputModel>("api/v1.0/CashSales/SaveCashSales", data);

                                // HasAR marks a save that passed the server check; the success
                                // message differs for Add and Edit.
                                if (result.HasAR)
                                {
                                    if (PageStatus == Enumerations.TrxStatus.Add)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Save Successful", "Transaction No. : " + result.Output.varTrxNo, "OK");
                                    }
                                    if (PageStatus == Enumerations.TrxStatus.Edit)
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Save Successful", "Updated Order: " + result.Output.varTrxNo, "OK");
                                    }
                                    // Base back again skips the leave prompt.
                                    base.OnBackCommand();
                                }
                                else
                                {
                                    // Without approval, the order data and the server's check
                                    // results go to the network approval popup, which closes this
                                    // page once a request is made.
                                    PromptNetworkApprovalRequest(data, result.varTitle, result.varHeaderARValidationMsg, result.ARResult, result.AuthorizationResult);
                                }
                            }
                        }

                        // Runs after any save branch, including demo mode and a pending approval,
                        // as long as no exception occurred.
                        if (IsClearItemsFromCartAfterSave)
                        {
                            var itemsToBeRemoved = Items.Select(i => i.intInvID);
                            // Removes every cart entry whose intInvID matches any line of this
                            // order.
                            await CartHelper.RemoveItemAsync(CartHelper.CurrentCart.Items.Where(x => itemsToBeRemoved.Contains(x.intInvID)).ToList());
                        }
                    }
                    else
                    {
                        // Reached only when General or Items is null.
                        toast.LongAlert("There is nothing to be saved.");
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is shown in the alert as well as logged.
                    ErrorHelper.LogAndAlert("CS Save Failed: " + ex.Message, ex);
                }
                finally
                {
                    // Runs on success and failure alike so the page never stays locked or covered
                    // by the HUD.
                    IsPageBusy = false;
                    CommandHelper.RefreshCommandCanExecute(SaveCSCommand, SavePrintCSCommand);
                    hud.Dismiss();
                }
            }
        }

        /// <summary>
        /// Returns a writable local connection, creating the database folder and both local tables
        /// with auto-increment keys on first use. The caller closes it after saving.
        /// </summary>
        private async Task<SQLiteAsyncConnection> InitAndGetLocalDbConnectionAsync()
        {
            string rootDir = LocalDataHelper.GetLocalDbFolderPath();
            if (!System.IO.Directory.Exists(rootDir))
            {
                System.IO.Directory.CreateDirectory(rootDir);
            }
            // The folder must exist before this connection is opened, so the directory check comes
            // first.
            SQLiteAsyncConnection conn = LocalDataHelper.GetCreateWriteOfflineAsyncConnection();
            if (!await conn.IsTableExistAsync("LocalCashSalesGeneralModel"))
            {
                await conn.CreateTableAsync(typeof(LocalCashSalesGeneralModel), CreateFlags.AutoIncPK);
            }
            if (!await conn.IsTableExistAsync("LocalCashSalesItemModel"))
            {
                await conn.CreateTableAsync(typeof(LocalCashSalesItemModel), CreateFlags.AutoIncPK);
            }
            return conn;
        }

        /// <summary>
        /// Recomputes the header totals from the lines. Demo and offline modes only sum the
        /// after-discount amounts; online it also sums tax, applies rounding settings fetched from
        /// the API, and zeroes every total when there are no lines. Errors are logged and shown
        /// without rethrowing.
        /// </summary>
        public async void CalculateTrxTotal()
        {
            try
            {
                // In demo and offline modes an empty list leaves the previous totals unchanged.
                if (AppHelper.IsDemoApp)
                {
                    if (Items.Count > 0)
                    {
                        decimal decTotal = 0.00m;
                        foreach (CashSalesItemOutputModel itm in Items)
                        {
                            decTotal += itm.decAfterDiscAmt;
                        }
                        General.decTotalAmt = decTotal;
                    }
                }
                else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    if (Items.Count > 0)
                    {
                        decimal decTotal = 0.00m;
                        foreach (CashSalesItemOutputModel itm in Items)
                        {
                            decTotal += itm.decAfterDiscAmt;
                        }
                        General.decTotalAmt = decTotal;
                    }
                }
                else
                {
                    // The rounding table is fetched again on every call, so adding three lines
                    // makes three requests.
                    RoundAdjSource = await ApiHelper.GetAsync<List<RoundSettingModel>>("api/v1.0/CashSales/GetCashSalesRoundAdjSetting/CS");

                    if (Items.Count > 0)
                    {
                        decimal decTotal = 0.00m;
                        decimal decTax = 0.00m;
                        foreach (CashSalesItemOutputModel itm in Items)
                        {
                            decTotal += itm.decAfterDiscAmt;
                            decTax += itm.decTaxAmount;
                        }
                        // The total rounds to 2 places with the default to-even rule, while GST
                        // below rounds halves away from zero.
                        General.decTotalAmt = Math.Round(decTotal, 2);
                        General.decGSTAmt = Math.Round(decTax, 2, MidpointRounding.AwayFromZero);

                        // Without any rounding settings the previous rounding amount is kept.
                        if (RoundAdjSource?.Count > 0)
                        {
                            // Rounding applies to total plus GST, not to the total alone.
                            General.decRoundAmt = GetRoundAdjAmt(General.decTotalAmt + General.decGSTAmt);
                        }
                    }
                    else
                    {
                        // An empty order online clears total, GST and rounding together.
                        General.decTotalAmt = 0.00m;
                        General.decGSTAmt = 0.00m;
                        General.decRoundAmt = 0.00m;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Error calculating Transaction Total.", ex);
            }
        }

        /// <summary>
        /// Returns the adjustment to add to a total so its last cent digit follows the rounding
        /// table. For 10.47 the remainder is 1047 % 10 = 7; if the entry for 7 has intRoundAmt 3,
        /// the result is (1047 + 3) * 0.01 - 10.47 = 0.03.
        /// </summary>
        private decimal GetRoundAdjAmt(decimal decTrxTotalBeforeAdj)
        {
            // The tiny addition before rounding pushes an exact half cent such as 10.465 up to
            // 10.47 instead of to the even 10.46 that the default rounding rule would give.
            int intRemainder = Convert.ToInt32(Math.Round(decTrxTotalBeforeAdj + 0.000001m, 2) / 0.01m) % 10;
            // First throws when no entry matches the remainder; CalculateTrxTotal catches it and
            // shows an error.
            long intAdj = RoundAdjSource.First((RoundSettingModel i) => { return i.intRemainder == intRemainder; }).intRoundAmt;
            // The adjustment is counted in cents on the total before it is converted back and
            // compared with the total rounded to 2 places.
            return (Convert.ToDecimal(Convert.ToInt32(decTrxTotalBeforeAdj / 0.01m) + intAdj) * 0.01m) - Math.Round(decTrxTotalBeforeAdj, 2);
        }

        /// <summary>
        /// Builds the network approval popup for an order the server did not approve, passes it the
        /// order, the check results and the authorization details, and closes this page when a
        /// request is made.
        /// </summary>
        private async void PromptNetworkApprovalRequest(CashSalesOutputModel CSModel, string varHeaderARResultTitle, string varHeaderARResultMessage, List<TrxDetailsForARCheckingModel> ARCheckingResult, List<NetworkApprovalAuthorizationInfoModel> AuthorizationResult)
        {
            try
            {
                NetworkApprovalRequestPage NetworkApprovalRequestPage = new NetworkApprovalRequestPage();

                // The approval request carries the full order, its intCSNo as the transaction id
                // and the module short name "CS".
                NetworkApprovalTransactionDetailsInputModel NetworkApprovalInfo = new NetworkApprovalTransactionDetailsInputModel
                {
                    CSData = CSModel,
                    intTrxID = CSModel.General.intCSNo,
                    varModuleShortNm = "CS"
                };

                // The popup's own view model is filled here; if the binding context has another
                // type the popup still opens, but empty.
                var popVM = NetworkApprovalRequestPage.BindingContext as NetworkApprovalRequestPageViewModel;
                if (popVM != null)
                {
                    popVM.PropertyChanged += NetworkApprovalRequest_PropertyChanged;
                    popVM.NetworkApprovalInfo = NetworkApprovalInfo;
                    popVM.varHeaderARTitle = varHeaderARResultTitle;
                    popVM.varHeaderARMessage = varHeaderARResultMessage;
                    popVM.ARCheckingResult = ARCheckingResult;
                    // Authorization details are set after NetworkApprovalInfo is assigned, since
                    // they are stored on that object.
                    popVM.NetworkApprovalInfo.AuthorizationDetails = AuthorizationResult;
                }

                await PopupNavigation.Instance.PushAsync(NetworkApprovalRequestPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
        }

        /// <summary>
        /// Closes this page through the base back action once the approval popup reports that a
        /// request was made; other property changes are ignored.
        /// </summary>
        private void NetworkApprovalRequest_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsNetworkApprovalRequested":
                    {
                        base.OnBackCommand();
                    }
                    break;
            }
        }
    }
}
