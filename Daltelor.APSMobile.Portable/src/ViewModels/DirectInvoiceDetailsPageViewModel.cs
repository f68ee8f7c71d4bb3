/*
 * Drives the add, edit and view page for a direct invoice: it loads a header (General) and its
 * item lines (Items) from one of four sources, keeps the header totals in step with the lines, and
 * saves them back. PageStatus must be set before CurrentOrder, because assigning CurrentOrder
 * triggers LoadData, which reads PageStatus to decide whether anything is loaded. Every change to
 * Items reruns CalculateTrxTotal, which, unless the app is in demo mode or on an offline server,
 * also fetches the rounding table that GetRoundAdjAmt uses. Demo mode, a locally stored order, an
 * offline server and the web API each take their own path through loading and saving. Local and
 * offline saves go to a SQLite database on the device, while API saves may end in a network
 * approval popup instead of closing the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Windows.Input;
using Daltelor.Core.APIModels.OutputModels;

using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Interfaces;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.JALDARA.APIModels.InputModels;

using Xamarin.Essentials;
using Xamarin.Forms;

using Telerik.XamarinForms.Primitives;

using SQLite;
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Enumerations.HUD;
using System.IO;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// Page model built on PageViewModelBase, which supplies IsPageSearching, IsPageBusy,
    /// IsNewVisible, Title, SubTitle, NewCommand, CanExecute and the base OnBackCommand used here.
    /// </summary>
    public class DirectInvoiceDetailsPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Starts true, so the page stays read-only until PageStatus is set to Add or Edit, or
        /// until LoadData decides otherwise.
        /// </summary>
        bool _isReadOnly = true;
        bool _isItemsEmpty = false;
        /// <summary>
        /// Read by SaveDI after the save: when true, cart entries whose intInvID matches a line in
        /// Items are removed from the current cart.
        /// </summary>
        bool _isClearCartItemsAfterSave;
        /// <summary>
        /// The constructor subscribes to this instance's CollectionChanged event, so every add,
        /// remove or clear recomputes the header totals and IsItemsEmpty. The Items setter does not
        /// move that subscription to a replacement collection.
        /// </summary>
        ObservableCollection<DirectInvoiceItemOutputModel> _items = new ObservableCollection<DirectInvoiceItemOutputModel>();
        /// <summary>
        /// Header of the invoice. LoadData may replace this instance with one from a local, offline
        /// or API source, so values set on the initial instance, such as the date from InitPrefix,
        /// do not carry over.
        /// </summary>
        DirectInvoiceGeneralOutputModel _general = new DirectInvoiceGeneralOutputModel();

        DirectInvoiceListingOutputModel _currentOrder;
        Telerik.XamarinForms.Primitives.TabViewItem _selectedTab;
        TrxStatus _pageStatus = TrxStatus.None;
        /// <summary>
        /// Rounding rows fetched from the API by CalculateTrxTotal. GetRoundAdjAmt picks the row
        /// whose intRemainder equals the last cent digit (0 to 9) of the amount being rounded.
        /// </summary>
        List<RoundSettingModel> _roundAdjSource = new List<RoundSettingModel>();

        public ICommand SaveDICommand { get; private set; }
        public ICommand SavePrintDICommand { get; private set; }

        /// <summary>
        /// Bound by the view to lock editing; SelectedTab and OnBackCommand also read it to decide
        /// what the user may do.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { SetProperty(ref _isReadOnly, value); }
        }

        /// <summary>
        /// Kept in step with Items by Items_CollectionChanged; true when the list has no lines.
        /// </summary>
        public bool IsItemsEmpty
        {
            get { return _isItemsEmpty; }
            set { SetProperty(ref _isItemsEmpty, value); }
        }

        public bool IsClearItemsFromCartAfterSave
        {
            get { return _isClearCartItemsAfterSave; }
            set { SetProperty(ref _isClearCartItemsAfterSave, value); }
        }

        /// <summary>
        /// Assigned from outside this class. LoadData sets and clears their IsPageSearching flags
        /// along with this page's own, so both must be set before any load runs.
        /// </summary>
        public DirectInvoiceDetailsGeneralContentViewModel GeneralVM { get; set; }
        public DirectInvoiceDetailsItemsContentViewModel ItemsVM { get; set; }
        public NetworkApprovalRequestPageViewModel NetworkApprovalRequestVM { get; set; }

        public ObservableCollection<DirectInvoiceItemOutputModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        public DirectInvoiceGeneralOutputModel General
        {
            get { return _general; }
            set { SetProperty(ref _general, value); }
        }

        public DirectInvoiceListingOutputModel CurrentOrder
        {
            get { return _currentOrder; }
            set
            {
                SetProperty(ref _currentOrder, value);
                // Assigning an order immediately reloads the page, so PageStatus has to be set
                // first. With Add or an unset status, LoadData only clears Items.
                this.SubTitle = value.varTrxNo;
                this.LoadData();
            }
        }

        public Telerik.XamarinForms.Primitives.TabViewItem SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                SetProperty(ref _selectedTab, value);
                // The New (add item) action is offered only on the items tab and only while the
                // page is editable. It is evaluated when the tab changes, not when IsReadOnly
                // changes later.
                IsNewVisible = value.Content.BindingContext is DirectInvoiceDetailsItemsContentViewModel && !IsReadOnly;
            }
        }

        public TrxStatus PageStatus
        {
            get { return _pageStatus; }
            set
            {
                SetProperty(ref _pageStatus, value);

                // Delete falls through to the View case, so a deleted transaction opened this way
                // is read-only. Add writes a placeholder customer name into the current General
                // instance. Edit keeps the subtitle that the CurrentOrder setter wrote.
                switch (value)
                {
                    case TrxStatus.Add:
                        this.Title = "Direct Invoice";
                        this.SubTitle = "Add New";
                        this.IsReadOnly = false;
                        General.varCustShortNm = "Pick a Customer";
                        break;
                    case TrxStatus.Edit:
                        this.Title = "Update Direct Invoice";
                        this.IsReadOnly = false;
                        break;
                    case TrxStatus.View:
                    case TrxStatus.Delete:
                        this.Title = "View Direct Invoice";
                        this.IsReadOnly = true;
                        break;
                }
            }
        }

        public List<RoundSettingModel> RoundAdjSource
        {
            get { return _roundAdjSource; }
            set { SetProperty(ref _roundAdjSource, value); }
        }

        public DirectInvoiceDetailsPageViewModel()
            : base()
        {
            InitPrefix();
            InitCommands();

            // From here on, any change to this collection reruns CalculateTrxTotal and refreshes
            // IsItemsEmpty.
            Items.CollectionChanged += Items_CollectionChanged;
        }

        #region Initializations
        private void InitPrefix()
        {
            // Default order date for a new invoice; only the initial General instance receives it.
            General.dtCustDODate = DateTime.Now;
        }
        private void InitCommands()
        {
            // Both commands use the base class's CanExecute and are re-queried through
            // CommandHelper whenever SaveDI changes IsPageBusy.
            SaveDICommand = new Command(OnSaveDICommand, CanExecute);
            SavePrintDICommand = new Command(OnSavePrintDICommand, CanExecute);
        }
        #endregion

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Totals are recalculated before IsItemsEmpty is refreshed. CalculateTrxTotal is async
            // void, so its API fetch may finish after this handler has returned.
            CalculateTrxTotal();
            IsItemsEmpty = Items.IsNullOrEmpty();
        }

        #region Data Functionalities
        /// <summary>
        /// Try to load page data
        /// </summary>
        public async void LoadData()
        {
            // The IsPageSearching flag prevents a second load from starting while one is still
            // running. The flag is cleared in the finally block, even when loading throws.
            if (!IsPageSearching)
            {
                try
                {
                    IsPageSearching = true;
                    GeneralVM.IsPageSearching = true;
                    ItemsVM.IsPageSearching = true;
                    // Clearing raises CollectionChanged, so CalculateTrxTotal runs against an
                    // empty list before any new lines arrive. In Add mode this is all the method
                    // loads.
                    Items.Clear();

                    // Only View and Edit load stored data. Sources are checked in this order: demo
                    // data, an order saved on the device (CurrentOrder.IsLocalMode), an offline
                    // server's tables, and finally the web API.
                    if (PageStatus == TrxStatus.View || PageStatus == TrxStatus.Edit)
                    {
                        if (AppHelper.IsDemoApp)
                        {
                            // Demo builds fill in a fixed header and two lines without any server
                            // call.
                            General.intDONo = 1001;
                            General.intCustID = 1001;
                            General.varCustShortNm = "Dummy Customer";
                            General.decCurrRate = 2.3M;

                            General.dtCustDODate = DateTime.Today;
                            General.varCustOrderNo = "Dummy Order No.";

                            General.intRefCodeID = 1002;
                            General.varRefNo = "Dummy Ref No.";

                            General.varRemarks = "Dummy Remarks";

                            General.decTotalAmt = 1050.53M;
                            General.decRoundAmt = 0.03M;

                            Items.AddRange(new List<DirectInvoiceItemOutputModel>()
                        {
                            new DirectInvoiceItemOutputModel()
                            {
                                intInvID = 1001,
                                charItemCode = "Item 001",
                                varDesc = "Dummy Item 001",
                                decOrderQty = 10,
                                decUnitPrice = 550.00m,
                                decDiscPercent1 = 10.00m,
                                decDiscPercent2 = 0.00m
                            },
                            new DirectInvoiceItemOutputModel()
                            {
                                intInvID = 1002,
                                charItemCode = "Item 002",
                                varDesc = "Dummy Item 002",
                                decOrderQty = 10,
                                decUnitPrice = 500.03m,
                                decDiscPercent1 = 10.00m,
                                decDiscPercent2 = 0.00m
                            }
                        });
                        }
                        else
                        {
                            // IsLocalMode is checked before IsOfflineServer, so an order saved on
                            // the device is read from the device's own tables even when the server
                            // is online.
                            if (CurrentOrder != null && CurrentOrder.IsLocalMode)
                            {
                                General = await this.GetLocalOrderGeneralAsync();
                                Items.AddRange(await this.GetLocalOrderItemsAsync());
                            }
                            else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                            {
                                General = await this.GetOfflineOrderGeneralAsync();
                                Items.AddRange(await this.GetOfflineOrderItemsAsync());
                            }
                            else
                            {
                                // The whole invoice comes back in one call, with the header and
                                // the lines split into General and Items.
                                var result = await ApiHelper.GetAsync<DirectInvoiceOutputModel>($"api/v1.0/DirectInvoice/GetDirectInvoiceDetails/{CurrentOrder.intDONo}");

                                General = result.General;

                                // A reference code of 0 or less means no code is selected.
                                // Otherwise the option whose varValueField parses to the same
                                // 64-bit value is chosen. A non-numeric value makes
                                // Convert.ToInt64 throw into the catch below, and when nothing
                                // matches, SelectedRefCode becomes null.
                                if (result.General.intRefCodeID > 0)
                                    GeneralVM.SelectedRefCode = GeneralVM.RefCodes.Where(itm => Convert.ToInt64(itm.varValueField) == result.General.intRefCodeID).FirstOrDefault();

                                Items.AddRange(result.Items);
                            }
                        }

                    }

                    if (PageStatus == TrxStatus.View)
                    {
                        IsReadOnly = true;
                    }

                    if (PageStatus == TrxStatus.Edit)
                    {
                        // blnIsDelete is a string compared case-insensitively with "true", so
                        // "True" and "TRUE" both count as deleted and any other text does not.
                        bool isDeleted = General.blnIsDelete.ToUpper() == "true".ToUpper();
                        if (isDeleted)
                        {
                            // At most one toast is shown here: the deleted message takes
                            // precedence over the plain read-only message.
                            DependencyService.Get<IToastMessageService>().LongAlert("Transaction Deleted, it is now in view only mode");
                        }
                        if (!isDeleted && General.blnIsReadOnly)
                        {
                            DependencyService.Get<IToastMessageService>().LongAlert("You are now in view only mode");
                        }
                        // In Edit mode, the server's read-only flag decides whether editing is
                        // allowed. A deleted transaction is always made read-only.
                        IsReadOnly = isDeleted || General.blnIsReadOnly;
                    }
                }
                catch (Exception e)
                {
                    // Any failure while loading, including a failed API call, is logged and shown
                    // to the user. The page keeps whatever had been assigned before the failure,
                    // and Items has already been cleared by then.
                    ErrorHelper.LogAndAlert("Failed to load Direct Invoice Details.", e);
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
        /// Reads CurrentOrder's header from the shared offline table. The ? placeholder is bound to
        /// intDONo, and FirstOrDefault yields null when no row matches.
        /// </summary>
        private async Task<DirectInvoiceGeneralOutputModel> GetOfflineOrderGeneralAsync()
        {
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<DirectInvoiceGeneralOutputModel>(
                "SELECT\tdo.*\n" +
                "FROM\t\tmvwSal_DOForOfflineTbl do\n" +
                "WHERE\t\tdo.intDONo = ?\n",
                CurrentOrder.intDONo
                );

            return result.FirstOrDefault();
        }

        /// <summary>
        /// Line counterpart of the offline header query: it returns every matching row, possibly
        /// none.
        /// </summary>
        private async Task<List<DirectInvoiceItemOutputModel>> GetOfflineOrderItemsAsync()
        {
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<DirectInvoiceItemOutputModel>(
                "SELECT\tdod.*\n" +
                "FROM\t\tmvwSal_DODetailsForOfflineTbl dod\n" +
                "WHERE\t\tdod.intDONo = ?\n",
                CurrentOrder.intDONo
                );

            return result.ToList();
        }

        /// <summary>
        /// Reads a header that SaveDI stored on the device and maps it from the local model type to
        /// the output type the page binds to.
        /// </summary>
        private async Task<DirectInvoiceGeneralOutputModel> GetLocalOrderGeneralAsync()
        {
            var localResult = await LocalDataHelper.SharedOfflineQueryAsync<LocalDirectInvoiceGeneralModel>(
                "SELECT\tdo.*\n" +
                "FROM\t\tLocalDirectInvoiceGeneralModel do\n" +
                "WHERE\t\tdo.intDONo = ?\n",
                CurrentOrder.intDONo
                );

            var result = ModelHelper.MapToObject<LocalDirectInvoiceGeneralModel, DirectInvoiceGeneralOutputModel>(localResult);

            return result.FirstOrDefault();
        }

        /// <summary>
        /// Reads the order's lines from the device table and returns them all after mapping to the
        /// output type.
        /// </summary>
        private async Task<List<DirectInvoiceItemOutputModel>> GetLocalOrderItemsAsync()
        {
            var localResult = await LocalDataHelper.SharedOfflineQueryAsync<LocalDirectInvoiceItemModel>(
                "SELECT\tdod.*\n" +
                "FROM\t\tLocalDirectInvoiceItemModel dod\n" +
                "WHERE\t\tdod.intDONo = ?\n",
                CurrentOrder.intDONo
                );

            var result = ModelHelper.MapToObject<LocalDirectInvoiceItemModel, DirectInvoiceItemOutputModel>(localResult);

            return result;
        }
        #endregion

        /// <summary>
        /// The page is marked busy and NewCommand is refreshed so the command cannot be pressed
        /// again while the add-item popup is created and pushed. Busy is cleared once the push
        /// completes, not when the popup closes.
        /// </summary>
        public override async void OnNewCommand()
        {
            try
            {
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(NewCommand);

                var newPage = DependencyService.Get<INavigationService>().CreatePage(typeof(AddItemPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;

                var VM = newPage.BindingContext as AddItemPageViewModel;
                if (VM != null)
                {
                    // Each selection that the popup reports through HasItemSelected becomes a new
                    // line through AddItem_PropertyChanged.
                    VM.PropertyChanged += AddItem_PropertyChanged;
                }

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(newPage);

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

        protected async override void OnBackCommand()
        {
            // Confirmation is asked only when unsaved changes are possible: always in Add mode,
            // and in Edit mode while the page is editable. The save paths call base.OnBackCommand
            // directly, so they leave the page without this prompt.
            if (PageStatus == TrxStatus.Add || (PageStatus == TrxStatus.Edit && !IsReadOnly))
            {
                bool result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Leave this order", "Your order will not be saved if you leave now.", "Confirm", "Cancel");
                if (result)
                    base.OnBackCommand();
            }
            else
            {
                base.OnBackCommand();
            }
        }

        #region Add Item Handlers
        private void AddItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any change notice for HasItemSelected adds a line. The new value is not checked, and
            // picking the same item twice produces two separate lines.
            if (e.PropertyName == nameof(AddItemPageViewModel.HasItemSelected))
            {
                var VM = sender as AddItemPageViewModel;
                if (VM != null)
                {
                    // A new line starts with a quantity of 1 and takes the item's list price as
                    // its unit price. Adding it raises CollectionChanged, which recalculates the
                    // totals.
                    Items.Add(new DirectInvoiceItemOutputModel()
                    {
                        intInvID = VM.SelectedItem.intInvID,
                        charItemCode = VM.SelectedItem.charItemCode,
                        charAssemblyType = VM.SelectedItem.charAssemblyType,
                        varDesc = VM.SelectedItem.varDesc,
                        varModel = VM.SelectedItem.varModel,
                        varBrandNm = VM.SelectedItem.varBrandNm,
                        decUnitPrice = VM.SelectedItem.decListPrice,
                        decAvgCost = VM.SelectedItem.decAvgCost,
                        decCost = VM.SelectedItem.decCost,
                        decOrderQty = 1,
                        decGSTRate = VM.SelectedItem.decGSTRate,
                        intGSTGrpID = VM.SelectedItem.intGSTGrpID,
                        intGrpID = VM.SelectedItem.intGrpID,
                        intBrandID = VM.SelectedItem.intBrandID,
                        intItemTypeID = VM.SelectedItem.intItemTypeID,
                        intStockUnitID = VM.SelectedItem.intStockUnitID,

                        decMinimumSP = VM.SelectedItem.decMinimumSP,
                        decRecommendedPrice = VM.SelectedItem.decRecommendedPrice
                    });
                }
            }

        }
        #endregion

        #region Saving Transaction Functionalities
        /// <summary>
        /// Trigger after Save button pressed
        /// </summary>
        private async void OnSaveDICommand()
        {
            await SaveDI();
        }

        /// <summary>
        /// Trigger after Save & Print button pressed
        /// </summary>
        private async void OnSavePrintDICommand()
        {
            // Same as OnSaveDICommand, except that SaveDI receives true for isPrintAfterSave.
            await SaveDI(true);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: a customer must be set (intCustID
        /// above 0), there must be at least one line, and every line needs a quantity above 0. The
        /// page goes busy and the HUD appears only after the user confirms, and the finally block
        /// undoes both whichever path the save takes.
        /// </summary>
        private async Task SaveDI(bool isPrintAfterSave = false)
        {
            var toast = DependencyService.Get<IToastMessageService>();
            var hud = DependencyService.Get<IHUDService>();


            if (General.intCustID <= 0)
            {
                toast.LongAlert("You must select a customer.");
                return;
            }
            else if (Items.Count <= 0)
            {
                toast.LongAlert("You must add at least 1 item.");
                return;
            }
            else if (Items.Where(x => x.decOrderQty <= 0).Count() > 0)
            {
                toast.LongAlert("Order quantity of each item must be more than 0.");
                return;
            }

            bool result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want save this Direct Invoice?", "Confirm", "Cancel");
            if (result)
            {
                try
                {
                    IsPageBusy = true;

                    CommandHelper.RefreshCommandCanExecute(SaveDICommand, SavePrintDICommand);
                    // The save waits on this Task.Run until the HUD call returns, and only then
                    // continues.
                    await Task.Run(() =>
                    {
                        hud.Show(null, -1, Daltelor.MCore.Enumerations.HUD.MaskType.Black);
                    });

                    if (General != null && Items != null)
                    {
                        if (AppHelper.IsDemoApp)
                        {
                            //Dummy
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Save Successful", "Transaction No. : DI1234", "OK");
                        }
                        else if ((CurrentOrder != null && CurrentOrder.IsLocalMode) || AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                        {
                            var conn = await this.InitAndGetLocalDbConnectionAsync();

                            var localGeneral = ModelHelper.MapToObject<DirectInvoiceGeneralOutputModel, LocalDirectInvoiceGeneralModel>(General);
                            var localItems = ModelHelper.MapToObject<DirectInvoiceItemOutputModel, LocalDirectInvoiceItemModel>(Items);


                            // decDOAfterCalcAmt is copied from decNetAmt, and the creation date
                            // and user are stamped at save time. This happens for both Add and
                            // Edit.
                            localGeneral.decDOAfterCalcAmt = localGeneral.decNetAmt;
                            localGeneral.dtCreatedDate = DateTime.Now;
                            localGeneral.varCreatedBy = AppHelper.CurrentApp.CurrentServer.Username;

                            if (PageStatus == TrxStatus.Add)
                            {
                                // Header and lines are written in one transaction, so a failure
                                // leaves neither in the database. The header is inserted first and
                                // its intDONo is then copied to each line, carrying over whatever
                                // key value the insert gave the header.
                                await conn.RunInTransactionAsync((conn2) =>
                                {
                                    conn2.Insert(localGeneral);

                                    foreach (var item in localItems)
                                    {
                                        item.intDONo = localGeneral.intDONo;
                                    }

                                    conn2.InsertAll(localItems);
                                    conn2.Commit();
                                });

                                await conn.CloseAsync();

                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Save Successful", "Offline Transaction No. : " + localGeneral.varTrxNo, "OK");
                            }
                            else if (PageStatus == TrxStatus.Edit)
                            {
                                // Existing lines are read before the transaction starts. Inside
                                // the transaction the header is updated, those lines are deleted
                                // and the current lines are inserted, so the stored lines end up
                                // matching Items.
                                var existingItems = await conn.QueryAsync<LocalDirectInvoiceItemModel>("SELECT * FROM LocalDirectInvoiceItemModel WHERE intDONo = ?", localGeneral.intDONo);

                                await conn.RunInTransactionAsync((conn2) =>
                                {
                                    conn2.Update(localGeneral);

                                    foreach (var item in existingItems)
                                    {
                                        conn2.Delete(item);
                                    }

                                    foreach (var item in localItems)
                                    {
                                        // Resetting intDODetailsNo to 0 means no line keeps the
                                        // detail number it was loaded with.
                                        item.intDODetailsNo = 0;
                                        item.intDONo = localGeneral.intDONo;
                                    }

                                    conn2.InsertAll(localItems);
                                    conn2.Commit();

                                });

                                await conn.CloseAsync();

                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Save Successful", "Updated Order: " + localGeneral.varTrxNo, "OK");
                            }

                            // Leaves the page after any local save, bypassing the unsaved-changes
                            // prompt in OnBackCommand.
                            base.OnBackCommand();
                        }
                        else
                        {
                            var data = new DirectInvoiceOutputModel()
                            {
                                General = General,
                                Items = Items
                            };

                            // HasAR true means the save went through. Otherwise the server's
                            // approval-check results go to the network approval popup, and the
                            // page stays open until that request is made.
                            var result2 = await ApiHelper.PostAsync<DirectInvoiceSaveOutputModel>("api/v1.0/DirectInvoice/SaveDirectInvoice", data);

                            if (result2.HasAR)
                            {
                                if (PageStatus == TrxStatus.Add)
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Save Successful", "Transaction No. : " + result2.Output.varTrxNo, "OK");
                                }
                                if (PageStatus == TrxStatus.Edit)
                                {
                                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Save Successful", "Updated Order: " + result2.Output.varTrxNo, "OK");
                                }

                                base.OnBackCommand();
                            }
                            else
                            {
                                PromptNetworkApprovalRequest(data, result2.varTitle, result2.varHeaderARValidationMsg, result2.ARResult, result2.AuthorizationResult);
                            }
                        }

                        // Runs after every save path that did not throw, including the demo save
                        // and the case where approval is still pending. itemsToBeRemoved is a
                        // deferred query over Items, evaluated again for each cart entry checked.
                        if (IsClearItemsFromCartAfterSave)
                        {
                            var itemsToBeRemoved = Items.Select(i => i.intInvID);
                            await CartHelper.RemoveItemAsync(CartHelper.CurrentCart.Items.Where(x => itemsToBeRemoved.Contains(x.intInvID)).ToList());
                        }
                    }
                    else
                    {
                        toast.LongAlert("There is nothing to be saved.");
                    }
                }
                catch (System.Exception e)
                {
                    // The exception message is appended to the alert text, and the finally block
                    // still dismisses the HUD and re-enables both save commands.
                    ErrorHelper.LogAndAlert("Failed to save this order: " + e.Message, e);
                }
                finally
                {
                    IsPageBusy = false;
                    CommandHelper.RefreshCommandCanExecute(SaveDICommand, SavePrintDICommand);
                    hud.Dismiss();
                }
            }
        }

        /// <summary>
        /// Prepares the device database for a local save. The folder is created if absent, a
        /// writable connection is opened, and both local tables are created on first use with
        /// auto-increment primary keys. The Add and Edit paths in SaveDI close the connection after
        /// writing.
        /// </summary>
        private async Task<SQLiteAsyncConnection> InitAndGetLocalDbConnectionAsync()
        {
            var dbFolderPath = LocalDataHelper.GetLocalDbFolderPath();

            if (!Directory.Exists(dbFolderPath))
            {
                Directory.CreateDirectory(dbFolderPath);
            }

            var conn = LocalDataHelper.GetCreateWriteOfflineAsyncConnection();

            if (!await SQLiteHelper.IsTableExistAsync(conn, nameof(LocalDirectInvoiceGeneralModel)))
            {
                await conn.CreateTableAsync(typeof(LocalDirectInvoiceGeneralModel), CreateFlags.AutoIncPK);
            }

            if (!await SQLiteHelper.IsTableExistAsync(conn, nameof(LocalDirectInvoiceItemModel)))
            {
                await conn.CreateTableAsync(typeof(LocalDirectInvoiceItemModel), CreateFlags.AutoIncPK);
            }
            return conn;
        }
        #endregion

        #region Network Approval Request
        /// <summary>
        /// Check for authorization and prompt the autorization settings pages
        /// </summary>
        private async void PromptNetworkApprovalRequest(DirectInvoiceOutputModel DIModel, string varHeaderARResultTitle, string varHeaderARResultMessage, List<TrxDetailsForARCheckingModel> ARCheckingResult, List<NetworkApprovalAuthorizationInfoModel> AuthorizationResult)
        {
            // Declared async void and called without await from SaveDI, so SaveDI moves on to cart
            // clearing and its finally block while this popup is still being pushed.
            try
            {
                // The request identifies the transaction by the module short name "DI" and the
                // invoice's intDONo, and it carries the full invoice model.
                var _networkApprovalTranDetailsInputModel = new NetworkApprovalTransactionDetailsInputModel()
                {
                    DIData = DIModel,
                    intTrxID = DIModel.General.intDONo,
                    varModuleShortNm = "DI"
                };

                var newPage = new NetworkApprovalRequestPage();

                var VM = newPage.BindingContext as NetworkApprovalRequestPageViewModel;
                if (VM != null)
                {
                    VM.PropertyChanged += NetworkApprovalRequest_PropertyChanged;
                    VM.NetworkApprovalInfo = _networkApprovalTranDetailsInputModel;
                    VM.varHeaderARTitle = varHeaderARResultTitle;
                    VM.varHeaderARMessage = varHeaderARResultMessage;
                    VM.ARCheckingResult = ARCheckingResult;
                    // AuthorizationDetails is written into the NetworkApprovalInfo object assigned
                    // above, so this line must stay after that assignment.
                    VM.NetworkApprovalInfo.AuthorizationDetails = AuthorizationResult;
                }

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(newPage);

            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
        }

        private void NetworkApprovalRequest_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Once the popup reports that approval was requested, this page closes. Any change
            // notice for that property triggers it, whatever its value.
            if (e.PropertyName == nameof(NetworkApprovalRequestPageViewModel.IsNetworkApprovalRequested))
            {
                base.OnBackCommand();
            }
        }
        #endregion
        

        #region Summary Calculations
        /// <summary>
        /// In demo mode and on an offline server, decAfterDiscAmt is summed into decTotalAmt
        /// without rounding, and the header is left untouched when there are no lines. Otherwise
        /// the rounding table is fetched on every call, line amounts and tax are summed and rounded
        /// to 2 places, and an empty list resets total, tax and rounding to 0.
        /// </summary>
        public async void CalculateTrxTotal()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    if (Items.Count > 0)
                    {
                        decimal decTrxTotal = 0;
                        foreach (var item in Items)
                        {
                            decTrxTotal += item.decAfterDiscAmt;
                        }

                        General.decTotalAmt = decTrxTotal;
                    }
                }
                else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    if (Items.Count > 0)
                    {
                        decimal decTrxTotal = 0;
                        foreach (var item in Items)
                        {
                            decTrxTotal += item.decAfterDiscAmt;
                        }

                        General.decTotalAmt = decTrxTotal;
                    }
                }
                else
                {
                    // Fetched before the empty-list check, so a failed call here stops the whole
                    // recalculation, and the catch below reports it.
                    RoundAdjSource = await ApiHelper.GetAsync<List<RoundSettingModel>>("api/v1.0/DirectInvoice/GetRoundAdjSetting/IV");

                    if (Items.Count > 0)
                    {
                        decimal decTrxTotal = 0;
                        decimal decTrxTaxTotal = 0;
                        foreach (var item in Items)
                        {
                            decTrxTotal += item.decAfterDiscAmt;
                            decTrxTaxTotal += item.decTaxAmount;
                        }

                        General.decTotalAmt = Math.Round(decTrxTotal, 2);
                        General.decGSTAmt = Math.Round(decTrxTaxTotal, 2);

                        // Rounding applies to total plus tax; for example, a total of 100.00 with
                        // tax of 6.04 is passed as 106.04. When there are no rounding rows,
                        // decRoundAmt keeps its previous value.
                        if (RoundAdjSource?.Count > 0)
                        {
                            General.decRoundAmt = GetRoundAdjAmt((General.decTotalAmt + General.decGSTAmt));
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
                ErrorHelper.LogAndAlert("Error calculating Transaction Total.", e);
            }
        }

        /// <summary>
        /// Works in cents: the last cent digit selects a row in RoundAdjSource, that row's
        /// intRoundAmt is added to the amount in cents, and the rounded amount minus the original
        /// amount is returned as the adjustment. First throws when no row has that remainder, and
        /// CalculateTrxTotal catches the exception.
        /// </summary>
        private decimal GetRoundAdjAmt(decimal decTrxTotalBeforeAdj)
        {
            // Adding 0.000001 pushes exact halves upward before Math.Round, whose default rounds
            // halves to even: 10.125 alone would become 10.12, but 10.125001 becomes 10.13. For
            // 106.04 this gives 10604 cents, and 10604 % 10 is 4.
            int intRemainder = Convert.ToInt32(Math.Round(decTrxTotalBeforeAdj + 0.000001M, 2) / 0.01M) % 10;

            long intRoundAmt = RoundAdjSource.First(i => i.intRemainder == intRemainder).intRoundAmt;
            // Continuing with a hypothetical row that maps remainder 4 to -4: (10604 - 4) * 0.01 =
            // 106.00, and 106.00 - 106.04 gives an adjustment of -0.04. Convert.ToInt32 rounds to
            // the nearest cent and throws OverflowException for amounts above 21,474,836.47.
            return Convert.ToDecimal(Convert.ToInt32(decTrxTotalBeforeAdj / 0.01M) + intRoundAmt) * 0.01M - Math.Round(decTrxTotalBeforeAdj, 2);
        }
        #endregion
    }
}
