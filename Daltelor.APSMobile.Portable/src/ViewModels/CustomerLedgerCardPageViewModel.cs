/*
 * Hosts the ledger card screen for one customer. It owns the content view model that loads the
 * rows and the filter popup page, and it exposes the cart and offline state. Assigning Customer
 * sets the subtitle, passes the customer id to LedgerCardVM and starts loading, so LedgerCardVM
 * must be assigned before Customer. The filter command refreshes the popup's editable filters from
 * the applied ones and then pushes the popup.
 */
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using System;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.MCore.Helpers;
using Daltelor.APSMobile.Models;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Xamarin.Essentials;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerLedgerCardPageViewModel : PageViewModelBase
    {
        CustomerLedgerCardContentViewModel _ledgerCardVM;
        CustomerLedgerCardFilterPage _ledgerCardFilterPage;
        CustomerListingOutputModel _customer;

        public CustomerLedgerCardContentViewModel LedgerCardVM { get => _ledgerCardVM; set => SetProperty(ref _ledgerCardVM, value); }

        public CartModel Cart { get => CartHelper.CurrentCart; }

        public bool IsOfflineMode { get => Daltelor.MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }

        public CustomerLedgerCardFilterPage LedgerCardFilterPage { get => _ledgerCardFilterPage; set => SetProperty(ref _ledgerCardFilterPage, value); }

        /// <summary>
        /// Throws if Customer has not been set yet.
        /// </summary>
        public long CustID { get => this.Customer.intCustID; }

        public CustomerListingOutputModel Customer
        {
            get => _customer;
            set
            {
                SetProperty(ref _customer, value);

                // The value must not be null, because its fields are read right after it is
                // stored.
                this.SubTitle = value.varCustShortNm;
                this.LedgerCardVM.CustID = value.intCustID;
                // Starts the search without waiting for it to finish.
                LoadData();
            }
        }

        public virtual void LoadData()
        {
            if (this.LedgerCardVM != null)
            {
                this.LedgerCardVM.LoadData();
            }
        }

        public override async void OnCartCommand()
        {
            try
            {
                // The busy flag is set and CartCommand's can-execute state is refreshed before the
                // cart opens; the finally block reverses both, even when opening fails.
                this.IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(this.CartCommand);
                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to open cart.", ex);
            }
            finally
            {
                this.IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(this.CartCommand);
            }
        }

        public override async void OnFilterCommand()
        {
            try
            {
                // If BindingContext is not the filter view model, the popup opens without
                // reloading its filters. A null LedgerCardFilterPage throws here, and the catch
                // shows that error.
                CustomerLedgerCardFilterPageViewModel vmFilter = this.LedgerCardFilterPage.BindingContext as CustomerLedgerCardFilterPageViewModel;
                if (vmFilter != null)
                {
                    vmFilter.LoadFilters();
                }

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(this.LedgerCardFilterPage, true);
            }
            catch (Exception ex)
            {
                MCore.Helpers.ErrorHelper.LogAndAlert("Failed to launch filter page.", ex);
            }
        }
    }
}
