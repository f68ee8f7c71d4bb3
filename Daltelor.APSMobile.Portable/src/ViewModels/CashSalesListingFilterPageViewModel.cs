/*
 * View model for a filter popup on a cash-sales listing. SearchFilters holds the flags being
 * edited, and AppliedSearchFilters holds the flags last confirmed. LoadFilters copies the
 * confirmed flags into the editable copy, and reset changes only the editable copy. Apply copies
 * the flags back, tells ParentVM whether any non-default filter is set, reruns its search and
 * closes the popup.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CashSalesListingFilterPageViewModel : PageViewModelBase
    {
        #region -- public properties --
        public CashSalesListingInputModel SearchFilters
        {
            get { return _searchFilters; }
            set { SetProperty(ref _searchFilters, value); }
        }

        public CashSalesListingInputModel AppliedSearchFilters
        {
            get { return _appliedSearchFilters; }
            set { SetProperty(ref _appliedSearchFilters, value); }
        }

        public CashSalesListingPageViewModel ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }

        public ICommand ResetFilterCommand { get; private set; }
        public ICommand ApplyFilterCommand { get; private set; }
        #endregion

        #region -- Private Helpers --
        private CashSalesListingInputModel _searchFilters = new CashSalesListingInputModel();
        /// <summary>
        /// Page size is set only here, because ApplyFilters copies just the two flags and leaves
        /// every other field as it is.
        /// </summary>
        private CashSalesListingInputModel _appliedSearchFilters = new CashSalesListingInputModel() { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };
        /// <summary>
        /// Search runs on this fresh instance unless ParentVM is replaced.
        /// </summary>
        private CashSalesListingPageViewModel _parentVM = new CashSalesListingPageViewModel();
        #endregion

        #region -- Constructor --
        public CashSalesListingFilterPageViewModel()
        {
            InitCommands();
        }

        private void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        /// <summary>
        /// Sets the default flags: active only, printed included. Applied values stay the same
        /// until apply runs.
        /// </summary>
        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SearchFilters.bitIsActive = true;
                SearchFilters.bitIsNonPrinted = false;
            }
        }

        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            await Task.Run(() => hud.Show());

            try
            {
                // The popup closes only after the search finishes. On any exception it stays open
                // and the error is logged and shown.
                ApplyFilters();
                ParentVM.IsFilterApplied = this.GetIsFilterApplied();
                await ParentVM.Search();
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert("Failed to retrieve filtered data: " + e.Message, e);
            }
            // Runs on both success and failure, because the exception is caught above.
            hud.Dismiss();
        }
        #endregion

        #region -- Base Overrides --
        /// <summary>
        /// Closes without applying, so edits left in SearchFilters are overwritten by the next
        /// LoadFilters call.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion

        #region -- Public helper methods --
        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.bitIsActive = AppliedSearchFilters.bitIsActive;
                SearchFilters.bitIsNonPrinted = AppliedSearchFilters.bitIsNonPrinted;
            }
        }
        #endregion

        #region -- Private helper methods --
        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.bitIsActive = SearchFilters.bitIsActive;
                AppliedSearchFilters.bitIsNonPrinted = SearchFilters.bitIsNonPrinted;
            }
        }

        /// <summary>
        /// Only active=true with nonprinted=false counts as no filter. For example, active=false
        /// gives true, active=true with nonprinted=true gives true, and a null SearchFilters gives
        /// false. It reads SearchFilters, which matches the applied flags right after ApplyFilters.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters != null)
            {
                if (SearchFilters.bitIsActive == false)
                {
                    return true;
                }
                else if(SearchFilters.bitIsNonPrinted == true)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
