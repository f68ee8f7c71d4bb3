/*
 * Backs the shopping cart page: it shows the cart through a filtered copy, tracks which lines are
 * checked, keeps a total of the checked lines, and starts quantity edits, deletions, clearing and
 * checkout. Cart always reads CartHelper.CurrentCart, while SearchResult is a separate CartModel
 * that Search rebuilds from it after every search, delete or clear. The total comes from the
 * checked items in Cart rather than from SearchResult, so filtering never changes it. Checkout
 * hands the checked items to CheckoutPopupPageViewModel, and the quantity popup reports back
 * through a PropertyChanged subscription that triggers a recalculation.
 */
using Daltelor.APSMobile.Models;
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Services;
using Daltelor.MCore.ViewModels;
using MonkeyCache;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Enumerations;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class MyCartPageViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// The item-level commands take the CartItemModel of the tapped row. All four commands
        /// share the inherited CanExecute and are refreshed together before and after each
        /// operation.
        /// </summary>
        public ICommand UpdateItemQtyCommand { get; private set; }
        public ICommand CheckoutCommand { get; private set; }
        public ICommand ClearCartCommand { get; private set; }

        public ICommand DeleteItemCommand { get; private set; }

        /// <summary>
        /// This is not cached: each read goes to CartHelper.CurrentCart, so a cleared or replaced
        /// cart is seen at once.
        /// </summary>
        public CartModel Cart => CartHelper.CurrentCart;

        /// <summary>
        /// Holds what the list shows. Search clears and refills its Items in place instead of
        /// replacing the model.
        /// </summary>
        private CartModel _searchResult = new CartModel();
        public CartModel SearchResult
        {
            get { return _searchResult; }
            set { SetProperty(ref _searchResult, value); }
        }

        /// <summary>
        /// The sum, over checked cart lines, of discounted unit price times order quantity. Only
        /// CalculateTotal writes it.
        /// </summary>
        private decimal _decTotalAmt;
        public decimal decTotalAmt
        {
            get { return _decTotalAmt; }
            set { SetProperty(ref _decTotalAmt, value); }
        }

        /// <summary>
        /// True when at least one cart line is checked. It is set only by OnSelectItemCommand.
        /// </summary>
        private bool _isCheckOutEnable;
        public bool IsCheckOutEnable
        {
            get { return _isCheckOutEnable; }
            set { SetProperty(ref _isCheckOutEnable, value); }
        }

        public MyCartPageViewModel()
        {
            InitCommands();
        }

        protected override void InitCommands()
        {
            UpdateItemQtyCommand = new Command<CartItemModel>(OnUpdateItemQtyCommand, CanExecute);
            CheckoutCommand = new Command(OnCheckoutCommand, CanExecute);
            ClearCartCommand = new Command(OnClearCartCommand, CanExecute);
            DeleteItemCommand = new Command<CartItemModel>(OnDeleteItemCommand, CanExecute);
        }

        /// <summary>
        /// Rebuilds SearchResult from the whole cart. A blank search shows every item; otherwise it
        /// keeps items whose code, description, brand or model contains the key, ignoring case. For
        /// example, the text " Ab " becomes "ab" and matches code "XAB1". The total is recomputed
        /// at the end, and it still ignores the filter.
        /// </summary>
        public void Search()
        {
            SearchResult.Items.Clear();
            var key = SearchText.Trim().ToLower();

            if (key.IsNullOrEmpty())
            {
                SearchResult.Items.AddRange(Cart.Items);  
            }
            else
            {
                IEnumerable<CartItemModel> filteredList = Cart.Items.Where(x => x.charItemCode.ToLower().Contains(key)
                                                            || x.varDesc.ToLower().Contains(key)
                                                            || x.varBrandNm.ToLower().Contains(key)
                                                            || x.varModel.ToLower().Contains(key));

                SearchResult.Items.AddRange(filteredList);
            }

            CalculateTotal();
        }

        /// <summary>
        /// The base handling runs first, and any exception thrown from Search is reported as an
        /// alert instead of escaping the command.
        /// </summary>
        protected override void OnSearchCommand()
        {
            base.OnSearchCommand();

            try
            {
                Search();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Error occurred while searching.", ex);
            }
        }

        /// <summary>
        /// Opens the add-to-cart popup for an existing line. It passes only the line's inventory ID
        /// and item code in a new listing model, and it listens for the popup's IsItemUpdated
        /// change so it can refresh the total.
        /// </summary>
        protected async void OnUpdateItemQtyCommand(CartItemModel mdlSelected)
        {
            PopupPage popupBs = null;
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);
                var navigation = DependencyService.Get<INavigationService>();
                popupBs = navigation.CreatePage(typeof(InventoryAddToCartPageViewModel)) as PopupPage;
                
                if (popupBs.BindingContext is InventoryAddToCartPageViewModel itemPopup)
                {
                    itemPopup.Item = new InventoryListingOutputModel()
                    {
                        intInvID = mdlSelected.intInvID,
                        charItemCode = mdlSelected.charItemCode
                    };
                    
                    // This subscription is the only path by which an updated quantity reaches this
                    // page's total.
                    itemPopup.PropertyChanged += UpdateItemPropertyChanged;
                }
                
                await PopupNavigation.Instance.PushAsync(popupBs);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open Add to Cart page.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);
            }
        }

        /// <summary>
        /// Only the IsItemUpdated notification triggers a recalculation; other property changes
        /// from the popup are ignored.
        /// </summary>
        private void UpdateItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InventoryAddToCartPageViewModel.IsItemUpdated))
            {
                CalculateTotal();
            }
        }

        /// <summary>
        /// Runs when a row's check state changes. For example, with three lines of which one is
        /// checked, Count is 1, so checkout is enabled and the total covers that one line.
        /// </summary>
        public virtual void OnSelectItemCommand()
        {
            IsCheckOutEnable = Cart.Items.Where(x => x.blnIsChecked).Count() > 0;
            CalculateTotal();
        }

        private async void OnCheckoutCommand()
        {
            var toast = DependencyService.Get<IToastMessageService>();

            try
            {
                IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);

                var navigation = DependencyService.Get<INavigationService>();
                var popupBS = navigation.CreatePage(typeof(CheckoutPopupPageViewModel)) as PopupPage;
                // This query is deferred and is not run here, so the popup's handlers see the
                // check state at the moment they enumerate it.
                var selectedItems = Cart.Items.Where(x => x.blnIsChecked);

                if (popupBS.BindingContext is CheckoutPopupPageViewModel cvm)
                {
                    cvm.SelectedItems = selectedItems;
                }
               
                await PopupNavigation.Instance.PushAsync(popupBS);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to check out selected items.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);
            }
        }

        private async void OnClearCartCommand()
        {
            // The confirmation comes before the busy flag is set, so choosing "No" leaves the page
            // and the cart untouched.
            if (await Application.Current.MainPage.DisplayAlert("Confirmation",
                                        "Are you sure you want to empty the cart?",
                                        "Yes, I'm sure.",
                                        "No"))
            {
                try
                {
                    IsPageBusy = true;
                    CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);
                    await CartHelper.ClearAsync();
                    // After the cart changes, Search rebuilds the shown list with the current
                    // search text and recomputes the total.
                    Search();
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to clear cart items.", ex);
                }
                finally
                {
                    IsPageBusy = false;
                    CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);
                }
            }

        }

        private async void OnDeleteItemCommand(CartItemModel selected)
        {
            
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);
                // Removes the line from the cart first, then reruns Search so the filtered list
                // and the total match the cart.
                await CartHelper.RemoveItemAsync(selected);
                Search();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to delete selected items.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(UpdateItemQtyCommand, CheckoutCommand, ClearCartCommand, DeleteItemCommand);
            }
        }

        /// <summary>
        /// Example: checked lines priced 12.50 x 2 and 3.00 x 1 give 25.00 + 3.00 = 28.00.
        /// Unchecked lines add nothing, and with no checked lines the total is 0. If the loop
        /// throws, for instance on a decimal overflow, decTotalAmt keeps its previous value and an
        /// alert is shown.
        /// </summary>
        private void CalculateTotal()
        {
            
            try
            {
                decimal total = 0;

                foreach (var item in Cart.Items.Where(x => x.blnIsChecked))
                {
                    total += item.UnitPriceAfterDiscount * item.decOrderQty;
                }

                decTotalAmt = total;
            }
            catch (Exception ex)
            {

                ErrorHelper.LogAndAlert("Failed to calculate total.", ex);
            }
        }
    }
}
