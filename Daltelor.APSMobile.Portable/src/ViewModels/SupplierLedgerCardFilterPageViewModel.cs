/*
 * Backs the ledger card filter popup and keeps two copies of the criteria: SearchFilters is what
 * the user edits, and AppliedSearchFilters is what was last applied. LoadData captures the default
 * date range as presets, and LoadFilters restores the applied values into the editable copy when
 * the popup opens. Reset goes back to the presets. Apply copies the edits into the applied copy,
 * marks whether they differ from the presets, reruns the parent's search and closes the popup.
 */
using Daltelor.JALDARA.APIModels.InputModels.Supplier;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierLedgerCardFilterPageViewModel : PageViewModelBase
    {
        #region ICommand
        public ICommand ResetFilterCommand { get; set; }
        public ICommand ApplyFilterCommand { get; set; }
        #endregion

        #region Properties
        private SupplierLedgerCardInputModel _searchFilters = new SupplierLedgerCardInputModel();
        public SupplierLedgerCardInputModel SearchFilters
        {
            get { return _searchFilters; }
            set { SetProperty(ref _searchFilters, value); }
        }

        private SupplierLedgerCardInputModel _appliedSearchFilters = new SupplierLedgerCardInputModel();
        public SupplierLedgerCardInputModel AppliedSearchFilters
        {
            get { return _appliedSearchFilters; }
            set { SetProperty(ref _appliedSearchFilters, value); }
        }

        /// <summary>
        /// Must be set before apply is used. OnApplyFilterCommand reads it without a null check, so
        /// a null value ends in the catch with an alert.
        /// </summary>
        private SupplierLedgerCardContentViewModel _parentVM;
        public SupplierLedgerCardContentViewModel ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }
        #endregion

        public SupplierLedgerCardFilterPageViewModel()
        {
            InitCommands();
        }

        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        /// <summary>
        /// Presets are stored so that reset and GetIsFilterApplied compare against the same range
        /// that was loaded. Until this runs, both presets hold the default DateTime value.
        /// </summary>
        public virtual void LoadData()
        {
            presetFrom = Helper.FilterHelper.GetMonthFrom(6);
            presetTo = Helper.FilterHelper.GetMonthTo(1);
            SearchFilters.dtTrxDateFrom = presetFrom;
            SearchFilters.dtTrxDateTo = presetTo;
        }

        DateTime presetFrom, presetTo;
        void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SearchFilters.dtTrxDateFrom = presetFrom;
                SearchFilters.dtTrxDateTo = presetTo;
            }
        }

        async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();

            // The progress overlay is shown from a background task, which is awaited before the
            // filter work starts.
            await Task.Run(() => 
            {
                hud.Show(maskType: MaskType.Black);
            });
            try
            {
                ApplyFilters();
                // The applied flag is set before the search so the parent page updates its
                // indicator. The popup closes only after the search finishes and stays open on
                // failure.
                ParentVM.IsFilterApplied = GetIsFilterApplied();
                await ParentVM.Search();
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to apply filters.", ex);
            }
            // Reached on success and after any caught failure, so the overlay is dismissed in both
            // cases.
            hud.Dismiss();
        }

        protected async override void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.intSuppID = AppliedSearchFilters.intSuppID;
                SearchFilters.dtTrxDateFrom = AppliedSearchFilters.dtTrxDateFrom;
                SearchFilters.dtTrxDateTo = AppliedSearchFilters.dtTrxDateTo;
            }
        }

        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.intSuppID = SearchFilters.intSuppID;
                AppliedSearchFilters.dtTrxDateFrom = SearchFilters.dtTrxDateFrom;
                AppliedSearchFilters.dtTrxDateTo = SearchFilters.dtTrxDateTo;
            }
        }

        /// <summary>
        /// Only the two dates count; the supplier id is ignored. Moving From one month earlier
        /// returns true, while reset followed by apply returns false.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (!SearchFilters.dtTrxDateFrom.Equals(presetFrom))
            {
                return true;
            }
            if (!SearchFilters.dtTrxDateTo.Equals(presetTo))
            {
                return true;
            }
            return false;
        }
    }
}
