/*
 * Holds the editable flags of a sales order filter popup and syncs them with a separate set of
 * applied filters. LoadFilters copies the three flags from AppliedSearchFilters into
 * SearchFilters. The apply command copies them back, sets the parent listing's IsFilterApplied,
 * awaits its Search and closes the popup. Reset and back change no applied state.
 */
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Enumerations.HUD;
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
    public class SalesOrderListingFilterPageViewModel : PageViewModelBase
    {

        public ICommand ResetFilterCommand { get; private set; }
        public ICommand ApplyFilterCommand { get; private set; }

        public SalesOrderListingInputModel SearchFilters
        {
            get { return _searchFilters; }
            set { SetProperty(ref _searchFilters, value); }
        }

        public SalesOrderListingInputModel AppliedSearchFilters
        {
            get { return _appliedSearchFilters; }
            set { SetProperty(ref _appliedSearchFilters, value); }
        }

        public SalesOrderListingPageViewModel ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }

        private SalesOrderListingInputModel _searchFilters = new SalesOrderListingInputModel();
        /// <summary>
        /// The applied filters start with the page size from AppHelper.MAX_ITEM_PER_PAGE; copying
        /// between the two sets moves only the three flags, so this page size is never overwritten
        /// here.
        /// </summary>
        private SalesOrderListingInputModel _appliedSearchFilters = new SalesOrderListingInputModel() { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };

        /// <summary>
        /// The default parent is a fresh instance, and the apply command uses whatever object
        /// ParentVM holds when it runs.
        /// </summary>
        private SalesOrderListingPageViewModel _parentVM = new SalesOrderListingPageViewModel();

        #region CONSTRUCTORS

        public SalesOrderListingFilterPageViewModel()
        {
            InitCommands();
        }

        #endregion

        #region INITIATOR

        private void InitCommands()
        {
            this.ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            this.ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        /// <summary>
        /// Overwrites any edits left from an earlier opening that was closed without applying, so
        /// the popup shows the filters currently in force.
        /// </summary>
        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.bitIsActive = AppliedSearchFilters.bitIsActive;
                SearchFilters.bitIsNonDelivered = AppliedSearchFilters.bitIsNonDelivered;
                SearchFilters.bitIsNonPrinted = AppliedSearchFilters.bitIsNonPrinted;
            }
        }

        #endregion

        #region PRIMARY FUNCTIONS

        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.bitIsActive = SearchFilters.bitIsActive;
                AppliedSearchFilters.bitIsNonDelivered = SearchFilters.bitIsNonDelivered;
                AppliedSearchFilters.bitIsNonPrinted = SearchFilters.bitIsNonPrinted;
            }
        }

        /// <summary>
        /// Compares against the reset state (active true, non-delivered false, non-printed false);
        /// any differing flag counts as a filter, e.g. bitIsActive false with both others false
        /// returns true. A null SearchFilters returns false.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters != null)
            {
                if (!SearchFilters.bitIsActive)
                {
                    return true;
                }

                if (SearchFilters.bitIsNonDelivered)
                {
                    return true;
                }

                if (SearchFilters.bitIsNonPrinted)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region COMMAND FUNCTIONS

        /// <summary>
        /// Changes only the edited copy; the applied filters and the listing stay as they are until
        /// the apply command runs.
        /// </summary>
        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SearchFilters.bitIsActive = true;
                SearchFilters.bitIsNonDelivered = false;
                SearchFilters.bitIsNonPrinted = false;
            }
        }

        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            await Task.Run(() => hud.Show(null, -1, MaskType.Gradient, null));

            try
            {
                // Copying the flags and setting IsFilterApplied happen before the parent's Search
                // is awaited.
                ApplyFilters();
                ParentVM.IsFilterApplied = GetIsFilterApplied();

                await ParentVM.Search();

                // The popup closes only after the search finishes; on an exception the error is
                // logged and alerted and the popup stays open.
                await PopupNavigation.Instance.PopAsync();
                
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert($"Failed to retrieve filtered data: {ex.Message}", ex);
            }

            // Reached after both success and a caught failure, so the HUD is dismissed in either
            // case.
            hud.Dismiss();
        }

        #endregion

        #region OVERRIDEN FUNCTIONS

        /// <summary>
        /// Closes the popup without copying the edited flags into the applied filters.
        /// </summary>
        protected async override void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        #endregion

    }
}
