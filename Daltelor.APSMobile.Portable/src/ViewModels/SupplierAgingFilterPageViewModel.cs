/*
 * Drives a popup that edits the transaction date range for a supplier aging view and applies it.
 * LoadData records preset dates and places them in SearchFilters. LoadFilters copies the last
 * applied values back into SearchFilters before the popup opens, so edits that were never applied
 * are dropped. Applying copies SearchFilters into AppliedSearchFilters, tells ParentVM whether the
 * dates differ from the presets, reruns ParentVM's search and closes the popup.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.ViewModels;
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
    public class SupplierAgingFilterPageViewModel : PageViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Filled by LoadData; Reset restores these values and GetIsFilterApplied compares against
        /// them, so LoadData must run first or both work with DateTime's default value.
        /// </summary>
        private DateTime presetFrom;
        private DateTime presetTo;
        /// <summary>
        /// Must be set before a filter is applied, since OnApplyFilterCommand calls into it
        /// directly.
        /// </summary>
        private SupplierAgingContentViewModel _parentVM;

        #endregion

        #region Public Properties

        public ICommand ResetFilterCommand { get; set; }
        public ICommand ApplyFilterCommand { get; set; }

        public JALDARA.APIModels.InputModels.SupplierAgingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }
        private JALDARA.APIModels.InputModels.SupplierAgingInputModel _searchFilters = new JALDARA.APIModels.InputModels.SupplierAgingInputModel();

        public JALDARA.APIModels.InputModels.SupplierAgingInputModel AppliedSearchFilters
        {
            get => _appliedSearchFilters;
            set => SetProperty(ref _appliedSearchFilters, value);
        }
        /// <summary>
        /// Holds the values last applied, while SearchFilters holds the edits in progress.
        /// </summary>
        private JALDARA.APIModels.InputModels.SupplierAgingInputModel _appliedSearchFilters = new JALDARA.APIModels.InputModels.SupplierAgingInputModel();

        public SupplierAgingContentViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        #endregion

        #region Constructor

        public SupplierAgingFilterPageViewModel()
        {
            InitCommands();
        }

        protected virtual void InitCommands()
        {
            // Both commands share CanExecute from the base class.
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }
        #endregion

        #region Public Methods
        public virtual void LoadData()
        {
            presetFrom = FilterHelper.GetFirstDayOfCurrentMonthButLastYear();
            presetTo = FilterHelper.GetLastDayOfCurrentMonthAndYear();

            SearchFilters.dtTrxDateFrom = presetFrom;
            SearchFilters.dtTrxDateTo = presetTo;
        }

        #endregion

        #region Command Methods

        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SearchFilters.dtTrxDateFrom = presetFrom;
                SearchFilters.dtTrxDateTo = presetTo;
            }
        }

        private async void OnApplyFilterCommand()
        {
            // The HUD covers the page while the filter is applied and is dismissed after the try
            // block, whether or not an error was caught.
            IHUDService hud = DependencyService.Get<IHUDService>();
            await Task.Run(() =>
            {
                hud.Show(null, -1, MaskType.Clear);
            });
            try
            {
                ApplyFilters();
                // This goes through the content view model's IsFilterApplied setter, which also
                // passes the value on to that view model's own parent.
                ParentVM.IsFilterApplied = GetIsFilterApplied();
                await ParentVM.Search();
                // The popup closes only after the search finishes; on failure it stays open and
                // the error is shown.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception e)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to apply filters.", e);
            }
            hud.Dismiss();
        }

        protected async override void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        #endregion

        #region Private Methods

        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                // intSuppID is copied along with the dates, so moving values between the edit set
                // and the applied set keeps the supplier.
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

        protected virtual bool GetIsFilterApplied()
        {
            // Only the dates count: a from date one day earlier than presetFrom marks the filter
            // applied, while both dates equal to the presets mean no filter.
            if (!SearchFilters.dtTrxDateFrom.Equals(presetFrom))
                return true;
            if (!SearchFilters.dtTrxDateTo.Equals(presetTo))
                return true;

            return false;
        }
        #endregion
    }
}
