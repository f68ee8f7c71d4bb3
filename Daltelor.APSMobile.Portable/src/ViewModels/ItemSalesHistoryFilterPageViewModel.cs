/*
 * Backs a popup for filtering item sales history by keeping two filter objects: a draft in
 * SearchFilters, which the page edits, and a committed copy in AppliedSearchFilters, which
 * ApplyFilters fills from the draft. LoadData seeds the draft period from preset month bounds and
 * fills the salesman and warehouse lists from demo data, offline storage or the API. Picking a
 * list entry writes its numeric value into the draft. Apply commits the draft, tells ParentVM
 * whether any filter differs from the defaults, runs ParentVM.Search and closes the popup.
 * LoadFilters copies committed values back into the draft, and a customer picked in a separate
 * popup arrives through a PropertyChanged handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Services;
using Daltelor.MCore.ViewModels;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemSalesHistoryFilterPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Default period bounds set by LoadData. Reset restores them, and GetIsFilterApplied
        /// compares against them. They stay DateTime.MinValue if LoadData never runs.
        /// </summary>
        DateTime presetFrom;
        DateTime presetTo;
        #region Commands
        public ICommand ResetFilterCommand { get; set; }

        public ICommand ApplyFilterCommand { get; set; }

        public ICommand SearchCustomerCommand { get; private set; }

        public ICommand ClearCustomerCommand { get; private set; }
        #endregion

        #region Bindable Properties

        /// <summary>
        /// Draft filter that the page binds to. It is committed only when ApplyFilters copies its
        /// fields over.
        /// </summary>
        private ItemSalesHistoryInputModel _searchFilters = new ItemSalesHistoryInputModel();
        public ItemSalesHistoryInputModel SearchFilters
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
        /// Committed filter. ApplyFilters never copies intCountPerPage, so the page size set here
        /// is kept across applies.
        /// </summary>
        private ItemSalesHistoryInputModel _appliedSearchFilters = new ItemSalesHistoryInputModel
        {
            intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE,
        };
        public ItemSalesHistoryInputModel AppliedSearchFilters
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

        private List<ComboBoxOutputModel> _salesmen = new List<ComboBoxOutputModel>();
        public List<ComboBoxOutputModel> Salesmen
        {
            get
            {
                return _salesmen;
            }
            set
            {
                SetProperty(ref _salesmen, value);
            }
        }

        private ComboBoxOutputModel _selectedSalesman;
        public ComboBoxOutputModel SelectedSalesman
        {
            get
            {
                return _selectedSalesman;
            }
            set
            {
                SetProperty(ref _selectedSalesman, value);

                // The combo value is converted with Convert.ToInt64, so choosing the entry whose
                // value is 1002 sets intSalManID to 1002. A null selection sets 0, which
                // GetIsFilterApplied treats as no salesman filter.
                if (value != null)
                    SearchFilters.intSalManID = Convert.ToInt64(value.varValueField);
                else
                    SearchFilters.intSalManID = 0;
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
                SetProperty(ref _selectedWarehouse, value);

                // Same mapping as the salesman selector: the entry value becomes intWarehouseID,
                // and null becomes 0.
                if (value != null)
                    SearchFilters.intWarehouseID = Convert.ToInt64(value.varValueField);
                else
                    SearchFilters.intWarehouseID = 0;
            }
        }

        /// <summary>
        /// Must be set before Apply runs, because OnApplyFilterCommand uses it without a null
        /// check. If it is null, the exception is caught and shown as the apply-failed alert.
        /// </summary>
        private ItemSalesHistoryContentViewModel _parentVM;
        public ItemSalesHistoryContentViewModel ParentVM
        {
            get
            {
                return _parentVM;
            }
            set
            {
                SetProperty(ref _parentVM, value);
            }
        }
        #endregion
        #region Constructors
        public ItemSalesHistoryFilterPageViewModel()
        {
            InitCommands();
        }
        #endregion
        #region Methods (Overridable)
        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand);
            ApplyFilterCommand = new Command(OnApplyFilterCommand);
            // Only this command gets a can-execute check. OnSearchCustomerCommand refreshes it
            // each time it changes IsPageBusy.
            SearchCustomerCommand = new Command(OnSearchCustomerCommand, CanExecute);
            ClearCustomerCommand = new Command(OnClearCustomerCommand);
        }
        /// <summary>
        /// Both loaders are async void, so this method returns before the lists arrive. The
        /// selections, and through them the draft salesman and warehouse IDs, are set later as each
        /// load finishes.
        /// </summary>
        public virtual void LoadData()
        {
            presetFrom = FilterHelper.GetMonthFrom(6);
            presetTo = FilterHelper.GetMonthTo(1);

            SearchFilters.dtPeriodFrom = presetFrom;
            SearchFilters.dtPeriodTo = presetTo;

            LoadSalesmen();
            LoadWarehouses();
        }

        void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                // Selects the first entry of each list, or null when a list is null. In the demo
                // lists the "- ALL -" entry with value 0 is sorted first.
                SelectedSalesman = Salesmen?.FirstOrDefault();
                SelectedWarehouse = Warehouses?.FirstOrDefault();

                SearchFilters.intCustID = 0;
                SearchFilters.varCustShortNm = "- ALL -";

                SearchFilters.dtPeriodFrom = presetFrom;
                SearchFilters.dtPeriodTo = presetTo;
            }
        }
        async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            // Show runs on a worker thread and is awaited. Dismiss is called after the try/catch,
            // so it runs whether the apply succeeds or fails.
            await Task.Run(() => hud.Show(null, -1, Daltelor.MCore.Enumerations.HUD.MaskType.Black));

            try
            {
                ApplyFilters();

                // GetIsFilterApplied reads the draft. Right after ApplyFilters, the draft and the
                // committed copy hold the same values for the fields it checks.
                ParentVM.IsFilterApplied = GetIsFilterApplied();

                await ParentVM.Search();

                // The popup closes only after Search completes. If any step throws, the popup
                // stays open with the user's edits intact.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert("Failed to apply filters.", e);
            }

            hud.Dismiss();
        }
        async void OnSearchCustomerCommand()
        {
            // The busy flag and the command refresh guard the command while the customer popup is
            // being created and pushed. The finally block clears them once the push finishes, not
            // when that popup closes.
            IsPageBusy = true;
            CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand);

            try
            {
                var popupPage = DependencyService.Get<INavigationService>().CreatePage(typeof(SearchCustomerPopupPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;

                // The handler is attached only when the created page's BindingContext is a
                // SearchCustomerPopupPageViewModel. Otherwise the popup is pushed with no way to
                // send a customer back.
                if (popupPage.BindingContext is SearchCustomerPopupPageViewModel vm)
                    vm.PropertyChanged += searchCustomer_PropertyChanged;

                await PopupNavigation.Instance.PushAsync(popupPage);
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert("Failed to load Customer Search Page", e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(SearchCustomerCommand);
            }
        }
        void OnClearCustomerCommand()
        {
            SearchFilters.intCustID = 0;
            SearchFilters.varCustShortNm = "- ALL -";
        }
        /// <summary>
        /// Reacts only to changes of HasCustomerSelected, whatever its new value. It then copies
        /// the id and short name of vm.SelectedCustomer into the draft.
        /// </summary>
        void searchCustomer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SearchCustomerPopupPageViewModel.HasCustomerSelected))
            {
                if (sender is SearchCustomerPopupPageViewModel vm)
                {
                    SearchFilters.intCustID = vm.SelectedCustomer.intCustID;
                    SearchFilters.varCustShortNm = vm.SelectedCustomer.varCustShortNm;
                }
            }
        }
        /// <summary>
        /// Closes the popup without applying. Draft edits stay in SearchFilters until LoadFilters
        /// or a reset overwrites them.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        protected virtual async void LoadSalesmen()
        {
            // Demo data never sets SelectedSalesman. The ordering by bitIsDefault, with true
            // sorting first, puts "- ALL -" at the top.
            if (AppHelper.IsDemoApp)
            {
                Salesmen = new List<ComboBoxOutputModel>
                {
                    new ComboBoxOutputModel
                    {
                        varValueField = 1001,
                        varDisplayField = "Salseman 001",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1002,
                        varDisplayField = "Salseman 002",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1003,
                        varDisplayField = "Salseman 003",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 0,
                        varDisplayField = "- ALL -",
                        bitIsDefault = true,
                    },
                }.OrderByDescending(m => m.bitIsDefault)
                .ToList();
            }
            else
            {
                try
                {
                    // Offline servers read from local storage under an offline key, and online
                    // servers call the API with the combo key. Either way, the first entry is then
                    // selected and its value written into the draft.
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        Salesmen = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_SALESMAN_ALL");
                    }
                    else
                    {
                        Salesmen = await ApiHelper.GetComboBoxAsync("SALESMAN_ALL");
                    }

                    SelectedSalesman = Salesmen.FirstOrDefault();
                }
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert("Failed to get salesmen list", e);
                }
            }
        }
        protected virtual async void LoadWarehouses()
        {
            // Same pattern as LoadSalesmen, applied to warehouses.
            if (AppHelper.IsDemoApp)
            {
                Warehouses = new List<ComboBoxOutputModel>
                {
                    new ComboBoxOutputModel
                    {
                        varValueField = 1001,
                        varDisplayField = "West Malaysia",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1002,
                        varDisplayField = "East Malaysia",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1003,
                        varDisplayField = "Singapore",
                        bitIsDefault = false,
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 0,
                        varDisplayField = "- ALL -",
                        bitIsDefault = true,
                    },
                }.OrderByDescending(m => m.bitIsDefault)
                .ToList();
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
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert("Failed to get Warehouse list", e);
                }
            }
        }
        /// <summary>
        /// Restores the draft from the committed filter, matching list entries by their Int64
        /// value. For example, an applied intSalManID of 1003 selects "Salseman 003" in the demo
        /// list. If nothing matches, the selection is null and the ID becomes 0. Customer fields
        /// are not copied back here.
        /// </summary>
        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.intInvID = AppliedSearchFilters.intInvID;

                SelectedSalesman = Salesmen?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intSalManID).FirstOrDefault();
                SelectedWarehouse = Warehouses?.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intWarehouseID).FirstOrDefault();

                SearchFilters.dtPeriodFrom = AppliedSearchFilters.dtPeriodFrom;
                SearchFilters.dtPeriodTo = AppliedSearchFilters.dtPeriodTo;
            }
        }
        /// <summary>
        /// Copies the invoice, customer, salesman and warehouse IDs and both period dates. The
        /// customer short name and intCountPerPage are not copied.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.intInvID = SearchFilters.intInvID;

                AppliedSearchFilters.intCustID = SearchFilters.intCustID;
                AppliedSearchFilters.intSalManID = SearchFilters.intSalManID;
                AppliedSearchFilters.intWarehouseID = SearchFilters.intWarehouseID;

                AppliedSearchFilters.dtPeriodFrom = SearchFilters.dtPeriodFrom;
                AppliedSearchFilters.dtPeriodTo = SearchFilters.dtPeriodTo;
            }
        }
        /// <summary>
        /// Returns true as soon as any ID is positive or either date differs from its preset. For
        /// example, all IDs at 0 but From moved one day earlier still gives true. Only preset dates
        /// with all IDs at 0 give false.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters.intCustID > 0)
                return true;
            if (SearchFilters.intSalManID > 0)
                return true;
            if (SearchFilters.intWarehouseID > 0)
                return true;
            if (!SearchFilters.dtPeriodFrom.Equals(presetFrom))
                return true;
            if (!SearchFilters.dtPeriodTo.Equals(presetTo))
                return true;

            return false;
        }
        #endregion
    }
}
