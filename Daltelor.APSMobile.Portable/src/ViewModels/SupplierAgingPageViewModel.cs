/*
 * Hosts the supplier aging screen. Assigning Supplier sets the subtitle, passes the supplier id to
 * the aging content view model and starts its load. The filter command resets the filter popup's
 * view model to its applied values before pushing the popup, and the cart command opens the cart
 * page.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierAgingPageViewModel : PageViewModelBase
    {
        #region Private Members

        private SupplierAgingContentViewModel _agingVM;
        private SupplierAgingFilterPage _agingFilterPage;
        private SupplierListingOutputModel _Supplier;
        #endregion

        #region Public Properties

        public APSMobile.Models.CartModel Cart { get => CartHelper.CurrentCart; }

        public bool IsOfflineMode { get => MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }

        public SupplierAgingContentViewModel AgingVM
        {
            get => _agingVM;
            set => SetProperty(ref _agingVM, value);
        }

        public SupplierAgingFilterPage AgingFilterPage
        {
            get => _agingFilterPage;
            set => SetProperty(ref _agingFilterPage, value);
        }

        /// <summary>
        /// Reads through Supplier, so it can only be used after a supplier has been assigned.
        /// </summary>
        public long SuppID { get => Supplier.intSuppID; }

        public SupplierListingOutputModel Supplier
        {
            get => _Supplier;
            set
            {
                // AgingVM must be set before Supplier, because the setter passes the id to it;
                // LoadData then starts the content search.
                SetProperty(ref _Supplier, value);
                SubTitle = value.varSuppShortNm;
                AgingVM.SuppID = value.intSuppID;
                LoadData();
            }
        }
        #endregion

        #region Public methods

        public virtual void LoadData()
        {
            if (AgingVM != null)
            {
                AgingVM.LoadData();
            }
        }

        #endregion

        #region Command Methods
        public async override void OnCartCommand()
        {
            try
            {
                // The busy flag and command refresh bracket the navigation so the cart command's
                // can-execute state is re-read, and the finally block restores both even on
                // failure.
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);

                await CartHelper.OpenCartPage();
            }
            catch (Exception e)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to open cart.", e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }
        public async override void OnFilterCommand()
        {
            try
            {
                // If the popup's BindingContext is not the filter view model, the page is pushed
                // without reloading its filters.
                SupplierAgingFilterPageViewModel VM = AgingFilterPage.BindingContext as SupplierAgingFilterPageViewModel;
                if (VM != null)
                {
                    VM.LoadFilters();
                }
                
                await PopupNavigation.Instance.PushAsync(AgingFilterPage);
            }
            catch (Exception e)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to launch filter page.", e);
            }
        }

        #endregion
    }
}
