/*
 * Backs the filter popup of the direct invoice listing. SearchFilters is the draft that the popup
 * edits, and AppliedSearchFilters holds the committed values. LoadFilters copies the committed
 * values into the draft. Apply copies the draft into the committed values, sets the parent's
 * IsFilterApplied, reruns the parent's Search and closes the popup. Only bitIsActive is carried
 * between the two models.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Daltelor.MCore.Interfaces;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class DirectInvoiceListingFilterPageViewModel : PageViewModelBase
    {
        #region -- Public Properties --
        public ICommand ResetFilterCommand { get; private set; }
        public ICommand ApplyFilterCommand { get; private set; }

        private DirectInvoiceListingInputModel _searchFilters = new DirectInvoiceListingInputModel();
        public DirectInvoiceListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        /// <summary>
        /// Starts with the page size set to AppHelper.MAX_ITEM_PER_PAGE; ApplyFilters never changes
        /// it.
        /// </summary>
        private DirectInvoiceListingInputModel _appliedSearchFilters = new DirectInvoiceListingInputModel { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };
        public DirectInvoiceListingInputModel AppliedSearchFilters
        {
            get => _appliedSearchFilters;
            set => SetProperty(ref _appliedSearchFilters, value);
        }

        /// <summary>
        /// Search and IsFilterApplied act on whichever instance is assigned here. The default is a
        /// separate new instance.
        /// </summary>
        private DirectInvoiceListingPageViewModel _parentVM = new DirectInvoiceListingPageViewModel();
        public DirectInvoiceListingPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }
        #endregion

        public DirectInvoiceListingFilterPageViewModel()
        {
            InitCommands();
        }

        #region -- Private Helpers --
        private void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        public virtual void LoadFilters()
        {
            if (this.SearchFilters != null && this.AppliedSearchFilters != null)
            {
                this.SearchFilters.bitIsActive = this.AppliedSearchFilters.bitIsActive;
            }
        }

        protected virtual void ApplyFilters()
        {
            if (this.SearchFilters != null && this.AppliedSearchFilters != null)
            {
                this.AppliedSearchFilters.bitIsActive = this.SearchFilters.bitIsActive;
            }
        }

        /// <summary>
        /// Reads the draft, which ApplyFilters has just committed. Example: bitIsActive false or
        /// bitIsNonPrint true gives true; bitIsActive true with bitIsNonPrint not true gives false.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters != null)
            {
                if (SearchFilters.bitIsActive == false)
                {
                    return true;
                }

                if (SearchFilters.bitIsNonPrint == true)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region -- Event --
        private void OnResetFilterCommand()
        {
            if (this.SearchFilters != null)
            {
                // Resets only bitIsActive, and only in the draft; the listing is unaffected until
                // Apply.
                this.SearchFilters.bitIsActive = true;
            }
        }

        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();
            // The HUD is shown from Task.Run and dismissed after the try/catch, so it is removed
            // both after a success and after a caught failure.
            await Task.Run(() => hud.Show(null, maskType: Daltelor.MCore.Enumerations.HUD.MaskType.Black));

            try
            {
                this.ApplyFilters();

                ParentVM.IsFilterApplied = GetIsFilterApplied();

                await ParentVM.Search();
                // The popup closes only after Search completes. On an exception it stays open and
                // the error is shown.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (System.Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to retrieve filtered data: " + ex.Message, ex);
            }

            hud.Dismiss();
        }
        #endregion

        #region  --  Overrides  --
        /// <summary>
        /// Back only closes this popup; nothing in the draft is applied.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion
    }
}
