using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// Popup view model for the supplier filter. It edits SearchFilters and copies it into
    /// AppliedSearchFilters only when Apply is pressed, so backing out of the popup leaves the
    /// applied state unchanged.
    /// </summary>
    public class SupplierListingFilterPageViewModel : PageViewModelBase
    {
        SupplierListingInputModel _searchFilters = new SupplierListingInputModel();

        /// <summary>
        /// The applied filter set starts with the app-wide page size. The draft set created on line
        /// 19 does not.
        /// </summary>
        SupplierListingInputModel _appliedSearchFilters = new SupplierListingInputModel()
        {
            intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE,
        };

        SupplierListingPageViewModel _parentVM;

        /// <summary>
        /// Occurs on a Command
        /// </summary>
        public ICommand ResetFilterCommand { get; set; }

        /// <summary>
        /// Occurs when Filter button is pressed
        /// </summary>
        public ICommand ApplyFilterCommand { get; set; }

        /// <summary>
        /// Gets or sets the search filters.
        /// </summary>
        public SupplierListingInputModel SearchFilters
        {
            get { return _searchFilters; }
            set { SetProperty(ref _searchFilters, value); }
        }

        /// <summary>
        /// Gets or sets the applied search filters.
        /// </summary>
        public SupplierListingInputModel AppliedSearchFilters
        {
            get { return _appliedSearchFilters; }
            set { SetProperty(ref _appliedSearchFilters, value); }
        }

        /// <summary>
        /// Gets or sets the Parent VM.
        /// </summary>
        /// <value>The Parent VM.</value>
        public SupplierListingPageViewModel ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }

        // CONSTRUCTOR
        public SupplierListingFilterPageViewModel()
        {
            //Initialize new instances
            InitCommands();
        }

        /// <summary>
        /// Initialize the commands
        /// </summary>
        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        /// <summary>
        /// Occurs when Load Data is Called
        /// </summary>
        public virtual void LoadData()
        {
            if (SearchFilters != null)
            {
                SearchFilters.bitIsActive = true;
            }
        }

        /// <summary>
        /// Reset Filter Command
        /// </summary>
        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SearchFilters.bitIsActive = true;
            }
        }

        /// <summary>
        /// Apply Filter Command
        /// </summary>
        private async void OnApplyFilterCommand()
        {
            // The HUD is shown before the filters are applied, and the parent search awaits inside
            // the try block. Dismiss runs after the catch, so the HUD closes on both success and
            // failure.
            var hud = DependencyService.Get<IHUDService>();
            await System.Threading.Tasks.Task.Run(() => hud.Show());
            try
            {

                // The order matters here. Filters must be copied before IsFilterApplied is
                // computed and before the parent searches. Otherwise the indicator and the results
                // would reflect the previous filter.
                ApplyFilters();
                ParentVM.IsFilterApplied = GetIsFilterApplied();
                await ParentVM.Search();
                // The popup closes only after the search completes. If the search throws, the
                // popup stays open and an alert is shown.
                await PopupNavigation.Instance.PopAsync(true);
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
        /// Load the filters.
        /// </summary>
        public virtual void LoadFilters()
        {
            // This copies the applied value back into the draft each time the popup opens. Edits
            // that were made and then abandoned without Apply are therefore discarded.
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.bitIsActive = AppliedSearchFilters.bitIsActive;
            }
        }

        /// <summary>
        /// Apply the filters.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.bitIsActive = SearchFilters.bitIsActive;
            }
        }

        /// <summary>
        /// Gets whether the filters are applied.
        /// </summary>
        /// <returns></returns>
        protected virtual bool GetIsFilterApplied()
        {
            // Only the active flag counts as a filter. Active-only is the default (see LoadData
            // and Reset), so the filter is reported as applied only when that default is turned
            // off.
            if (AppliedSearchFilters.bitIsActive == false)
            {
                return true;
            }
            return false;
        }
    }
}
