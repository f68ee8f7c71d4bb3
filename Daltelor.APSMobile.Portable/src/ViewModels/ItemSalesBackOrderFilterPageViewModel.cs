/*
 * Keeps two copies of the back-order search filters: SearchFilters, which the popup's pickers and
 * customer search edit, and AppliedSearchFilters, which holds the last committed values. LoadData
 * sets the default period and fills the salesman and warehouse lists. LoadFilters copies the
 * committed values back into the editor when the popup reopens. Apply copies the edits forward,
 * sets the parent's IsFilterApplied flag, calls the parent's Search and closes the popup. Each
 * Selected* setter writes the chosen item's value into SearchFilters, so picking an item and
 * editing the filter are one step.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using MonkeyCache.FileStore;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Daltelor.Standard.Library;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemSalesBackOrderFilterPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Working copy bound to the popup; it changes as soon as a selection is made, before
        /// anything is applied.
        /// </summary>
        private ItemSalesBackOrderInputModel _searchFilters = new ItemSalesBackOrderInputModel();
        /// <summary>
        /// Committed copy. intCountPerPage is set only here, and ApplyFilters never copies it, so
        /// it keeps AppHelper.MAX_ITEM_PER_PAGE.
        /// </summary>
        private ItemSalesBackOrderInputModel _appliedSearchFilters = new ItemSalesBackOrderInputModel() { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };
        private List<ComboBoxOutputModel> _customers = new List<ComboBoxOutputModel>();
        private List<ComboBoxOutputModel> _salesmen = new List<ComboBoxOutputModel>();
        private List<ComboBoxOutputModel> _warehouses = new List<ComboBoxOutputModel>();
        private List<ComboBoxOutputModel> _statuses = new List<ComboBoxOutputModel>();

        /// <summary>
        /// Default period from InitPresets, kept so reset can restore it and GetIsFilterApplied can
        /// tell whether the user changed it.
        /// </summary>
        private DateTime presetFrom;
        private DateTime presetTo;

        private ComboBoxOutputModel _selectedCustomer;
        private ComboBoxOutputModel _selectedSalesman;
        private ComboBoxOutputModel _selectedWarehouse;
        private ItemSalesBackOrderContentViewModel _parentVM;
        private ComboBoxOutputModel _selectedStatus;

        public ICommand ResetFilterCommand { get; set; }
        public ICommand ApplyFilterCommand { get; set; }
        public ICommand SearchCustomerCommand { get; private set; }
        public ICommand ClearCustomerCommand { get; private set; }

        public ItemSalesBackOrderInputModel SearchFilters { get => _searchFilters; set => SetProperty(ref _searchFilters, value); }
        public ItemSalesBackOrderInputModel AppliedSearchFilters { get => _appliedSearchFilters; set => SetProperty(ref _appliedSearchFilters, value); }

        public List<ComboBoxOutputModel> Customers { get => _customers; set => SetProperty(ref _customers, value); }
        public ComboBoxOutputModel SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                SetProperty(ref _selectedCustomer, value);
                // A null selection maps to id 0, which GetIsFilterApplied reads as no customer
                // filter. The value is converted with Convert.ToInt64, so varValueField must hold
                // something numeric.
                if (value != null)
                    SearchFilters.intCustID = Convert.ToInt64(_selectedCustomer.varValueField);
                else
                    SearchFilters.intCustID = 0;
            }
        }

        public List<ComboBoxOutputModel> Salesmen { get => _salesmen; set => SetProperty(ref _salesmen, value); }
        public ComboBoxOutputModel SelectedSalesman
        {
            get => _selectedSalesman;
            set
            {
                SetProperty(ref _selectedSalesman, value);
                // Same mapping as the customer: for example, the demo "- ALL -" item has value 0,
                // so selecting it gives intSalManID 0.
                if (value != null)
                    SearchFilters.intSalManID = Convert.ToInt64(_selectedSalesman.varValueField);
                else
                    SearchFilters.intSalManID = 0;
            }
        }

        public List<ComboBoxOutputModel> Warehouses { get => _warehouses; set => SetProperty(ref _warehouses, value); }
        public ComboBoxOutputModel SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                SetProperty(ref _selectedWarehouse, value);
                if (value != null)
                    SearchFilters.intWarehouseID = Convert.ToInt64(_selectedWarehouse.varValueField);
                else
                    SearchFilters.intWarehouseID = 0;
            }
        }

        public ItemSalesBackOrderContentViewModel ParentVM { get => _parentVM; set => SetProperty(ref _parentVM, value); }

        public List<ComboBoxOutputModel> Statuses { get => _statuses; set => SetProperty(ref _statuses, value); }
        public ComboBoxOutputModel SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                SetProperty(ref _selectedStatus, value);
                // Unlike the other setters, a null status leaves charStatus unchanged rather than
                // clearing it.
                if (value != null)
                    SearchFilters.charStatus = _selectedStatus.varValueField.ToString();
            }
        }

        public ItemSalesBackOrderFilterPageViewModel() : base()
        {
            InitCommands();
        }

        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand);
            ApplyFilterCommand = new Command(OnApplyFilterCommand);
            // Only this command has a CanExecute check; OnSearchCustomerCommand refreshes it
            // around the busy period.
            SearchCustomerCommand = new Command(OnSearchCustomerCommand, CanExecute);
            ClearCustomerCommand = new Command(OnClearCustomerCommand);
        }

        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                // Resets each picker to the first entry of its list, which is "- ALL -" in the
                // demo lists because those are sorted with the default item first.
                SelectedSalesman = Salesmen?.FirstOrDefault();
                SelectedWarehouse = Warehouses?.FirstOrDefault();

                SearchFilters.intCustID = 0;
                SearchFilters.varCustShortNm = "- ALL -";
                SearchFilters.dtPeriodFrom = presetFrom;
                SearchFilters.dtPeriodTo = presetTo;
                SelectedStatus = Statuses?.FirstOrDefault();
                // Set last, so its setter overrides the intCustID written above whenever Customers
                // has items; if the list is null or empty the id stays 0. The "- ALL -" name set
                // above is kept in both cases.
                SelectedCustomer = Customers?.FirstOrDefault();
            }
        }

        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            // The HUD is shown through Task.Run and awaited before any filter work starts.
            await Task.Run(() => { hud.Show(); });
            try
            {
                //Update the applied filter
                ApplyFilters();

                // Read after ApplyFilters, so SearchFilters and AppliedSearchFilters hold the same
                // values at this point.
                ParentVM.IsFilterApplied = GetIsFilterApplied();

                //Refresh data
                await ParentVM.Search();

                //Close filter popup page
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                // On failure the popup is not closed, so the user's edits stay on screen.
                ErrorHelper.LogAndAlert("Failed to apply filters.", ex);
            }
            // Outside the try, so the HUD is dismissed after success and after a caught failure
            // alike.
            hud.Dismiss();
        }

        private async void OnSearchCustomerCommand()
        {
            // Marks the page busy and re-evaluates CanExecute, so the command is refreshed before
            // the popup is built.
            IsPageBusy = true;
            CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand);
            try
            {
                // The popup is created from its view model type. If the cast gives null, the next
                // line throws, and the catch reports that as a load failure.
                var selectCustomer = DependencyService.Get<INavigationService>().CreatePage(typeof(SearchCustomerPopupPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
                var vm = selectCustomer.BindingContext as SearchCustomerPopupPageViewModel;
                if (vm != null)
                {
                    // The customer picked in the popup comes back only through this subscription,
                    // handled by searchCustomer_PropertyChanged.
                    vm.PropertyChanged += searchCustomer_PropertyChanged;
                }

                //Open search customer popup
                await PopupNavigation.Instance.PushAsync(selectCustomer);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Customer Search Page", ex);
            }
            finally
            {
                // Runs once PushAsync completes, which is when the popup has been shown, not when
                // the user closes it.
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand);
            }

        }

        private void OnClearCustomerCommand()
        {
            // Clears the customer filter directly and leaves SelectedCustomer as it was.
            SearchFilters.intCustID = 0;
            SearchFilters.varCustShortNm = "- ALL -";
        }

        private void searchCustomer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only to the HasCustomerSelected notification. It copies the popup's chosen id
            // and name into the working filters and does not change SelectedCustomer.
            if (e.PropertyName == nameof(SearchCustomerPopupPageViewModel.HasCustomerSelected))
            {
                if (sender is SearchCustomerPopupPageViewModel customer)
                {
                    SearchFilters.intCustID = customer.SelectedCustomer.intCustID;
                    SearchFilters.varCustShortNm = customer.SelectedCustomer.varCustShortNm;
                }
            }
        }
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        public virtual void LoadData()
        {
            // Presets are set first. LoadSalesmen and LoadWarehouses are async void, so this
            // returns before their lists arrive, and each handles its own errors.
            InitPresets();
            LoadSalesmen();
            LoadWarehouses();
        }
        protected virtual async void LoadSalesmen()
        {
            if (AppHelper.IsDemoApp)
            {
                // Demo data is sorted by bitIsDefault descending so the "- ALL -" item (value 0)
                // comes first. This branch does not set SelectedSalesman.
                Salesmen = new List<ComboBoxOutputModel>
                {
                    new ComboBoxOutputModel() {varValueField = 1001, varDisplayField = "Salseman 001", bitIsDefault = false },
                    new ComboBoxOutputModel() {varValueField = 1002, varDisplayField = "Salseman 002", bitIsDefault = false },
                    new ComboBoxOutputModel() {varValueField = 1003, varDisplayField = "Salseman 003", bitIsDefault = false },
                    new ComboBoxOutputModel() {varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true }
                }.OrderByDescending(m=>m.bitIsDefault).ToList();
            }
            else
            {
                try
                {
                    //Reload server's list
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // An offline server reads a stored list under the offline key; otherwise
                        // the list is fetched from the API.
                        Salesmen = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_SALESMAN_ALL");
                    }
                    else
                    {
                        Salesmen = await ApiHelper.GetComboBoxAsync("SALESMAN_ALL");
                    }
                    // Selects the first item as returned; if the list is empty, the selection
                    // becomes null and intSalManID becomes 0.
                    SelectedSalesman = Salesmen.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get salesmen list", ex);
                }
            }
        }
        protected virtual async void LoadWarehouses()
        {
            if (AppHelper.IsDemoApp)
            {
                Warehouses = new List<ComboBoxOutputModel>
                {
                    new ComboBoxOutputModel() {varValueField = 1001, varDisplayField = "West Malaysia", bitIsDefault = false },
                    new ComboBoxOutputModel() {varValueField = 1002, varDisplayField = "East Malaysia", bitIsDefault = false },
                    new ComboBoxOutputModel() {varValueField = 1003, varDisplayField = "Singapore", bitIsDefault = false },
                    new ComboBoxOutputModel() {varValueField = 0, varDisplayField = "- ALL -", bitIsDefault = true }
                }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            {
                try
                {
                    //Reload server's list
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // Same offline-or-API choice as LoadSalesmen, using warehouse keys.
                        Warehouses = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_WAREHOUSE_ALL");
                    }
                    else
                    {
                        Warehouses = await ApiHelper.GetComboBoxAsync("WAREHOUSE_ALL");
                    }
                    // An empty list gives a null selection and intWarehouseID 0.
                    SelectedWarehouse = Warehouses.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get Warehouses list", ex);
                }
            }
        }


        protected virtual void InitPresets()
        {
            presetFrom = FilterHelper.GetMonthFrom(6);
            presetTo = FilterHelper.GetMonthTo(1);

            // The presets also go straight into the working filters, so a fresh popup starts on
            // the default period.
            SearchFilters.dtPeriodFrom = presetFrom;
            SearchFilters.dtPeriodTo = presetTo;
        }

        /// <summary>
        /// This copies the applied filters back into the editor when the popup reopens, so edits
        /// that were never applied are dropped. If no list item matches, the selection becomes null
        /// and the matching id is cleared to 0. The customer, picked from the search popup rather
        /// than a list, is copied with its name.
        /// </summary>
        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.intInvID = AppliedSearchFilters.intInvID;
                SearchFilters.intCustID = AppliedSearchFilters.intCustID;
                SearchFilters.varCustShortNm = AppliedSearchFilters.varCustShortNm;
                SelectedStatus = Statuses?.Where(x => x.varValueField.ToString() == AppliedSearchFilters.charStatus)?.FirstOrDefault();
                SelectedWarehouse = Warehouses?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intWarehouseID)?.FirstOrDefault();
                SelectedSalesman = Salesmen?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intSalManID)?.FirstOrDefault();
                // Copied directly because a null SelectedStatus above leaves charStatus unchanged,
                // which could otherwise keep an unapplied status.
                SearchFilters.charStatus = AppliedSearchFilters.charStatus;
                SearchFilters.dtPeriodFrom = AppliedSearchFilters.dtPeriodFrom;
                SearchFilters.dtPeriodTo = AppliedSearchFilters.dtPeriodTo;
            }
        }

        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                // Copies every editable field but not intCountPerPage, which keeps its initial
                // page size.
                AppliedSearchFilters.intInvID = SearchFilters.intInvID;
                AppliedSearchFilters.intCustID = SearchFilters.intCustID;
                AppliedSearchFilters.varCustShortNm = SearchFilters.varCustShortNm;
                AppliedSearchFilters.intSalManID = SearchFilters.intSalManID;
                AppliedSearchFilters.charStatus = SearchFilters.charStatus;
                AppliedSearchFilters.intWarehouseID = SearchFilters.intWarehouseID;
                AppliedSearchFilters.dtPeriodFrom = SearchFilters.dtPeriodFrom;
                AppliedSearchFilters.dtPeriodTo = SearchFilters.dtPeriodTo;
            }
        }
        /// <summary>
        /// Reports true if any id is positive, the status differs from the first status entry, or
        /// either date differs from its preset. For example, choosing warehouse 1002 gives true;
        /// choosing "- ALL -" (0) with default dates and status gives false.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters.intCustID > 0)
                return true;
            if (SearchFilters.intSalManID > 0)
                return true;
            if (SearchFilters.intWarehouseID > 0)
                return true;
            // With no statuses loaded, the default is the empty string, so any other charStatus
            // value counts as a filter.
            if (SearchFilters.charStatus != (Statuses?.FirstOrDefault()?.varValueField?.ToString() ?? String.Empty))
                return true;
            if (SearchFilters.dtPeriodFrom.Equals(presetFrom) == false)
                return true;
            if (SearchFilters.dtPeriodTo.Equals(presetTo) == false)
                return true;

            return false;
        }
    }
}
