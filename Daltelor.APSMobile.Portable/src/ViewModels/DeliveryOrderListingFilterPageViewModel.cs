/*
 * Keeps two copies of the delivery order filters for a popup: SearchFilters holds the values being
 * edited and AppliedSearchFilters holds the last applied ones. LoadFilters copies the applied
 * values into the working copy and drops unapplied edits. Apply copies them back, marks the parent
 * list as filtered when they differ from the reset defaults, reruns the parent's search and closes
 * the popup. Only bitIsActive and bitIsUnInvoiced move between the two copies.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class DeliveryOrderListingFilterPageViewModel : PageViewModelBase
    {
        #region Properties

        public ICommand ResetFilterCommand { get; private set; }

        public ICommand ApplyFilterCommand { get; private set; }

        #endregion

        #region Fields

        private DeliveryOrderListingInputModel _searchFilters = new DeliveryOrderListingInputModel();

        /// <summary>
        /// Created with the app's page size as intCountPerPage; nothing here changes its paging
        /// afterwards.
        /// </summary>
        private DeliveryOrderListingInputModel _appliedSearchFilters = new DeliveryOrderListingInputModel() { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };

        /// <summary>
        /// Defaults to a new, separate listing view model; Apply flags and searches whatever
        /// instance is assigned, so the visible list's own view model has to be set here.
        /// </summary>
        private DeliveryOrderListingPageViewModel _parentVM = new DeliveryOrderListingPageViewModel();

        public DeliveryOrderListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        public DeliveryOrderListingInputModel AppliedSearchFilters
        {
            get => _appliedSearchFilters;
            set => SetProperty(ref _appliedSearchFilters, value);
        }

        public DeliveryOrderListingPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }
        #endregion

        #region Constructors

        public DeliveryOrderListingFilterPageViewModel()
        {
            InitCommands();
        }

        #endregion

        #region Methods

        private void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);
            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.bitIsActive = AppliedSearchFilters.bitIsActive;
                SearchFilters.bitIsUnInvoiced = AppliedSearchFilters.bitIsUnInvoiced;
            }
        }

        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.bitIsActive = SearchFilters.bitIsActive;
                AppliedSearchFilters.bitIsUnInvoiced = SearchFilters.bitIsUnInvoiced;
            }
        }

        /// <summary>
        /// Reports a filter as applied when either flag differs from the reset defaults (active
        /// only, not uninvoiced only); it reads the working copy, which ApplyFilters has just
        /// copied into the applied one.
        /// </summary>
        protected virtual bool GetIsFilterApplied()
        {
            if (SearchFilters != null)
            {
                if (SearchFilters.bitIsActive == false)
                {
                    return true;
                }

                if (SearchFilters.bitIsUnInvoiced == true)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Commands

        private void OnResetFilterCommand()
        {
            if (SearchFilters != null)
            {
                SearchFilters.bitIsActive = true;
                SearchFilters.bitIsUnInvoiced = false;
            }
        }

        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<MCore.Interfaces.IHUDService>();

            // The HUD is shown on a worker thread before the work starts and is dismissed after
            // the try/catch, so it closes on success or failure.
            await Task.Run(() => hud.Show(null, -1, MCore.Enumerations.HUD.MaskType.Black));

            try
            {
                ApplyFilters();

                ParentVM.IsFilterApplied = GetIsFilterApplied();

                await ParentVM.Search();

                // The popup closes only when everything before it finished without throwing; after
                // an error alert it stays open.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert($"Failed to retrieve filtered data: {e.Message}", e);
            }

            hud.Dismiss();
        }

        /// <summary>
        /// Back closes the popup without applying, so edits stay only in SearchFilters until
        /// LoadFilters overwrites them.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        #endregion
    }
}
