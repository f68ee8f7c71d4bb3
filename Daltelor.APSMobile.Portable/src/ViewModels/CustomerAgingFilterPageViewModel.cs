/*
 * Backs the aging filter popup with two filter objects. SearchFilters holds edits in progress, and
 * AppliedSearchFilters holds the last committed values. LoadData must run first: it records the
 * preset date range that Reset and GetIsFilterApplied compare against. Opening the popup calls
 * LoadFilters to discard uncommitted edits. Applying copies the edits into the committed set,
 * flags ParentVM when the dates differ from the preset, reruns the parent's Search and closes the
 * popup.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerAgingFilterPageViewModel : PageViewModelBase
    {
        #region PROPERTIES

        public ICommand ResetFilterCommand { set; get; }
        public ICommand ApplyFilterCommand { set; get; }

        private CustomerAgingInputModel _searchFilters = new CustomerAgingInputModel();
        public CustomerAgingInputModel SearchFilters
        {
            set
            {
                SetProperty(ref this._searchFilters, value);
            }
            get
            {
                return this._searchFilters;
            }
        }

        private CustomerAgingInputModel _appliedSearchFilters = new CustomerAgingInputModel();
        public CustomerAgingInputModel AppliedSearchFilters
        {
            set
            {
                SetProperty(ref this._appliedSearchFilters, value);
            }
            get
            {
                return this._appliedSearchFilters;
            }
        }

        /// <summary>
        /// Must be set before Apply is used. Its Search and IsFilterApplied are driven from here.
        /// </summary>
        CustomerAgingContentViewModel _parentVM = null;
        public CustomerAgingContentViewModel ParentVM
        {
            set
            {
                SetProperty(ref this._parentVM, value);
            }
            get
            {
                return this._parentVM;
            }
        }

        #endregion

        /// <summary>
        /// These stay at default(DateTime) until LoadData runs. Before that, Reset would write the
        /// default date and almost any range would count as filtered.
        /// </summary>
        DateTime presetFrom;
        DateTime presetTo;

        public CustomerAgingFilterPageViewModel()
        {
            InitCommands();
        }

        protected virtual void InitCommands()
        {
            this.ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            this.ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        /// <summary>
        /// Stores the default range (first day of the current month last year to the last day of
        /// the current month) and puts it into the editable filters.
        /// </summary>
        public virtual void LoadData()
        {
            presetFrom = FilterHelper.GetFirstDayOfCurrentMonthButLastYear();
            presetTo = FilterHelper.GetLastDayOfCurrentMonthAndYear();

            this.SearchFilters.dtTrxDateFrom = presetFrom;
            this.SearchFilters.dtTrxDateTo = presetTo;
        }

        #region METHODS

        /// <summary>
        /// Restores the preset range, not the last applied one. The customer id is left unchanged.
        /// </summary>
        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                this.SearchFilters.dtTrxDateFrom = presetFrom;
                this.SearchFilters.dtTrxDateTo = presetTo;
            }
        }

        /// <summary>
        /// The HUD is shown before the work starts. It is dismissed after the try/catch, so it
        /// closes on both success and a logged failure; a null ParentVM lands in the catch.
        /// </summary>
        private async void OnApplyFilterCommand()
        {
            IHUDService hud = DependencyService.Get<IHUDService>();
            await Task.Run(() => hud.Show());

            try
            {
                ApplyFilters();
                ParentVM.IsFilterApplied = GetIsFilterApplied();
                // The parent's Search runs with the parent's own SearchFilters.
                await ParentVM.Search();
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to apply filters.", ex);
            }

            hud.Dismiss();
        }

        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Called before the popup is shown, so edits that were never applied are replaced by the
        /// committed values.
        /// </summary>
        public virtual void LoadFilters()
        {
            if (this.SearchFilters != null && this.AppliedSearchFilters != null)
            {
                this.SearchFilters.intCustID = this.AppliedSearchFilters.intCustID;
                this.SearchFilters.dtTrxDateFrom = this.AppliedSearchFilters.dtTrxDateFrom;
                this.SearchFilters.dtTrxDateTo = this.AppliedSearchFilters.dtTrxDateTo;
            }
        }

        /// <summary>
        /// Copies field by field instead of swapping references, so the two filter objects stay
        /// separate instances.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            if (this.SearchFilters != null && this.AppliedSearchFilters != null)
            {
                this.AppliedSearchFilters.intCustID = this.SearchFilters.intCustID;
                this.AppliedSearchFilters.dtTrxDateFrom = this.SearchFilters.dtTrxDateFrom;
                this.AppliedSearchFilters.dtTrxDateTo = this.SearchFilters.dtTrxDateTo;
            }
        }

        /// <summary>
        /// Only the two dates count. A changed customer id alone returns false. For example, moving
        /// dtTrxDateFrom one day after presetFrom returns true.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (!this.SearchFilters.dtTrxDateFrom.Equals(presetFrom))
                return true;

            if (!this.SearchFilters.dtTrxDateTo.Equals(presetTo))
                return true;

            return false;
        }

        #endregion
    }
}
