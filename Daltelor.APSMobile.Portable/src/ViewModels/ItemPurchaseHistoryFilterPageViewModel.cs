/*
 * View model for a popup page where the user edits item purchase history filters. It keeps two
 * filter objects: a draft (SearchFilters) that the pickers and supplier search write into, and a
 * committed copy (AppliedSearchFilters) that changes only when the user applies. LoadData must run
 * first to set the default date range and start loading the supplier and warehouse lists.
 * LoadFilters refills the draft from the committed copy when the page is reopened. Applying
 * commits the draft, sets the parent's IsFilterApplied flag, runs the parent's search and closes
 * the popup.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;


namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemPurchaseHistoryFilterPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Draft values bound to the page; they reach AppliedSearchFilters only through
        /// ApplyFilters.
        /// </summary>
        private ItemPurchaseHistoryInputModel _searchFilters = new ItemPurchaseHistoryInputModel();
        public ItemPurchaseHistoryInputModel SearchFilters
        {
            get
            {
                return _searchFilters;
            }

            set
            {
                SetProperty(ref _searchFilters, value);
            }
        }

        /// <summary>
        /// Committed filters. ApplyFilters copies only six fields, so the intCountPerPage set here
        /// is never overwritten by the draft.
        /// </summary>
        private ItemPurchaseHistoryInputModel _appliedSearchFilters = new ItemPurchaseHistoryInputModel() { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };
        public ItemPurchaseHistoryInputModel AppliedSearchFilters
        {
            get
            {
                return _appliedSearchFilters;
            }

            set
            {
                SetProperty(ref _appliedSearchFilters, value);
            }
        }

        private List<ComboBoxOutputModel> _suppliers = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> Suppliers
        {
            get
            {
                return _suppliers;
            }

            set
            {
                SetProperty(ref _suppliers, value);
            }
        }

        /// <summary>
        /// Default date range set by LoadData. Reset restores it, and GetIsFilterApplied compares
        /// the draft dates against it.
        /// </summary>
        private DateTime presetFrom;
        private DateTime presetTo;

        private ComboBoxOutputModel _selectedSupplier;
        public ComboBoxOutputModel SelectedSupplier
        {
            get
            {
                return _selectedSupplier;
            }

            set
            {
                // After storing the selection, the supplier id is written into the draft through
                // Convert.ToInt64, so a value field of 1002 gives intSuppID 1002. A null selection
                // gives 0, which GetIsFilterApplied treats as no supplier filter.
                SetProperty(ref _selectedSupplier, value);

                if (value != null)
                {
                    SearchFilters.intSuppID = Convert.ToInt64(_selectedSupplier.varValueField);
                }
                else
                {
                    SearchFilters.intSuppID = 0;
                }
            }
        }

        private List<ComboBoxOutputModel> _statuses = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> Statuses
        {
            get
            {
                return _statuses;
            }

            set
            {
                SetProperty(ref _statuses, value);
            }
        }

        private ComboBoxOutputModel _selectedStatus;
        public ComboBoxOutputModel SelectedStatus
        {
            get
            {
                return _selectedStatus;
            }

            set
            {
                // Status values are kept as trimmed strings; clearing the selection stores an
                // empty string rather than null.
                SetProperty(ref _selectedStatus, value);

                if (value != null)
                {
                    SearchFilters.charStatus = _selectedStatus.varValueField.ToString().Trim();
                }
                else
                {
                    SearchFilters.charStatus = string.Empty;
                }
            }
        }

        private List<ComboBoxOutputModel> _warehouses = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> Warehouses
        {
            get
            {
                return _warehouses;
            }

            set
            {
                SetProperty(ref _warehouses, value);
            }
        }

        private ComboBoxOutputModel _selectedWarehouse;
        public ComboBoxOutputModel SelectedWarehouse
        {
            get
            {
                return _selectedWarehouse;
            }

            set
            {
                // Same pattern as the supplier: the id goes into the draft, and null maps to 0,
                // meaning all warehouses.
                SetProperty(ref _selectedWarehouse, value);

                if (value != null)
                {
                    SearchFilters.intWarehouseID = Convert.ToInt64(_selectedWarehouse.varValueField);
                }
                else
                {
                    SearchFilters.intWarehouseID = 0;
                }
            }
        }

        /// <summary>
        /// Must be assigned before Apply runs, since OnApplyFilterCommand uses it without a null
        /// check.
        /// </summary>
        private ItemPurchaseHistoryContentViewModel _parentVM;
        public ItemPurchaseHistoryContentViewModel ParentVM
        {
            get 
            { 
                return _parentVM; 
            }
            set { SetProperty(ref _parentVM, value); }
        }

        public ItemPurchaseHistoryFilterPageViewModel()
        {
            InitCommands();
        }

        #region Commands
        public ICommand ResetFilterCommand { get; set; }
        public ICommand ApplyFilterCommand { get; set; }
        public ICommand SearchSupplierCommand { get; private set; }
        public ICommand ClearSupplierCommand { get; private set; }

        /// <summary>
        /// Only the supplier search command has a CanExecute predicate; OnSearchSupplierCommand
        /// re-queries it before and after opening its popup.
        /// </summary>
        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand);
            ApplyFilterCommand = new Command(OnApplyFilterCommand);
            SearchSupplierCommand = new Command(OnSearchSupplierCommand, CanExecute);
            ClearSupplierCommand = new Command(OnClearSupplierCommand);
        }

        /// <summary>
        /// Each picker is reset to its first list entry and the dates to the presets.
        /// SelectedSupplier is assigned after intSuppID is zeroed, so its setter overwrites the id.
        /// With the demo list sorted to put "- ALL -" (value 0) first, the id ends up 0 either way.
        /// </summary>
        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SelectedWarehouse = Warehouses?.FirstOrDefault();

                SearchFilters.dtPeriodFrom = presetFrom;
                SearchFilters.dtPeriodTo = presetTo;
                SearchFilters.intSuppID = 0;
                SearchFilters.varSuppShortNm = "- ALL -";
                SelectedSupplier = Suppliers?.FirstOrDefault();
                SelectedStatus = Statuses?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Runs as async void, so failures are handled here. Any exception is logged and alerted
        /// and the popup stays open. The HUD is dismissed after the try/catch, so it closes on both
        /// paths.
        /// </summary>
        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            await Task.Run(() => hud.Show());

            try
            {
                // The draft is committed first, then GetIsFilterApplied reads the draft, which at
                // this point equals the committed values.
                ApplyFilters();

                ParentVM.IsFilterApplied = GetIsFilterApplied();
                await ParentVM.Search();
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to apply filters.", ex);
            }

            hud.Dismiss();
        }

        private async void OnSearchSupplierCommand()
        {
            // The busy flag plus the command refresh keep the command from being re-entered while
            // the popup is being created; the finally block restores both.
            IsPageBusy = true;

            CommandHelper.RefreshCommandCanExecute(SearchSupplierCommand);

            try
            {
                // The popup is built from its view model type. If the result is not a PopupPage,
                // the BindingContext access throws and ends in the catch below.
                var pageInstance = DependencyService.Get<INavigationService>().CreatePage(typeof(SearchSupplierPopupPageViewModel));
                var popup = pageInstance as PopupPage;
                var searchSupplierVM = popup.BindingContext as SearchSupplierPopupPageViewModel;
                if (searchSupplierVM != null)
                {
                    // Subscribing lets a choice made in the search popup flow back into this draft
                    // through searchSupplier_PropertyChanged.
                    searchSupplierVM.PropertyChanged += searchSupplier_PropertyChanged;
                }

                await PopupNavigation.Instance.PushAsync(popup);

            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Supplier Search Page", ex);
            }
            finally {
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(SearchSupplierCommand);
            }
        }

        /// <summary>
        /// Only the draft's id and display name change; SelectedSupplier keeps its current value.
        /// </summary>
        private void OnClearSupplierCommand()
        {
            SearchFilters.intSuppID = 0;
            SearchFilters.varSuppShortNm = "- ALL -";
        }

        private void searchSupplier_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to the HasSupplierSelected notification and copies the chosen supplier's
            // id and short name into the draft.
            if (e.PropertyName == "HasSupplierSelected")
            {
                var searchSupplierVm = sender as SearchSupplierPopupPageViewModel;
                if (searchSupplierVm != null)
                {
                    SearchFilters.intSuppID = searchSupplierVm.SelectedSupplier.intSuppID;
                    SearchFilters.varSuppShortNm = searchSupplierVm.SelectedSupplier.varSuppShortNm;
                }
            }
        }

        /// <summary>
        /// Closes without applying; draft edits remain until LoadFilters overwrites them from the
        /// committed copy.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion

        #region Public Methods
        public virtual void LoadData()
        {
            // The default range comes from FilterHelper with arguments 6 and 1, and the draft
            // dates start at it.
            presetFrom = FilterHelper.GetMonthFrom(6);
            presetTo = FilterHelper.GetMonthTo(1);

            SearchFilters.dtPeriodFrom = presetFrom;
            SearchFilters.dtPeriodTo = presetTo;

            // Both loaders are async void, so LoadData returns before the lists arrive; each list
            // sets its own first selection when it finishes.
            LoadSuppliers();
            LoadWarehouses();
        }
        #endregion

        #region Private Methods
        protected virtual async void LoadSuppliers()
        {
            if (AppHelper.IsDemoApp)
            {
                // Sorting by bitIsDefault descending moves the "- ALL -" entry (value 0) to the
                // front, so a FirstOrDefault pick lands on it.
                Suppliers = new List<ComboBoxOutputModel>()
                    {
                        new ComboBoxOutputModel() { varValueField = 1001, varDisplayField = "Supplier 001", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 1002, varDisplayField = "Supplier 002", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 1003, varDisplayField = "Supplier 003", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true }
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            {
                try
                {
                    // Offline servers read a stored list under an "OFFLINE_" key, and online
                    // servers fetch it from the API.
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        Suppliers = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_SUPPLIER_ALL");
                    }
                    else
                    {
                        Suppliers = await ApiHelper.GetComboBoxAsync("SUPPLIER_ALL");
                    }

                    // Choosing the first entry also writes its id into the draft through the
                    // setter.
                    SelectedSupplier = Suppliers.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get supplier list", ex);
                }
            }
        }

        /// <summary>
        /// Status values are strings. In the demo list the "- ALL -" entry has an empty value,
        /// matching what the SelectedStatus setter stores for null.
        /// </summary>
        protected virtual async void LoadStatuses()
        {
            if (AppHelper.IsDemoApp)
            {
                Statuses = new List<ComboBoxOutputModel>()
                    {
                        new ComboBoxOutputModel() { varValueField = "A", varDisplayField = "Active", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = "P", varDisplayField = "Pending", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = "", varDisplayField = "- ALL -", bitIsDefault = true }
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            {
                try
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        Statuses = await OfflineDataHelper.GetOfflineComboBoxOutput<string>("OFFLINE_OUTSTANDINGSTATUS_ALL");
                    }
                    else
                    {
                        Statuses = await ApiHelper.GetComboBoxAsync("OUTSTANDINGSTATUS_ALL");
                    }
                    SelectedStatus = Statuses.FirstOrDefault();

                    // Gives the committed filters the same default status as the draft, so
                    // LoadFilters can match it later. On an empty list SelectedStatus is null, and
                    // this line throws into the catch below.
                    AppliedSearchFilters.charStatus = SelectedStatus.varValueField.ToString();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get status list", ex);
                }
            }
        }

        protected virtual async void LoadWarehouses()
        {
            if (AppHelper.IsDemoApp)
            {
                Warehouses = new List<ComboBoxOutputModel>()
                    {
                        new ComboBoxOutputModel() { varValueField = 1001, varDisplayField = "West Malaysia", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 1002, varDisplayField = "East Malaysia", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 1003, varDisplayField = "Singapore", bitIsDefault = false },
                        new ComboBoxOutputModel() { varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true }
                    }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            {
                try
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        Warehouses = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_WAREHOUSE_ALL");
                    }
                    else
                    {
                        Warehouses = await ApiHelper.GetComboBoxAsync("WAREHOUSE_ALL");
                    }
                    SelectedWarehouse = Warehouses.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get Warehouse list", ex);
                }
            }
        }

        /// <summary>
        /// Each picker is restored by finding the list entry whose value equals the committed
        /// value; the setters then write that value back into the draft. For example, committed
        /// intSuppID 1002 selects "Supplier 002". With no match the selection becomes null and the
        /// draft gets 0 or an empty string.
        /// </summary>
        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.intInvID = AppliedSearchFilters.intInvID;

                SelectedSupplier = Suppliers?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intSuppID).FirstOrDefault();
                SelectedStatus = Statuses?.Where(x => x.varValueField.ToString() == AppliedSearchFilters.charStatus).FirstOrDefault();
                SelectedWarehouse = Warehouses?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intWarehouseID).FirstOrDefault();

                // The dates are copied last because no picker setter touches them.
                SearchFilters.dtPeriodFrom = AppliedSearchFilters.dtPeriodFrom;
                SearchFilters.dtPeriodTo = AppliedSearchFilters.dtPeriodTo;
            }
        }

        /// <summary>
        /// Copies the six filter fields. varSuppShortNm is not copied, so only the draft carries
        /// the supplier's display name.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.intInvID = SearchFilters.intInvID;
                AppliedSearchFilters.intSuppID = SearchFilters.intSuppID;
                AppliedSearchFilters.charStatus = SearchFilters.charStatus;
                AppliedSearchFilters.intWarehouseID = SearchFilters.intWarehouseID;
                AppliedSearchFilters.dtPeriodFrom = SearchFilters.dtPeriodFrom;
                AppliedSearchFilters.dtPeriodTo = SearchFilters.dtPeriodTo;
            }
        }

        /// <summary>
        /// Reports true when any draft field differs from its default: a positive supplier or
        /// warehouse id, a status other than the first list entry's value (or an empty string when
        /// there is no list), or dates moved from the presets. For example, with the demo statuses
        /// the first value is "", so status "A" counts as applied.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters.intSuppID > 0) return true;
            if (SearchFilters.charStatus != (Statuses?.FirstOrDefault()?.varValueField?.ToString() ?? string.Empty)) return true;
            if (SearchFilters.intWarehouseID > 0) return true;

            if (!(SearchFilters.dtPeriodFrom.Equals(presetFrom))) return true;
            if (!(SearchFilters.dtPeriodTo.Equals(presetTo))) return true;

            return false;
        }
        #endregion
    }
}
