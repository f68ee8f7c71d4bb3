/*
 * Handles the inventory listing's filter popup through two copies of the same filter fields.
 * SearchFilters holds what the user is editing, and AppliedSearchFilters holds the values last
 * committed. LoadFilters copies the committed values into the editable set when the popup opens.
 * Applying trims them back into the committed set, flags ParentVM when any field has text, runs
 * ParentVM.Search and closes the popup. Reset and clear-text only change the editable set, so
 * nothing takes effect until the filter is applied.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class InventoryListingFilterPageViewModel : PageViewModelBase
    {
        private InventoryListingInputModel _searchFilters = new InventoryListingInputModel();
        /// <summary>
        /// The committed filter starts with the page size set to the app-wide maximum, and that
        /// page size is never touched by load, apply or reset.
        /// </summary>
        private InventoryListingInputModel _appliedSearchFilters = new InventoryListingInputModel() { intCountPerPage = MCore.Helpers.AppHelper.MAX_ITEM_PER_PAGE };
        /// <summary>
        /// IsFilterApplied and Search act on whichever instance is assigned here. The field starts
        /// as its own new InventoryListingPageViewModel, not tied to any page.
        /// </summary>
        private InventoryListingPageViewModel _parentVM = new InventoryListingPageViewModel();

        public InventoryListingFilterPageViewModel() : base()
        {
            // Init commands
            InitCommands();
        }

        public ICommand ResetFilterCommand { get; private set; }
        public ICommand ApplyFilterCommand { get; private set; }
        public ICommand ClearTextCommand { get; private set; }
        public InventoryListingInputModel SearchFilters { get => _searchFilters; set => SetProperty(ref _searchFilters, value); }
        public InventoryListingInputModel AppliedSearchFilters { get => _appliedSearchFilters; set => SetProperty(ref _appliedSearchFilters, value); }
        public InventoryListingPageViewModel ParentVM { get => _parentVM; set => SetProperty(ref _parentVM, value); }

        protected virtual void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand);
            ApplyFilterCommand = new Command(OnApplyFilterCommand);
            ClearTextCommand = new Command<string>(OnClearTextCommand);
        }

        /// <summary>
        /// Copies the values as they are, without trimming. Fields outside these seven, such as the
        /// page size, are left as they were.
        /// </summary>
        public virtual void LoadFilters()
        {
            // Load filters
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.charItemCode = AppliedSearchFilters.charItemCode;
                SearchFilters.varDesc = AppliedSearchFilters.varDesc;
                SearchFilters.varModel = AppliedSearchFilters.varModel;
                SearchFilters.varCategoryNm = AppliedSearchFilters.varCategoryNm;
                SearchFilters.varGrpNm = AppliedSearchFilters.varGrpNm;
                SearchFilters.varBrandNm = AppliedSearchFilters.varBrandNm;
                SearchFilters.varItemTypeNm = AppliedSearchFilters.varItemTypeNm;
            }
        }

        /// <summary>
        /// Trim is called directly on each editable field, so none of the seven may be null when
        /// applying. Reset writes empty strings, and those are fine.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            // Apply filter
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.charItemCode = SearchFilters.charItemCode.Trim();
                AppliedSearchFilters.varDesc = SearchFilters.varDesc.Trim();
                AppliedSearchFilters.varModel = SearchFilters.varModel.Trim();
                AppliedSearchFilters.varCategoryNm = SearchFilters.varCategoryNm.Trim();
                AppliedSearchFilters.varGrpNm = SearchFilters.varGrpNm.Trim();
                AppliedSearchFilters.varBrandNm = SearchFilters.varBrandNm.Trim();
                AppliedSearchFilters.varItemTypeNm = SearchFilters.varItemTypeNm.Trim();
            }
        }

        /// <summary>
        /// Reads the editable set, not the committed one. A field holding only spaces counts as
        /// empty, which matches its trimmed committed value, so "  " does not turn the indicator
        /// on.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            // Check if filters are applied (for indicator usage)
            if (SearchFilters != null)
            {
                if (!string.IsNullOrWhiteSpace(SearchFilters.charItemCode))
                    return true;
                if (!string.IsNullOrWhiteSpace(SearchFilters.varDesc))
                    return true;
                if (!string.IsNullOrWhiteSpace(SearchFilters.varModel))
                    return true;
                if (!string.IsNullOrWhiteSpace(SearchFilters.varCategoryNm))
                    return true;
                if (!string.IsNullOrWhiteSpace(SearchFilters.varGrpNm))
                    return true;
                if (!string.IsNullOrWhiteSpace(SearchFilters.varBrandNm))
                    return true;
                if (!string.IsNullOrWhiteSpace(SearchFilters.varItemTypeNm))
                    return true;
            }
            // Not filtered
            return false;
        }

        /// <summary>
        /// Uses empty strings rather than null, which keeps the later Trim calls in ApplyFilters
        /// valid.
        /// </summary>
        protected virtual void OnResetFilterCommand()
        {
            // Reset filters
            if (SearchFilters != null)
            {
                SearchFilters.charItemCode = "";
                SearchFilters.varDesc = "";
                SearchFilters.varModel = "";
                SearchFilters.varCategoryNm = "";
                SearchFilters.varGrpNm = "";
                SearchFilters.varBrandNm = "";
                SearchFilters.varItemTypeNm = "";
            }
        }

        /// <summary>
        /// The HUD is shown through Task.Run and dismissed after the try/catch, so the mask clears
        /// on both success and failure. The order matters: filters are committed and the flag is
        /// set before Search runs, and the popup closes only if the search succeeds.
        /// </summary>
        private async void OnApplyFilterCommand()
        {
            // Get HUD service
            var HUD = DependencyService.Get<IHUDService>();
            // Show loading indicator and start doing something in the background
            await Task.Run(() =>
            {
                HUD.Show(maskType: MaskType.Black);
            });

            try
            {
                // Apply the filters
                ApplyFilters();
                // Check if filter is applied (for indicator)
                ParentVM.IsFilterApplied = GetIsFilterApplied();
                // Try searching
                await ParentVM.Search();
                // Close Popup
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                // Show exception
                ErrorHelper.LogAndAlert("Failed to retrieve filtered data: " + ex.Message, ex);
            }

            // Dismiss loading indicator
            HUD.Dismiss();
        }

        /// <summary>
        /// The command parameter must be the exact name of a public string property on
        /// InventoryListingInputModel. An unknown name makes GetProperty return null, and the
        /// SetValue call then throws.
        /// </summary>
        private void OnClearTextCommand(string filtername)
        {
            SearchFilters.GetType().GetProperty(filtername).SetValue(SearchFilters, "");
        }

        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
