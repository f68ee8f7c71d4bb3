/*
 * Drives the add-to-cart popup for one inventory item and decides whether it adds a new cart line
 * or edits an existing one. Assigning Item does the setup: it seeds the price lookup filter, looks
 * the item up in the current cart, and fills Data, Title and the button text. LoadData must run
 * after Item is set, because it reads Item and that filter. It fetches suggested prices from demo
 * data, the offline table or the API. The commands then change Data's quantity or price until
 * OnAddToCartCommand hands Data to CartHelper and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class InventoryAddToCartPageViewModel : SearchPageViewModelBase
    {
        private string _addButtonText = "ADD";
        private CartItemModel _data = new CartItemModel();
        private ItemPriceTooltipInputModel _suggestedPriceFilter = new ItemPriceTooltipInputModel();
        /// <summary>
        /// Set to true only after a successful add, so whoever holds this view model can see that
        /// the item's cart count changed.
        /// </summary>
        private bool isItemUpdated = false;
        private List<ItemPriceToolTipOutputModel> _suggestedPrices = new List<ItemPriceToolTipOutputModel>();
        private string _charCurrCode;
        private bool _isSuggestedPricesEmpty;
        private InventoryListingOutputModel _item;

        public InventoryAddToCartPageViewModel() : base()
        {
            // Init commands
            InitCommands();
        }

        public ICommand AddToCartCommand { get; private set; }
        public ICommand PlusQtyCommand { get; private set; }
        public ICommand MinusQtyCommand { get; private set; }
        public ICommand SelectSuggestedPriceCommand { get; private set; }
        public bool IsItemUpdated { get => isItemUpdated; set => SetProperty(ref isItemUpdated, value); }

        /// <summary>
        /// Gets or sets the add button text.
        /// </summary>
        /// <value>The add button text.</value>
        public string AddButtonText { get => _addButtonText; set => SetProperty(ref _addButtonText, value); }

        public string charCurrCode { get => _charCurrCode; set => SetProperty(ref _charCurrCode, value); }

        public CartItemModel Data { get => _data; set => SetProperty(ref _data, value); }

        public ItemPriceTooltipInputModel SuggestedPriceFilter { get => _suggestedPriceFilter; set => SetProperty(ref _suggestedPriceFilter, value); }

        /// <summary>
        /// IsSuggestedPricesEmpty is recomputed on every assignment, so the two properties stay in
        /// step and the empty-state binding needs no separate update.
        /// </summary>
        public List<ItemPriceToolTipOutputModel> SuggestedPrices { get => _suggestedPrices; set { SetProperty(ref _suggestedPrices, value); IsSuggestedPricesEmpty = value.IsNullOrEmpty(); } }

        public bool IsSuggestedPricesEmpty { get => _isSuggestedPricesEmpty; set => SetProperty(ref _isSuggestedPricesEmpty, value); }

        /// <summary>
        /// The setter dereferences value, so it must not be null, and it must be assigned before
        /// LoadData runs.
        /// </summary>
        public InventoryListingOutputModel Item
        {
            get => _item; set
            {
                SetProperty(ref _item, value);
                // The price lookup always asks for a quantity of 1, whatever the order quantity
                // later becomes.
                SuggestedPriceFilter = new ItemPriceTooltipInputModel() { intInvID = value.intInvID, decQtyOnOrder = 1 };

                // Items being null counts as "not in cart"; if several lines share the intInvID,
                // only the first is used for editing.
                CartItemModel cartItem = CartHelper.CurrentCart.Items?.Where(x => x.intInvID == value.intInvID).FirstOrDefault();
                SubTitle = value.charItemCode;

                // An existing cart line switches the page to update mode and starts from that
                // line's values, including its stored price and quantity. Otherwise Data is built
                // from the listing item with both discounts cleared and a quantity of 1.
                if (cartItem != null)
                {
                    Title = "Update Cart Item";
                    AddButtonText = "UPDATE";
                    Data = MCore.Helpers.ModelHelper.MapToObject<CartItemModel, CartItemModel>(cartItem);
                }
                else
                {
                    Title = "Add to Cart";
                    AddButtonText = "ADD";
                    Data = MCore.Helpers.ModelHelper.MapToObject<InventoryListingOutputModel, CartItemModel>(value);
                    Data.decDiscPercent1 = 0.00M;
                    Data.decDiscPercent2 = 0.00M;
                    Data.decOrderQty = 1;
                }
            }
        }

        protected virtual void InitCommands()
        {
            AddToCartCommand = new Command(OnAddToCartCommand);
            PlusQtyCommand = new Command(OnPlusQtyCommand);
            MinusQtyCommand = new Command(OnMinusQtyCommand);
            SelectSuggestedPriceCommand = new Command<ItemPriceToolTipOutputModel>(mdl =>
            {
                OnSelectSuggestedPriceCommand(mdl);
            });
        }

        public virtual void LoadData()
        {
            LoadSuggestedPriceList(Item.intInvID);
        }

        private void OnPlusQtyCommand()
        {
            Data.decOrderQty += 1;
        }

        /// <summary>
        /// The quantity never goes below 1: at 1 it stays 1, while 3 becomes 2.
        /// </summary>
        private void OnMinusQtyCommand()
        {
            if (Data.decOrderQty > 1)
            {
                Data.decOrderQty -= 1;
            }
        }

        /// <summary>
        /// Runs as async void, so every failure must be caught here. The cart count, the
        /// IsItemUpdated flag and the popup close all happen only after AddItemAsync succeeds; any
        /// exception skips them and only logs and alerts.
        /// </summary>
        private async void OnAddToCartCommand()
        {
            try
            {
                // Add Item
                await CartHelper.AddItemAsync(MCore.Helpers.ModelHelper.MapToObject<CartItemModel, CartItemModel>((CartItemModel)this.Data));
                DependencyService.Get<IToastMessageService>().LongAlert("Successfully added to cart.");

                // The cast to int drops any fraction, so an order quantity of 2.5 shows as 2 in
                // the listing.
                Item.intCountInCart = (int)Data.decOrderQty;
                IsItemUpdated = true;

                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                ex.LogAndAlert();
            }
        }

        private void OnSelectSuggestedPriceCommand(ItemPriceToolTipOutputModel mdlSelected)
        {
            try
            {
                Data.decUnitPrice = mdlSelected.decUnitPrice;
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to select Suggested Price.", ex);
            }
        }

        /// <summary>
        /// IsPageSearching is cleared in finally, so the busy indicator ends on every path,
        /// including the early returns and errors.
        /// </summary>
        public async void LoadSuggestedPriceList(long intInvID)
        {
            try
            {
                IsPageSearching = true;

                if (AppHelper.IsDemoApp)
                {
                    SuggestedPrices = new List<ItemPriceToolTipOutputModel>() {
                        new ItemPriceToolTipOutputModel(){ varDesc = "Recommended Price", decUnitPrice = 30.25M, IsPriceVisible = false },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 1", decUnitPrice = 30.00M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Minimum 3 Per Order", decUnitPrice = 28.00M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 3", decUnitPrice = 26.00M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 4", decUnitPrice = 25.50M },
                        new ItemPriceToolTipOutputModel(){ varDesc = "Selling Price 5", decUnitPrice = 25.00M }
                    };
                    return;
                }

                // The demo and offline paths return early, so they neither set a default unit
                // price nor hide invisible entries.
                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    SuggestedPrices = await GetOfflineSuggestedPriceListAsync();
                    return;
                }

                // Suggested Price
                SuggestedPrices = await ApiHelper.PostAsync<List<ItemPriceToolTipOutputModel>>("api/v1.0/Inventory/GetItemPriceTooltip", SuggestedPriceFilter);

                // Set the (suggested selling price to_---decUnitPrice---_ quantity order ) to ORDER DETAILS PRICE field  
                if (!AddButtonText.IsNullOrEmpty() && AddButtonText.ToUpper() != "update".ToUpper())
                {
                    // The "DP" entry is searched before the visibility filter, so a hidden DP
                    // price still becomes the default. For example, a hidden DP of 30.25 sets
                    // decUnitPrice to 30.25 and then drops out of the list. Without a DP entry,
                    // Item.decMobileUnitPrice is used.
                    Data.decUnitPrice = SuggestedPrices.Any(pricemdl => pricemdl.varKey.ToUpper() == "DP") ? SuggestedPrices.Where(pricemdl => pricemdl.varKey.ToUpper() == "DP").FirstOrDefault().decUnitPrice : Item.decMobileUnitPrice;

                    SuggestedPrices = SuggestedPrices.Where(pricemdl => pricemdl.IsPriceVisible).ToList();
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to get Suggested Price List.", ex);
            }
            finally
            {
                IsPageSearching = false;
            }
        }

        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        #region Offline Methods

        /// <summary>
        /// Reads the offline table for the same intInvID the online filter uses, ordered by
        /// intMobileOrderNo, and returns rows without any DP default or visibility filtering.
        /// </summary>
        private async Task<List<ItemPriceToolTipOutputModel>> GetOfflineSuggestedPriceListAsync()
        {
            var lstSuggestedPrice = await OfflineDataHelper.SharedOfflineQueryAsync<ItemPriceToolTipOutputModel>(
                "SELECT sp.*\n" +
                "FROM mvwInv_StockPriceForToolTipsForOfflineTbl sp\n" +
                "WHERE sp.intInvID = ?\n" +
                "ORDER BY sp.intMobileOrderNo\n", SuggestedPriceFilter.intInvID);

            return lstSuggestedPrice;
        }
        #endregion
    }
}
