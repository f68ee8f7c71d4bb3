/*
 * Each time the page appears, links the page view model, the embedded ledger content view model
 * and a new filter page, so each can reach the others. Setting CustID passes the id to the content
 * view model and reloads its data.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Helpers;
using System;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerLedgerCardPage : ContentPage
    {
        public CustomerLedgerCardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the content view's binding context isn't the ledger content view model, the setter
        /// does nothing and the getter returns 0.
        /// </summary>
        public Int64 CustID { set { if (cvLedger.BindingContext is CustomerLedgerCardContentViewModel cc) { cc.CustID = value; cc.LoadData(); } } get { return (cvLedger.BindingContext as CustomerLedgerCardContentViewModel)?.CustID ?? 0; } }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is CustomerLedgerCardPageViewModel vm)
            {
                // A new filter page is created on every appearance, replacing the earlier one.
                vm.LedgerCardFilterPage = new CustomerLedgerCardFilterPage();

                //hide filter button if user is offline.
                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    vm.IsFilterVisible = false;


                if (cvLedger.BindingContext is CustomerLedgerCardContentViewModel ccvm)
                {
                    vm.LedgerCardVM = ccvm;

                    ccvm.ParentVM = vm;

                    if (vm.LedgerCardFilterPage.BindingContext is CustomerLedgerCardFilterPageViewModel cvm)
                    {
                        // The filter page starts from the ledger's current search filters.
                        cvm.AppliedSearchFilters = vm.LedgerCardVM.SearchFilters;

                        cvm.ParentVM = vm.LedgerCardVM;
                    }
                }
            }
        }
    }
}
