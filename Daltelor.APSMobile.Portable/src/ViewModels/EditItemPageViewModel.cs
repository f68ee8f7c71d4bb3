/*
 * Backs a popup for editing a cart item's quantity and price on a working copy. Assigning Item
 * rebuilds the price-lookup filter, sets the subtitle to the item code and copies ten of its
 * fields into Data through LoadItem; the plus, minus and suggested-price commands then change only
 * Data. LoadData fetches suggested prices into SuggestedPrices from a demo list, a local offline
 * query or the inventory price-tooltip endpoint, checked in that order. The update command sets
 * IsItemUpdated and closes the popup, leaving Item's own fields as they were.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class EditItemPageViewModel : SearchPageViewModelBase
    {
        #region PUBLIC PROPERTIES
        /// <summary>
        /// Read from the current server's info on every access and raises no property-changed
        /// notification of its own.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        private string _addButtonText = "ADD";
        public string AddButtonText
        {
            get => _addButtonText;
            set => SetProperty(ref _addButtonText, value);
        }

        /// <summary>
        /// Working copy that the commands edit; filled from Item by LoadItem and never written back
        /// to Item in this class.
        /// </summary>
        private CartItemModel _data = new CartItemModel();
        public CartItemModel Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value, nameof(Data)); }
        }

        /// <summary>
        /// Filter shared by the API lookup and the offline query; replaced with a new instance on
        /// each Item assignment.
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
                // Recomputed on every assignment, so loading a list updates the empty flag, while
                // changing the current list in place does not.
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
        /// Set to true just before the popup closes; nothing in this class sets it back to false.
        /// </summary>
        private bool _isItemUpdated;
        public bool IsItemUpdated
        {
            get { return _isItemUpdated; }
            set { SetProperty(ref _isItemUpdated, value, nameof(IsItemUpdated)); }
        }

        /// <summary>
        /// Starts null, unlike Data, so LoadItem and the filter step need a non-null item to have
        /// been assigned.
        /// </summary>
        private CartItemModel _item;
        public CartItemModel Item
        {
            get { return _item; }
            set
            {
                // Order matters: the field is stored before LoadItem runs because LoadItem reads
                // Item, not value; a null value throws at value.intInvID before the filter,
                // subtitle and copy are updated.
                SetProperty(ref _item, value, nameof(Item));

                // Set ItemPriceTooltipInputModel
                SuggestedPriceFilter = new ItemPriceTooltipInputModel()
                {
                    intInvID = value.intInvID,
                    decQtyOnOrder = 1,
                };

                // Change title
                this.SubTitle = value.charItemCode;

                // Load item
                LoadItem();
            }
        }
        #endregion

        #region COMMAND
        public ICommand UpdateItemCommand { get; private set; }

        public ICommand PlusQtyCommand { get; private set; }

        public ICommand MinusQtyCommand { get; private set; }

        public ICommand SelectSuggestedPriceCommand { get; private set; }
        #endregion

        #region CONSTRUCTOR
        public EditItemPageViewModel()
        {
            InitCommands();
        }
        #endregion

        #region METHODS
        protected virtual void InitCommands()
        {
            // These commands have no can-execute predicate, so they stay enabled while IsPageBusy
            // is true.
            UpdateItemCommand = new Command(OnUpdateItemCommand);

            PlusQtyCommand = new Command(OnPlusQtyCommand);

            MinusQtyCommand = new Command(OnMinusQtyCommand);

            SelectSuggestedPriceCommand = new Command<ItemPriceToolTipOutputModel>((mdl) =>
            {
                OnSelectSuggestedPriceCommand(mdl);
            });
        }

        /// <summary>
        /// Copies field by field into the existing Data object rather than replacing it, so
        /// anything bound to Data keeps the same instance; fields not listed here keep whatever
        /// Data held before.
        /// </summary>
        public void LoadItem()
        {
            Data.intInvID = Item.intInvID;
            Data.charItemCode = Item.charItemCode;
            Data.charAssemblyType = Item.charAssemblyType;
            Data.varDesc = Item.varDesc;
            Data.varModel = Item.varModel;
            Data.varBrandNm = Item.varBrandNm;
            Data.decUnitPrice = Item.decUnitPrice;
            Data.decDiscPercent1 = Item.decDiscPercent1;
            Data.decDiscPercent2 = Item.decDiscPercent2;
            Data.decOrderQty = Item.decOrderQty;
        }

        /// <summary>
        /// Not called by the Item setter; call it after Item is assigned so the lookup uses that
        /// item's inventory ID.
        /// </summary>
        public virtual void LoadData()
        {
            LoadSuggestedPriceList();
        }

        private void OnPlusQtyCommand()
        {
            // No upper limit; each tap adds exactly 1 to Data.
            Data.decOrderQty += 1;
        }

        private void OnMinusQtyCommand()
        {
            // For whole quantities this keeps the value at 1 or more: 2 becomes 1, while 1 is left
            // unchanged.
            if (Data.decOrderQty > 1)
            {
                Data.decOrderQty -= 1;
            }
        }

        private async void OnUpdateItemCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(UpdateItemCommand, PlusQtyCommand, MinusQtyCommand, SelectSuggestedPriceCommand);

                // Set before the awaited PopAsync, so it already reads true as the popup closes.
                IsItemUpdated = true;
                // Awaited, so a failure while closing is caught and reported, and the busy flag
                // clears only after the pop finishes.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to update item.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(UpdateItemCommand, PlusQtyCommand, MinusQtyCommand, SelectSuggestedPriceCommand);
            }
        }

        private void OnSelectSuggestedPriceCommand(ItemPriceToolTipOutputModel mdlSelected)
        {
            try
            {
                // Changes only Data's price; a null selection throws here and is logged and
                // alerted instead of escaping the handler.
                Data.decUnitPrice = mdlSelected.decUnitPrice;
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to select Suggested Price.", ex);
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await the load; IsPageSearching turning false
        /// marks its end.
        /// </summary>
        public async void LoadSuggestedPriceList()
        {
            try
            {
                IsPageSearching = true;

                // The demo list holds fixed prices from 30.25 down to 25.00, with "Selling Price
                // 4" repeated; returning early from inside try still runs the finally block.
                if (AppHelper.IsDemoApp)
                {
                    SuggestedPrices = new List<ItemPriceToolTipOutputModel>
                    {
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Recommended Price", decUnitPrice = 30.25M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 1", decUnitPrice = 30.00M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Minimum 3 Per Order", decUnitPrice = 28.00M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 3", decUnitPrice = 26.00M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 4", decUnitPrice = 25.50M
                        },
                        new ItemPriceToolTipOutputModel
                        {
                            varDesc = "Selling Price 5", decUnitPrice = 25.00M
                        }
                    };
                    return;
                }

                // Offline servers are answered from the local database instead of the API
                // endpoint.
                if (IsOfflineMode)
                {
                    SuggestedPrices = await GetOfflineSuggestedPriceListAsync();
                    return;
                }

                SuggestedPrices = await ApiHelper.PostAsync<List<ItemPriceToolTipOutputModel>>
                    ("api/v1.0/Inventory/GetItemPriceTooltip", SuggestedPriceFilter);
            }
            catch (Exception ex)
            {
                // Any failure skips the assignment, so SuggestedPrices and its empty flag keep
                // their previous values.
                ErrorHelper.LogAndAlert("Failed to get Suggested Price List.", ex);
            }
            finally
            {
                IsPageSearching = false;
            }
        }

        protected override async void OnBackCommand()
        {
            // Closes the popup instead of using the base back navigation; edits held in Data are
            // not applied to Item on this path.
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// The ? placeholder is bound to SuggestedPriceFilter.intInvID, so only that item's rows
        /// are returned, ordered by intMobileOrderNo.
        /// </summary>
        private async Task<List<ItemPriceToolTipOutputModel>> GetOfflineSuggestedPriceListAsync() =>
            await OfflineDataHelper.SharedOfflineQueryAsync<ItemPriceToolTipOutputModel>(
                $"SELECT sp.*\n" +
                $"FROM mvwInv_StockPriceForToolTipsForOfflineTbl sp\n" +
                "WHERE sp.intInvID = ?\n" +
                $"ORDER BY sp.intMobileOrderNo\n",
                SuggestedPriceFilter.intInvID
            );
        #endregion
    }
}
