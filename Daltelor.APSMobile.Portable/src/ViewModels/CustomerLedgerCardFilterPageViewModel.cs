/*
 * Backs the ledger card filter popup with an editable SearchFilters copy, an AppliedSearchFilters
 * copy and a preset date range set by LoadData. LoadFilters copies the applied values into the
 * editable copy before the popup opens, which drops any edits that were not applied. Applying
 * copies the edited values back, sets the parent's IsFilterApplied when either date differs from
 * its preset, awaits the parent's Search and closes the popup. ParentVM must be set before Apply
 * is used.
 */
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Helpers;
using System;
using Daltelor.JALDARA.APIModels.InputModels;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using Daltelor.APSMobile.Models;
using Rg.Plugins.Popup.Services;
using Daltelor.MCore.Enumerations.HUD;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerLedgerCardFilterPageViewModel : PageViewModelBase
    {
        public ICommand ResetFilterCommand { get; set; }
        public ICommand ApplyFilterCommand { get; set; }

        CustomerLedgerCardInputModel _searchFilters = new CustomerLedgerCardInputModel();
        CustomerLedgerCardInputModel _appliedSearchFilters = new CustomerLedgerCardInputModel();

        public CustomerLedgerCardInputModel SearchFilters { get => _searchFilters; set => SetProperty(ref _searchFilters, value); }

        public CustomerLedgerCardInputModel AppliedSearchFilters { get => _appliedSearchFilters; set => SetProperty(ref _appliedSearchFilters, value); }

        public CustomerLedgerCardContentViewModel ParentVM { get => _parentVM; set => SetProperty(ref _parentVM, value); }

        #region Preset Filters

        /// <summary>
        /// Filled by LoadData; until it runs they hold default DateTime values, and Reset and
        /// GetIsFilterApplied compare against those.
        /// </summary>
        DateTime presetFrom;
        DateTime presetTo;

        #endregion

        CustomerLedgerCardContentViewModel _parentVM;

        public CustomerLedgerCardFilterPageViewModel()
        {
            InitCommands();
        }

        protected virtual void InitCommands()
        {
            // Both commands use the same CanExecute from the base class.
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        public virtual void LoadData()
        {
            presetFrom = Daltelor.APSMobile.Portable.Helper.FilterHelper.GetMonthFrom(6);
            presetTo = Daltelor.APSMobile.Portable.Helper.FilterHelper.GetMonthTo(1);
            this.SearchFilters.dtTrxDateFrom = presetFrom;
            this.SearchFilters.dtTrxDateTo = presetTo;
        }

        void OnResetFilterCommand()
        {
            if (this.SearchFilters != null)
            {
                this.SearchFilters.dtTrxDateFrom = presetFrom;
                this.SearchFilters.dtTrxDateTo = presetTo;
            }
        }

        async void OnApplyFilterCommand()
        {
            // The HUD is shown through Task.Run and awaited before any filter work starts.
            IHUDService hud = DependencyService.Get<IHUDService>();

            await Task.Run(() => hud.Show(null, -1, MaskType.Black));
            try
            {
                ApplyFilters();
                // Checked before the search runs, using values that ApplyFilters has just copied.
                this.ParentVM.IsFilterApplied = GetIsFilterApplied();
                await this.ParentVM.Search();
                // The popup closes only after the search finishes; if anything fails, the popup
                // stays open and the error is shown.
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to apply filters.", ex);
            }

            // Placed outside the try, so the HUD is dismissed after success and after a caught
            // failure alike.
            hud.Dismiss();
        }

        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        public virtual void LoadFilters()
        {
            // Copies field by field and keeps the same SearchFilters instance instead of replacing
            // it.
            if (this.SearchFilters != null && this.AppliedSearchFilters != null)
            {
                this.SearchFilters.intCustID = this.AppliedSearchFilters.intCustID;
                this.SearchFilters.dtTrxDateFrom = this.AppliedSearchFilters.dtTrxDateFrom;
                this.SearchFilters.dtTrxDateTo = this.AppliedSearchFilters.dtTrxDateTo;
            }
        }

        protected virtual void ApplyFilters()
        {
            if (this.SearchFilters != null && this.AppliedSearchFilters != null)
            {
                this.AppliedSearchFilters.intCustID = this.SearchFilters.intCustID;
                this.AppliedSearchFilters.dtTrxDateFrom = this.SearchFilters.dtTrxDateFrom;
                this.AppliedSearchFilters.dtTrxDateTo = this.SearchFilters.dtTrxDateTo;
            }
        }

        protected virtual bool GetIsFilterApplied()
        {
            // Exact DateTime equality, time included; a difference in either end of the range
            // counts as a filter being applied.
            if (!this.SearchFilters.dtTrxDateFrom.Equals(this.presetFrom)) return true;
            if (!this.SearchFilters.dtTrxDateTo.Equals(this.presetTo)) return true;

            return false;
        }
    }
}
