/*
 * Backs a popup where the user adjusts a cart item's quantity and price and then confirms.
 * Assigning Item records the item, builds the price-lookup filter from its inventory ID with a
 * quantity of 1, and shows its item code as the subtitle. GetSuggestedPriceList fills Source
 * either from a fixed demo list or by posting that filter to the inventory price-tooltip endpoint.
 * The quantity and suggested-price commands change the assigned Item object in place, and the
 * duplicate command sets IsItemUpdated and closes the popup. Each command handler marks the page
 * busy and refreshes the can-execute state of all four commands before and after its work.
 */
using System;
using System.Collections.Generic;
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
    public partial class DuplicateItemPageViewModel : SearchPageViewModelBase
    {
        #region PUBLIC PROPERTIES
        /// <summary>
        /// Set to true by the duplicate command just before the popup closes; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool _isItemUpdated;
        public bool IsItemUpdated
        {
            get { return _isItemUpdated; }
            set { SetProperty(ref _isItemUpdated, value, nameof(IsItemUpdated)); }
        }

        /// <summary>
        /// Request body for the price-tooltip lookup; replaced with a new instance whenever Item is
        /// assigned.
        /// </summary>
        private ItemPriceTooltipInputModel _suggestedPriceFilter = new ItemPriceTooltipInputModel();
        public ItemPriceTooltipInputModel SuggestedPriceFilter
        {
            get { return _suggestedPriceFilter; }
            set { SetProperty(ref _suggestedPriceFilter, value, nameof(SuggestedPriceFilter)); }
        }

        private List<ItemPriceToolTipOutputModel> _suggestedPrices = new List<ItemPriceToolTipOutputModel>();
        public List<ItemPriceToolTipOutputModel> SuggestedPrices
        {
            get { return _suggestedPrices; }
            set
            {
                SetProperty(ref _suggestedPrices, value, nameof(SuggestedPrices));
                // Recomputed on every assignment, so the flag follows the list only when a new
                // list is assigned; adding to or removing from the current list in place leaves it
                // unchanged.
                IsSuggestedPricesEmpty = value.IsNullOrEmpty();
            }
        }

        private bool _isSuggestedPricesEmpty;
        public bool IsSuggestedPricesEmpty
        {
            get { return _isSuggestedPricesEmpty; }
            set { SetProperty(ref _isSuggestedPricesEmpty, value, nameof(IsSuggestedPricesEmpty)); }
        }

        /// <summary>
        /// Receives the result of GetSuggestedPriceList; IsSuggestedPricesEmpty is not derived from
        /// this list.
        /// </summary>
        private List<ItemPriceToolTipOutputModel> _source;
        public List<ItemPriceToolTipOutputModel> Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value, nameof(Source)); }
        }

        private CartItemModel item = new CartItemModel();
        public CartItemModel Item
        {
            get { return item; }
            set
            {
                // A null value throws at value.intInvID, so the filter and subtitle are not
                // updated. The lookup always asks for prices at a quantity of 1, whatever the
                // item's current order quantity is.
                SetProperty(ref item, value, nameof(Item));

                // Set ItemPriceTooltipInputModel
                SuggestedPriceFilter = new ItemPriceTooltipInputModel()
                {
                    intInvID = value.intInvID,
                    decQtyOnOrder = 1
                };

                // Change title
                this.SubTitle = value.charItemCode;
            }
        }
        #endregion

        #region COMMAND
        public ICommand DuplicateItemCommand { get; private set; }

        public ICommand AddQtyCommand { get; private set; }

        public ICommand DeductQtyCommand { get; private set; }

        public ICommand SelectSuggestedPriceCommand { get; private set; }
        #endregion

        #region CONSTRUCTOR
        public DuplicateItemPageViewModel()
        {
            InitCommands();
        }

        /// <summary>
        /// Every command shares the base CanExecute predicate, which the handlers re-query by
        /// refreshing the commands around their work.
        /// </summary>
        protected override void InitCommands()
        {
            DuplicateItemCommand = new Command(OnDuplicateItemCommand, CanExecute);
            AddQtyCommand = new Command(OnAddQtyCommand, CanExecute);
            DeductQtyCommand = new Command(OnDeductQtyCommand, CanExecute);
            SelectSuggestedPriceCommand = new Command<ItemPriceToolTipOutputModel>(OnSelectSuggestedPriceCommand, CanExecute);
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions; completion
        /// shows only as IsPageSearching returning to false.
        /// </summary>
        public async void GetSuggestedPriceList()
        {
            var toast = DependencyService.Get<IToastMessageService>();
            try
            {
                IsPageSearching = true;

                var items = new List<ItemPriceToolTipOutputModel>();

                // The demo build uses seven fixed entries, all priced 50, three of them with
                // IsPriceVisible false, and makes no network call.
                if (AppHelper.IsDemoApp)
                {
                    items = new List<ItemPriceToolTipOutputModel>
                    {
                        new ItemPriceToolTipOutputModel
                        {
                            decUnitPrice = 50, varDesc = "Recommended Price", IsPriceVisible = true
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            decUnitPrice = 50, varDesc = "Selling Price 1", IsPriceVisible = true
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            decUnitPrice = 50, varDesc = "Minimum 3 Per Order", IsPriceVisible = false
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            decUnitPrice = 50, varDesc = "Selling Price 3", IsPriceVisible = true
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            decUnitPrice = 50, varDesc = "Selling Price 4", IsPriceVisible = false
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            decUnitPrice = 50, varDesc = "Selling Price 5", IsPriceVisible = true
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            decUnitPrice = 50, varDesc = "Selling Price 6", IsPriceVisible = false
                        },
                    };
                }
                else
                {
                    // Posts the current SuggestedPriceFilter, so Item should be assigned first for
                    // the request to carry that item's inventory ID.
                    items = await ApiHelper.PostAsync<List<ItemPriceToolTipOutputModel>>
                        ("api/v1.0/Inventory/GetItemPriceTooltip", SuggestedPriceFilter);
                }

                Source = items;
            }
            catch (Exception ex)
            {
                // Timeouts show their own message and every other failure shows a fixed text; in
                // both cases Source keeps its previous value.
                if (ex is TimeoutException)
                    toast.LongAlert(ex.Message);
                else
                    toast.LongAlert("Unable to get Suggested Price List.");
            }
            finally
            {
                // Runs on success and on failure, so the searching indicator is cleared either
                // way.
                IsPageSearching = false;
            }
        }

        private void OnDuplicateItemCommand()
        {
            var toast = DependencyService.Get<IToastMessageService>();
            try
            {
                IsPageBusy = true;
                // Refreshing after raising IsPageBusy lets each command re-evaluate CanExecute
                // while the handler runs; the finally block refreshes again once the flag is
                // cleared.
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);

                // Set before the popup is popped, so the flag already reads true when the popup
                // closes.
                IsItemUpdated = true;
                // Not awaited, so the handler reaches its finally block without waiting for the
                // popup to finish closing.
                PopupNavigation.Instance.PopAsync();
            }
            catch (Exception)
            {
                toast.LongAlert("Failed to update item.");
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);
            }
        }

        private void OnSelectSuggestedPriceCommand(ItemPriceToolTipOutputModel mdlSelected)
        {
            var toast = DependencyService.Get<IToastMessageService>();
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);

                // Overwrites the price on the Item object itself; a null selection throws here and
                // is reported by the toast instead.
                Item.decUnitPrice = mdlSelected.decUnitPrice;
            }
            catch (Exception)
            {
                toast.LongAlert("Failed to select Suggested Price.");
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);
            }
        }

        private void OnAddQtyCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);
                // No upper limit is applied; each call adds exactly 1.
                Item.decOrderQty += 1;
            }
            catch (Exception ex)
            {
                Daltelor.MCore.Helpers.ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);
            }
        }

        private void OnDeductQtyCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);
                // For whole quantities this never goes below 1: 3 becomes 2, 2 becomes 1, and a
                // quantity of 1 or less is left as it is.
                if (Item.decOrderQty > 1)
                {
                    Item.decOrderQty -= 1;
                }
            }
            catch (Exception ex)
            {
                Daltelor.MCore.Helpers.ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(DuplicateItemCommand, AddQtyCommand, DeductQtyCommand, SelectSuggestedPriceCommand);
            }
        }

        protected override async void OnBackCommand()
        {
            // Closes the popup instead of using the base back navigation; changes already made to
            // Item are kept.
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion
    }
}
