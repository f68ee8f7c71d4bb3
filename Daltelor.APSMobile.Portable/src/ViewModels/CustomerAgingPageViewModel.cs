/*
 * Hosts customer aging as a standalone page. It wraps one CustomerAgingContentViewModel plus its
 * filter popup. AgingVM must be assigned before Customer, because the Customer setter pushes the
 * id into AgingVM and then starts loading through it. The filter command primes the popup's view
 * model with the committed filters before pushing it, and the cart command opens the shared cart.
 */
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerAgingPageViewModel : PageViewModelBase
    {
        #region PROPERTIES

        private CustomerAgingContentViewModel _agingVM;
        public CustomerAgingContentViewModel AgingVM
        {
            set
            {
                SetProperty(ref this._agingVM, value);
            }
            get
            {
                return this._agingVM;
            }
        }

        /// <summary>
        /// Reads the shared current cart each time rather than holding its own copy.
        /// </summary>
        public CartModel Cart
        {
            get
            {
                return CartHelper.CurrentCart;
            }
        }

        public bool IsOfflineMode
        {
            get
            {
                return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;
            }
        }

        private CustomerAgingFilterPage _agingFilterPage;
        public CustomerAgingFilterPage AgingFilterPage
        {
            set
            {
                SetProperty(ref this._agingFilterPage, value);
            }
            get
            {
                return this._agingFilterPage;
            }
        }

        /// <summary>
        /// Reads through Customer, so Customer must be assigned before this is used.
        /// </summary>
        public long CustID
        {
            get { return this.Customer.intCustID; }
        }

        private CustomerListingOutputModel _customer;
        /// <summary>
        /// The setter updates the subtitle, hands the id to AgingVM and loads data immediately. A
        /// null value or a missing AgingVM throws here.
        /// </summary>
        public CustomerListingOutputModel Customer
        {
            set
            {
                SetProperty(ref this._customer, value);
                this.SubTitle = value.varCustShortNm;
                AgingVM.CustID = value.intCustID;
                LoadData();
            }
            get
            {
                return this._customer;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Does nothing when AgingVM is absent.
        /// </summary>
        public virtual void LoadData()
        {
            if (AgingVM != null)
                AgingVM.LoadData();
        }

        /// <summary>
        /// Marks the page busy and refreshes CartCommand around opening the cart. The finally block
        /// re-enables it even if opening fails.
        /// </summary>
        public override async void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);

                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open cart.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        /// <summary>
        /// LoadFilters runs only when the popup's BindingContext is the aging filter view model. A
        /// missing AgingFilterPage ends in the logged alert.
        /// </summary>
        public async override void OnFilterCommand()
        {
            try
            {
                var filters = this.AgingFilterPage.BindingContext as CustomerAgingFilterPageViewModel;
                if (filters != null)
                    filters.LoadFilters();

                await PopupNavigation.Instance.PushAsync(AgingFilterPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to launch filter page.", ex);
            }
        }

        #endregion
    }
}
