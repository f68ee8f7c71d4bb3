/*
 * Backs the filter popup of the network approval listing. SearchFilters holds the values being
 * edited and AppliedSearchFilters holds the values last applied, and only bitIsPending moves
 * between them: LoadFilters copies applied to edited, ApplyFilters copies edited to applied.
 * OnApplyFilterCommand applies the filters, sets the parent's IsFilterApplied flag, runs the
 * parent's Search and closes the popup.
 */
#region Using Directives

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

#endregion

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class NetworkApprovalListingFilterPageViewModel : PageViewModelBase
    {
        #region - - - - - - Private Members - - - - - -

        private NetworkApprovalListingInputModel _searchFilters = new NetworkApprovalListingInputModel();

        /// <summary>
        /// The page size comes from AppHelper.MAX_ITEM_PER_PAGE.
        /// </summary>
        private NetworkApprovalListingInputModel _appliedSearchFilters = new NetworkApprovalListingInputModel() { intCountPerPage = AppHelper.MAX_ITEM_PER_PAGE };

        /// <summary>
        /// A fresh instance is used until ParentVM is assigned; applying before that searches this
        /// detached instance.
        /// </summary>
        private NetworkApprovalListingPageViewModel _parentVM = new NetworkApprovalListingPageViewModel();

        #endregion

        #region - - - - - - Public Properties - - - - - -

        public ICommand ResetFilterCommand { get; private set; }

        public ICommand ApplyFilterCommand { get; private set; }

        public NetworkApprovalListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        public NetworkApprovalListingInputModel AppliedSearchFilters
        {
            get => _appliedSearchFilters;
            set => SetProperty(ref _appliedSearchFilters, value);
        }

        public NetworkApprovalListingPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }

        #endregion

        #region - - - - - - Constructor - - - - - -

        /// <summary>
        /// Default constructor
        /// </summary>
        public NetworkApprovalListingFilterPageViewModel()
        {
            InitCommands();
        }

        #endregion

        #region - - - - - - Commands - - - - - -

        /// <summary>
        /// Initializes the commands in this class
        /// </summary>
        private void InitCommands()
        {
            ResetFilterCommand = new Command(OnResetFilterCommand, CanExecute);

            ApplyFilterCommand = new Command(OnApplyFilterCommand, CanExecute);
        }

        #endregion

        #region - - - - - - Methods - - - - - -

        /// <summary>
        /// Restores the last applied value so the form starts from what the listing currently uses.
        /// </summary>
        public virtual void LoadFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                SearchFilters.bitIsPending = AppliedSearchFilters.bitIsPending;
            }
        }

        /// <summary>
        /// Applies the filter to the applied search filter object.
        /// </summary>
        protected virtual void ApplyFilters()
        {
            if (SearchFilters != null && AppliedSearchFilters != null)
            {
                AppliedSearchFilters.bitIsPending = SearchFilters.bitIsPending;
            }
        }

        /// <summary>
        /// Gets whether a filter is applied
        /// </summary>
        /// <returns></returns>
        protected virtual bool GetIsFilterApplied()
        {
            // Pending is the default that reset restores, so any other value counts as a filter:
            // bitIsPending false gives true.
            return !SearchFilters.bitIsPending;
        }

        /// <summary>
        /// Handles the resetting of the filters
        /// </summary>
        private void OnResetFilterCommand()
        {
            // Changes only the edited filters; the listing is unchanged until Apply runs.
            if (SearchFilters != null)
            {
                SearchFilters.bitIsPending = true;
            }
        }

        /// <summary>
        /// Handles te applying of the filter
        /// </summary>
        private async void OnApplyFilterCommand()
        {
            var hud = DependencyService.Get<IHUDService>();

            await Task.Run(() =>
            {
                hud.Show(null, -1, MaskType.Black);
            });

            try
            {
                // Copied first so that the applied filters and the flag are both current before
                // the parent searches.
                ApplyFilters();

                ParentVM.IsFilterApplied = GetIsFilterApplied();

                await ParentVM.Search();

                // The popup closes only after the search succeeds; on failure it stays open.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert("Failed to retrieve filtered data: " + e.Message, e);
            }

            // Dismissed after both a successful and a failed apply.
            hud.Dismiss();
        }

        #endregion

        #region - - - - - - Event Handling - - - - - -

        /// <summary>
        /// Back closes the popup instead of navigating the page stack.
        /// </summary>
        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        #endregion
    }
}
