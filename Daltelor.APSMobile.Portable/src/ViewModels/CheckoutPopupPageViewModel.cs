/*
 * Turns the cart items picked on the cart page into a new sales order, delivery order, cash sales
 * or direct invoice, with one command for each target. MyCartPageViewModel creates the popup that
 * uses this view model and sets SelectedItems before showing it. Each handler follows the same
 * path: check the matching access right, close every open popup, create the target details page,
 * set up its view model in Add mode with the mapped items, then push that page. IsPageBusy is
 * raised for the whole run, and all four commands are passed to
 * CommandHelper.RefreshCommandCanExecute inside the allowed branch and again in the finally block.
 */
using Daltelor.APSMobile.Models;
using Daltelor.JALDARA.APIModels;
using System.Net.Http;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System;
using Daltelor.MCore.Converters;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Helpers;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Telerik.XamarinForms.Input;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Services;
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using MonkeyCache;
using Daltelor.APSMobile.Portable.Helper;
using Telerik.XamarinForms.Primitives;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Services;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// Preserve with AllMembers keeps every member from being stripped by the linker, which matters
    /// for members reached only by reflection, such as binding targets.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CheckoutPopupPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// InitCommands binds each command to its own handler and to the CanExecute predicate that
        /// this class inherits from its base view model.
        /// </summary>
        public ICommand CheckoutToCSCommand { get; private set; }
        public ICommand CheckoutToDOCommand { get; private set; }
        public ICommand CheckoutToDICommand { get; private set; }
        public ICommand CheckoutToSOCommand { get; private set; }
        /// <summary>
        /// The cart page may set this to a deferred LINQ query over the cart, so it is enumerated
        /// only when a handler calls ToList.
        /// </summary>
        private IEnumerable<CartItemModel> _selectedItems;
        public IEnumerable<CartItemModel> SelectedItems
        {
            get { return _selectedItems; }
            set { SetProperty(ref _selectedItems, value); }
        }

        /// <summary>
        /// This is read again on each access, so it follows the current server rather than the one
        /// that was active when the popup opened.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        /// <summary>
        /// In the demo app every access check passes; otherwise the current server decides by the
        /// named right. The four access properties differ only in the right they ask for, and each
        /// one is evaluated again on every read.
        /// </summary>
        public bool IsAllowedToAccessCS
        {
            get
            {
                if (AppHelper.IsDemoApp)
                    return true;
                else
                    return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCSAllowAccess");
            }
        }

        public bool IsAllowedToAccessDI
        {
            get
            {
                if (AppHelper.IsDemoApp)
                    return true;
                else
                    return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDIAllowAccess");
            }
        }
        public bool IsAllowedToAccessDO
        {
            get
            {
                if (AppHelper.IsDemoApp)
                    return true;
                else
                    return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDOAllowAccess");
            }
        }

        public bool IsAllowedToAccessSO
        {
            get
            {
                if (AppHelper.IsDemoApp)
                    return true;
                else
                    return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSOAllowAccess");
            }
        }
        /// <summary>
        /// The commands must exist before the page binds to them, so they are built in the
        /// constructor.
        /// </summary>
        public CheckoutPopupPageViewModel()
        {
            InitCommands();
        }

        /// <summary>
        /// All four commands share the same CanExecute predicate, and the handlers refresh them as
        /// a group.
        /// </summary>
        private void InitCommands()
        {
            CheckoutToSOCommand = new Command(OnCheckoutToSOCommand, CanExecute);
            CheckoutToDOCommand = new Command(OnCheckoutToDOCommand, CanExecute);
            CheckoutToCSCommand = new Command(OnCheckoutToCSCommand, CanExecute);
            CheckoutToDICommand = new Command(OnCheckoutToDICommand, CanExecute);
        }

        /// <summary>
        /// Opens a new sales order prefilled with the selected cart items. The other three handlers
        /// repeat these steps with their own page type, access right and line model.
        /// </summary>
        private async void OnCheckoutToSOCommand()
        {

            
            

            try
            {
                // This is set before the access check, so a denied request still toggles the busy
                // flag. When access is denied, nothing opens and no message is shown.
                IsPageBusy = true;

                if (this.IsAllowedToAccessSO)
                {
                    CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                    var navigation = DependencyService.Get<INavigationService>();
                    // The checkout popup and any popups beneath it are closed before the details
                    // page is created and pushed, so the new page does not open under them.
                    await PopupNavigation.Instance.PopAllAsync(true);
                    // If the page's BindingContext is not the expected details view model, the
                    // pattern match below fails and the page is still pushed, with no items added.
                    var pgDetails = navigation.CreatePage(typeof(SalesOrderDetailsPageViewModel));
                    var vm = pgDetails.BindingContext;

                    if (vm is SalesOrderDetailsPageViewModel dvm)
                    {
                        // InitPreset is awaited before PageStatus and Items are touched, so those
                        // assignments come after whatever the preset sets.
                        await dvm.GeneralVM.InitPreset();
                        dvm.PageStatus = TrxStatus.Add;
                        dvm.IsClearItemsFromCartAfterSave = true;
                        // ToList enumerates SelectedItems at this point, so with a deferred query
                        // the lines are the items checked right now. A null SelectedItems throws
                        // ArgumentNullException, which the catch below reports. MapToObject
                        // converts each cart item into an order line model.
                        var items = ModelHelper.MapToObject<CartItemModel, JALDARA.APIModels.OutputModels.SalesOrderItemOutputModel>(SelectedItems.ToList());
                        dvm.Items.AddRange(items);
                    }

                    await navigation.NavigationPushAsync(pgDetails);

                }
            }
            catch (Exception ex)
            {
                // An async void handler cannot pass errors back to its caller, so any failure in
                // closing popups, presetting or pushing ends here as a logged alert.
                ErrorHelper.LogAndAlert("Failed to check out items to SO.", ex);
            }
            finally
            {
                // This runs in finally, so the page does not stay busy after an error or after a
                // denied access.
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                
            }
        }


        /// <summary>
        /// Follows the same steps as the sales order handler, but targets the delivery order page,
        /// checks the DO access right and maps to DeliveryOrderItemOutputModel lines.
        /// </summary>
        private async void OnCheckoutToDOCommand()
        {
       
            


            try
            {
                IsPageBusy = true;
                

                if (this.IsAllowedToAccessDO)
                {
                    CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                    var navigation = DependencyService.Get<INavigationService>();
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var pgDetails = navigation.CreatePage(typeof(DeliveryOrderDetailsPageViewModel));
                    var vm = pgDetails.BindingContext;

                    if (vm is DeliveryOrderDetailsPageViewModel dvm)
                    {
                        await dvm.GeneralVM.InitPreset();
                        dvm.PageStatus = TrxStatus.Add;
                        dvm.IsClearItemsFromCartAfterSave = true;
                        var items = ModelHelper.MapToObject<CartItemModel, JALDARA.APIModels.OutputModels.DeliveryOrderItemOutputModel>(SelectedItems.ToList());
                        dvm.Items.AddRange(items);
                    }

                    await navigation.NavigationPushAsync(pgDetails);

                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to check out items to DO.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                
            }
        }

        /// <summary>
        /// Follows the same steps as the sales order handler, but targets the cash sales page,
        /// checks the CS access right and maps to CashSalesItemOutputModel lines.
        /// </summary>
        private async void OnCheckoutToCSCommand()
        {
      
            


            try
            {
                IsPageBusy = true;
                

                if (this.IsAllowedToAccessCS)
                {
                    CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                    var navigation = DependencyService.Get<INavigationService>();
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var pgDetails = navigation.CreatePage(typeof(CashSalesDetailsPageViewModel));
                    var vm = pgDetails.BindingContext;

                    if (vm is CashSalesDetailsPageViewModel dvm)
                    {
                        await dvm.GeneralVM.InitPreset();
                        dvm.PageStatus = TrxStatus.Add;
                        dvm.IsClearItemsFromCartAfterSave = true;
                        var items = ModelHelper.MapToObject<CartItemModel, JALDARA.APIModels.OutputModels.CashSalesItemOutputModel>(SelectedItems.ToList());
                        dvm.Items.AddRange(items);
                    }

                    await navigation.NavigationPushAsync(pgDetails);

                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to check out items to CS.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                
            }
        }

        /// <summary>
        /// Follows the same steps as the sales order handler, but targets the direct invoice page,
        /// checks the DI access right and maps to DirectInvoiceItemOutputModel lines.
        /// </summary>
        private async void OnCheckoutToDICommand()
        {
      
            


            try
            {
                IsPageBusy = true;
                

                if (this.IsAllowedToAccessDI)
                {
                    CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                    var navigation = DependencyService.Get<INavigationService>();
                    await PopupNavigation.Instance.PopAllAsync(true);
                    var pgDetails = navigation.CreatePage(typeof(DirectInvoiceDetailsPageViewModel));
                    var vm = pgDetails.BindingContext;

                    if (vm is DirectInvoiceDetailsPageViewModel dvm)
                    {
                        await dvm.GeneralVM.InitPreset();
                        dvm.PageStatus = TrxStatus.Add;
                        dvm.IsClearItemsFromCartAfterSave = true;
                        var items = ModelHelper.MapToObject<CartItemModel, JALDARA.APIModels.OutputModels.DirectInvoiceItemOutputModel>(SelectedItems.ToList());
                        dvm.Items.AddRange(items);
                    }

                    await navigation.NavigationPushAsync(pgDetails);

                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to check out items to DI.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CheckoutToCSCommand, CheckoutToDOCommand, CheckoutToSOCommand, CheckoutToDICommand);
                
            }
        }
    }
}
