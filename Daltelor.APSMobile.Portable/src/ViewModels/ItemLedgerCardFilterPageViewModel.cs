/*
 * Backs the popup in which the user edits ledger-card filters for the content view model held in
 * ParentVM. SearchFilters holds the edits in progress and AppliedSearchFilters the last applied
 * values. LoadData sets the preset period and fills the ledger type and warehouse pickers, and
 * LoadFilters copies applied values back into the editor. Applying copies the edits into
 * AppliedSearchFilters, flags the parent, reruns ParentVM.Search and closes the popup. Each picker
 * selection writes its numeric id into SearchFilters, with 0 when nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemLedgerCardFilterPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Two separate instances, so edits leave the applied values untouched until ApplyFilters
        /// copies them field by field.
        /// </summary>
        private ItemLedgerListInputModel _searchFilters = new ItemLedgerListInputModel();
        private ItemLedgerListInputModel _appliedSearchFilters = new ItemLedgerListInputModel();
        /// <summary>
        /// Captured in LoadData and reused by reset and GetIsFilterApplied; they hold
        /// default(DateTime) until LoadData runs.
        /// </summary>
        private DateTime presetFrom;
        private DateTime presetTo;
        private List<ComboBoxOutputModel> _ledgerTypes = new List<ComboBoxOutputModel>();
        private ComboBoxOutputModel _selectedLedgerType;
        private List<ComboBoxOutputModel> _warehouses = new List<ComboBoxOutputModel>();
        private ComboBoxOutputModel _selectedWarehouse;
        private ItemLedgerCardContentViewModel _parentVM;

        #region "Commands"
        public ICommand ResetFilterCommand { get; set; }
        public ICommand ApplyFilterCommand { get; set; }
        #endregion

        #region Input_Models

        public ItemLedgerListInputModel SearchFilters
        {
            get => this._searchFilters;
            set => this.SetProperty<ItemLedgerListInputModel>(ref this._searchFilters, value);
        }

        public ItemLedgerListInputModel AppliedSearchFilters
        {
            get => this._appliedSearchFilters;
            set => this.SetProperty<ItemLedgerListInputModel>(ref this._appliedSearchFilters, value);
        }
        #endregion

        #region "SimpleBindingProperties"
        public List<ComboBoxOutputModel> LedgerTypes
        {
            get => _ledgerTypes;
            set => SetProperty(ref _ledgerTypes, value);
        }

        /// <summary>
        /// The setter converts varValueField with Convert.ToInt64. The demo "- ALL -" entry has
        /// value 0, so choosing it gives the same id as clearing the selection.
        /// </summary>
        public ComboBoxOutputModel SelectedLedgerType
        {
            get => _selectedLedgerType;
            set
            {
                SetProperty(ref _selectedLedgerType, value);

                if (value != null)
                    SearchFilters.intStockLedgerFilterTypeID = Convert.ToInt64(_selectedLedgerType.varValueField);
                else
                    SearchFilters.intStockLedgerFilterTypeID = 0;
            }
        }

        public List<ComboBoxOutputModel> Warehouses
        {
            get => _warehouses;
            set => SetProperty(ref _warehouses, value);
        }

        /// <summary>
        /// Same pattern as SelectedLedgerType, feeding intWarehouseID.
        /// </summary>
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

        public ItemLedgerCardContentViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }
        #endregion

        public ItemLedgerCardFilterPageViewModel()
        {
            InitCommands();
        }

        /// <summary>
        /// Virtual, so a derived view model can bind different handlers; it runs from the
        /// constructor.
        /// </summary>
        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand);
            ApplyFilterCommand = new Command(OnApplyFilterCommand);
        }

        /// <summary>
        /// The dropdown loaders are async void and are not awaited, so this returns before the
        /// lists are filled. LoadFilters matches against those lists and finds entries only after
        /// the loads finish.
        /// </summary>
        public virtual void LoadData()
        {
            presetFrom = FilterHelper.GetMonthFrom(6);
            presetTo = FilterHelper.GetMonthTo(1);

            //Set default
            SearchFilters.dtPeriodFrom = presetFrom;
            SearchFilters.dtPeriodTo = presetTo;

            //Load dropdown filter data
            LoadLedgerTypes();
            LoadWarehouses();
        }

        /// <summary>
        /// Picks the first entry of each list and restores the preset dates. Only the editor
        /// changes; AppliedSearchFilters and the parent stay as they are until Apply.
        /// </summary>
        private void OnResetFilterCommand()
        {
            if (SearchFilters == null)
                return;

            SelectedLedgerType = LedgerTypes?.FirstOrDefault();
            SelectedWarehouse = Warehouses?.FirstOrDefault();

            SearchFilters.dtPeriodFrom = presetFrom;
            SearchFilters.dtPeriodTo = presetTo;
        }

        /// <summary>
        /// Steps run in order: copy the edits, set the parent's flag (which its setter forwards to
        /// the details page), await the new search, then close the popup. If any step throws, the
        /// error is alerted and the popup stays open. The HUD is dismissed after the try/catch, so
        /// it closes in both cases.
        /// </summary>
        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            await System.Threading.Tasks.Task.Run(() => hud.Show());

            try
            {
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

        /// <summary>
        /// Closes without applying; edits remain in SearchFilters but AppliedSearchFilters and the
        /// parent are unchanged.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Demo entries are sorted by bitIsDefault descending, so "- ALL -" comes first. In demo
        /// mode no selection is made here. In the other modes the first returned entry is selected,
        /// and a failure leaves the previous list in place.
        /// </summary>
        protected virtual async void LoadLedgerTypes()
        {
            if (AppHelper.IsDemoApp)
            {
                LedgerTypes = new List<ComboBoxOutputModel>()
                {
                    new ComboBoxOutputModel
                    {
                        varValueField = 1001,
                        varDisplayField = "Ledger Type A",
                        bitIsDefault = false
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1002,
                        varDisplayField = "Ledger Type B",
                        bitIsDefault = false
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1003,
                        varDisplayField = "Ledger Type C",
                        bitIsDefault = false
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 0,
                        varDisplayField = "- ALL -",
                        bitIsDefault = true
                    }
                }.OrderByDescending(m => m.bitIsDefault).ToList();
            }
            else
            {
                try
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // Offline mode reads a local list under its own key; the online branch
                        // asks the API with a different key.
                        LedgerTypes = await OfflineDataHelper.GetOfflineComboBoxOutput("OFFLINE_STOCKLEDGERFILTERTYPE_ALL");
                    }
                    else
                    {
                        LedgerTypes = await ApiHelper.GetComboBoxAsync("STOCKLEDGERFILTERTYPE_ALL");
                    }

                    SelectedLedgerType = LedgerTypes.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to get ledger type list", ex);
                }
            }
        }

        /// <summary>
        /// Same structure as LoadLedgerTypes, for the warehouse picker and intWarehouseID.
        /// </summary>
        protected virtual async void LoadWarehouses()
        {
            if (AppHelper.IsDemoApp)
            {
                Warehouses = new List<ComboBoxOutputModel>()
                {
                    new ComboBoxOutputModel
                    {
                        varValueField = 1001,
                        varDisplayField = "West Malaysia",
                        bitIsDefault = false
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1002,
                        varDisplayField = "East Malaysia",
                        bitIsDefault = false
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 1003,
                        varDisplayField = "Singapore",
                        bitIsDefault = false
                    },
                    new ComboBoxOutputModel
                    {
                        varValueField = 0,
                        varDisplayField = "- ALL -",
                        bitIsDefault = true
                    }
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
                    ErrorHelper.LogAndAlert("Failed to get Warehouses list", ex);
                }
            }
        }

        /// <summary>
        /// Restores the editor from the applied values. Each picker is matched by converting every
        /// varValueField to long; with no match the selection becomes null and the id goes back to
        /// 0. For example, applied warehouse 1002 in demo mode selects "East Malaysia".
        /// </summary>
        public virtual void LoadFilters()
        {
            if (SearchFilters == null || AppliedSearchFilters == null)
                return;

            SearchFilters.intInvID = AppliedSearchFilters.intInvID;

            SelectedLedgerType = LedgerTypes.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intStockLedgerFilterTypeID).FirstOrDefault();
            SelectedWarehouse = Warehouses.Where(x => Convert.ToInt64(x.varValueField) == AppliedSearchFilters.intWarehouseID).FirstOrDefault();

            SearchFilters.dtPeriodFrom = AppliedSearchFilters.dtPeriodFrom;
            SearchFilters.dtPeriodTo = AppliedSearchFilters.dtPeriodTo;
        }

        /// <summary>
        /// Copies the five filter fields one at a time rather than sharing the object, so later
        /// edits don't leak into the applied set.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            if (SearchFilters == null || AppliedSearchFilters == null)
                return;

            AppliedSearchFilters.intInvID = SearchFilters.intInvID;

            AppliedSearchFilters.intStockLedgerFilterTypeID = SearchFilters.intStockLedgerFilterTypeID;
            AppliedSearchFilters.intWarehouseID = SearchFilters.intWarehouseID;

            AppliedSearchFilters.dtPeriodFrom = SearchFilters.dtPeriodFrom;
            AppliedSearchFilters.dtPeriodTo = SearchFilters.dtPeriodTo;
        }

        /// <summary>
        /// Reports a filter as applied when either id is above 0 or either date differs from the
        /// presets. In demo mode, "- ALL -" for both pickers (value 0) with preset dates gives
        /// false, while choosing ledger type 1001 gives true. It reads SearchFilters, which
        /// ApplyFilters has just copied into AppliedSearchFilters.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            //Check for default values
            if (SearchFilters.intStockLedgerFilterTypeID > 0)
                return true;

            if (SearchFilters.intWarehouseID > 0)
                return true;

            if (!SearchFilters.dtPeriodFrom.Equals(presetFrom))
                return true;

            if (!SearchFilters.dtPeriodTo.Equals(presetTo))
                return true;

            return false;
        }
    }
}
