/*
 * Hosts the ledger card on its own page rather than as a tab. Assigning Supplier sets the
 * subtitle, passes the id to LedgerCardVM and loads its rows at once. The page also opens the cart
 * and the ledger filter popup, restoring the last applied filter values first.
 */
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierLedgerCardPageViewModel : PageViewModelBase
    {
        #region Properties
        public CartModel Cart
        {
            get { return CartHelper.CurrentCart; }
        }

        public bool IsOfflineMode
        {
            get { return MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }
        }

        private SupplierLedgerCardContentViewModel _ledgerCardVM;
        /// <summary>
        /// Must be assigned before Supplier, because the Supplier setter writes the id into it
        /// without a null check.
        /// </summary>
        public SupplierLedgerCardContentViewModel LedgerCardVM
        {
            get { return _ledgerCardVM; }
            set { SetProperty(ref _ledgerCardVM, value); }
        }

        private SupplierLedgerCardFilterPage _ledgerCardFilterPage;
        public SupplierLedgerCardFilterPage LedgerCardFilterPage
        {
            get { return _ledgerCardFilterPage; }
            set { SetProperty(ref _ledgerCardFilterPage, value); }
        }
        /// <summary>
        /// Throws NullReferenceException if read before Supplier is assigned.
        /// </summary>
        public long SuppID
        {
            get { return Supplier.intSuppID; }
        }

        private SupplierListingOutputModel _Supplier;
        public SupplierListingOutputModel Supplier
        {
            get { return _Supplier; }
            set
            {
                SetProperty(ref _Supplier, value);
                SubTitle = value.varSuppShortNm;
                LedgerCardVM.SuppID = value.intSuppID;
                LoadData();
            }
        }
        #endregion

        public virtual void LoadData()
        {
            if (LedgerCardVM != null)
            {
                LedgerCardVM.LoadData();
            }
        }

        /// <summary>
        /// The busy flag and cart command state are refreshed before the await and again in
        /// finally, so both are reported whether the cart page opens or fails.
        /// </summary>
        public async override void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to open cart.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        /// <summary>
        /// Unlike the supplier details page, this has no offline check, so the popup opens in
        /// offline mode too. A missing filter page ends in the catch with an alert.
        /// </summary>
        public async override void OnFilterCommand()
        {
            try
            {
                (LedgerCardFilterPage.BindingContext as SupplierLedgerCardFilterPageViewModel)?.LoadFilters();
                await PopupNavigation.Instance.PushAsync(LedgerCardFilterPage);
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to launch filter page.", ex);
            }
        }
    }
}
