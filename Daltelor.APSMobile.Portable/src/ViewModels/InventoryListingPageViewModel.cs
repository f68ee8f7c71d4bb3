using System.Collections.Generic;
using Xamarin.Forms;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Helpers;
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Daltelor.APSMobile.Portable.Models;
using Xamarin.Essentials;
using Daltelor.MCore.Helpers.Enumerations;

/// <summary>
///  Inventory listing page view model class.
/// </summary>
namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// View model for the inventory listing screen. Results come from one of three sources, checked
    /// in this order: built-in demo data, the local offline database, or the online API. Results
    /// are paged, and the view asks for more pages through LoadMoreData.
    /// </summary>
    public class InventoryListingPageViewModel : SearchPageViewModelBase
    {
        #region Constants

        private const int TABLET_WIDTH = 1200;

        #endregion

        #region Properties

        public ICommand AddToPOBCommand { get; private set; }
        public ICommand AddToCartCommand { get; private set; }

        public CartModel Cart
        {
            get
            {
                return CartHelper.CurrentCart;
            }
        }

        /// <summary>
        ///  Checks if the application is in offline mode.
        /// </summary>
        public bool IsOfflineMode
        {
            get
            {
                return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;
            }
        }

        /// <summary>
        ///  Checks if the application is in pro mode.
        /// </summary>
        public bool IsProMode
        {
            get
            {
                return AppHelper.CurrentApp.bitIsPro;
            }
        }

        public int ListView2ndColumnWidth
        {
            get
            {
                // MainDisplayInfo.Width is in pixels, not device-independent units. A display 1200
                // or more pixels wide gets the tablet column width and grid layout.
                if (DeviceDisplay.MainDisplayInfo.Width >= TABLET_WIDTH)
                    return 170;
                else
                    return 120;
            }
        }

        public int GridItemCountPerRow
        {
            get
            {
                if (DeviceDisplay.MainDisplayInfo.Width >= TABLET_WIDTH)
                    return 3;
                else
                    return 2;
            }
        }
        
        public int BoxViewWidth
        {
            // The box is 20 wider than the second column, which gives 190 on tablets and 140
            // otherwise.
            get => ListView2ndColumnWidth + 20;
        }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }
        private bool _isLoadOnDemandEnabled;

        public bool HasItemSelected
        {
            get => _hasItemSelected;
            set => SetProperty(ref _hasItemSelected, value);
        }
        private bool _hasItemSelected;

        public LayoutType SelectedLayoutType
        {
            get => _selectedLayoutType;
            set => SetProperty(ref _selectedLayoutType, value);
        }
        private LayoutType _selectedLayoutType;

        public PopupPage FilterPage
        {
            get => _filterPage;
            set => SetProperty(ref _filterPage, value);
        }
        private PopupPage _filterPage;

        public InventoryListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }
        private InventoryListingInputModel _searchFilters = new InventoryListingInputModel();

        public InventoryListingOutputModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);

                HasItemSelected = value is null ? false : true;

                // Tapping the Add to POB button inside a row can also select that row. While
                // _isPOBSelected is set, a selection does not open the details page. Clearing
                // SelectedItem in OnViewItemDetailsCommand re-enters this setter with null, so it
                // never navigates twice, and the same row can be tapped again.
                if (!_isPOBSelected && SelectedItem != null)
                {
                    OnViewItemDetailsCommand(value);
                    _isPOBSelected = false;
                }
            }
        }
        private InventoryListingOutputModel _selectedItem;

        public ObservableCollection<InventoryListingOutputModel> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);

                // The total number of matching records is carried in intRecordCount of the first
                // item only. Paging stays on while that total exceeds what is loaded. For example,
                // a total of 120 with 20 loaded enables load on demand.
                if (value != null && value.Count > 0)
                {
                    ItemCount = value.FirstOrDefault().intRecordCount;
                    IsItemsEmpty = false;
                    IsLoadOnDemandEnabled = ItemCount > value.Count;
                }
                else
                {
                    ItemCount = 0;
                    IsItemsEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
            }
        }
        private ObservableCollection<InventoryListingOutputModel> _items = new ObservableCollection<InventoryListingOutputModel>();

        public long ItemCount
        {
            get => _itemCount;
            set => SetProperty(ref _itemCount, value);
        }
        private long _itemCount = 0;

        public bool IsItemsEmpty
        {
            get => _isItemsEmpty;
            set => SetProperty(ref _isItemsEmpty, value);
        }
        private bool _isItemsEmpty = false;

        #endregion

        #region Constructors

        /// <summary>
        ///  Inventory Listing Page View Model constructor.
        /// </summary>
        public InventoryListingPageViewModel()
        {
            InitPreset();
            InitCommands();
        }

        #endregion

        #region Methods

        private void InitPreset()
        {
            // The cart is shown only in pro mode, and this is decided once, at construction.
            IsCartVisible = IsProMode;
        }

        protected virtual void InitCommands()
        {
            AddToPOBCommand = new Command<InventoryListingOutputModel>(OnAddToPOBCommand, AddToPOBCanExecute);
            AddToCartCommand = new Command<InventoryListingOutputModel>(OnAddToCartCommand, AddToCartCanExecute);
        }

        /// <summary>
        /// Adding to the cart or to a POB is only available in pro mode. Can-execute is
        /// re-evaluated through RefreshCommandCanExecute.
        /// </summary>
        private bool AddToCartCanExecute(InventoryListingOutputModel mdl)
        {
            return IsProMode;
        }
        
        private bool AddToPOBCanExecute(InventoryListingOutputModel mdl)
        {
            return IsProMode;
        }

        protected override async void OnSearchCommand()
        {
            await Search();
        }

        protected override async void OnSearchbarCompletedCommand()
        {
            await Search();
        }

        public override async void OnFilterCommand()
        {
            // Initialize page and show it
            InventoryListingFilterPageViewModel vm = _filterPage.BindingContext as InventoryListingFilterPageViewModel;
            if (vm != null)
                vm.LoadFilters();

            await PopupNavigation.Instance.PushAsync(_filterPage, true);
        }

        /// <summary>
        ///  Opens the view item inventory listing details page.
        ///  Selected item is passed into the page.
        /// </summary>
        private async void OnViewItemDetailsCommand(InventoryListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;

                ItemDetailsPageViewModel vm = (await DependencyService.Get<INavigationService>()
                                                                      .NavigateToAsync<ItemDetailsPageViewModel>(true, true)).BindingContext as ItemDetailsPageViewModel;
                if (vm != null)
                {
                    vm.Item = mdlSelected;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view this item.", ex);
            }
            finally
            {
                IsPageBusy = false;
                // Clearing the selection removes the row highlight. Without it, tapping the same
                // item again would not change SelectedItem, so its details would not open.
                SelectedItem = null;
            }
        }

        /// <summary>
        /// Handler for Add to POB.
        /// 
        /// Show add to pob popup page.
        /// </summary>
        bool _isPOBSelected = false;
        protected async void OnAddToPOBCommand(InventoryListingOutputModel mdlSelected)
        {
            _isPOBSelected = true;

            try
            {
                IsPageBusy = true;
                // Can-execute is refreshed before and after the popup opens, so bound buttons
                // reflect the busy state.
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
                PopupPage inventoryAddToPOBPage = DependencyService.Get<INavigationService>().CreatePage(typeof(InventoryAddToPOBPageViewModel)) as PopupPage;
                InventoryAddToPOBPageViewModel vm = inventoryAddToPOBPage.BindingContext as InventoryAddToPOBPageViewModel;

                if (vm != null)
                {
                    vm.Item = mdlSelected;
                }
                
                await PopupNavigation.Instance.PushAsync(inventoryAddToPOBPage, true);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open Add to POB Page", ex);
            }
            finally
            {
                IsPageBusy = false;
                _isPOBSelected = false;
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
            }
        }

        protected async void OnAddToCartCommand(InventoryListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
                PopupPage inventoryAddToCartPage = DependencyService.Get<INavigationService>().CreatePage(typeof(InventoryAddToCartPageViewModel)) as PopupPage;
                InventoryAddToCartPageViewModel vm = inventoryAddToCartPage.BindingContext as InventoryAddToCartPageViewModel;

                if (vm != null)
                {
                    vm.Item = mdlSelected;
                    // The add-to-cart popup receives the item's currency code separately from the
                    // item itself.
                    vm.charCurrCode = mdlSelected.charCurrCode;
                }

                await PopupNavigation.Instance.PushAsync(inventoryAddToCartPage, true);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open Add to Cart page.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(AddToPOBCommand, AddToCartCommand);
            }
        }
        
        public override async void OnSwitchToLinearViewCommand()
        {
            IHUDService hud = DependencyService.Get<IHUDService>();
            await Task.Run(() =>
            {
                hud.Show();
            });

            SelectedLayoutType = LayoutType.Linear;

            // The visibility flag of the layout just chosen is set false and the other one true.
            // These flags are always the opposite of each other.
            IsLinearViewVisible = false;
            IsGridViewVisible = true;

            await Task.Run(() =>
            {
                hud.Dismiss();
            });
        }

        public override async void OnSwitchToGridViewCommand()
        {
            IHUDService hud = DependencyService.Get<IHUDService>();
            await Task.Run(() =>
            {
                hud.Show();
            });

            SelectedLayoutType = LayoutType.Grid;

            IsGridViewVisible = false;
            IsLinearViewVisible = true;

            await Task.Run(() =>
            {
                hud.Dismiss();
            });
        }

        public virtual async Task Search()
        {
            // A search or page load already in progress makes this call a no-op.
            if (!IsPageSearching)
            {
                IsPageSearching = true;
                // Items.Clear does not go through the Items setter, so the count and flags are
                // reset here by hand and recomputed in finally.
                IsLoadOnDemandEnabled = false;
                IsItemsEmpty = false;
                ItemCount = 0;
                Items.Clear();

                // A new search always starts again from page one with the trimmed keywords. The
                // offline queries split varKeywords on spaces, so trimming keeps a leading or
                // trailing space from adding an empty keyword.
                SearchFilters.intCurrentPageNo = 1;
                SearchFilters.varKeywords = SearchText.Trim();

                try
                {
                    // If it is demo app use this
                    if (AppHelper.IsDemoApp)
                    {
                        List<InventoryListingOutputModel> mdlDemoInventories = new List<InventoryListingOutputModel>()
                        {
                            new InventoryListingOutputModel
                            {
                                intCountInCart      = 1,
                                intInvID            = 10000249,
                                charItemCode        = "PC42000A",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "P/WINDOW REGULATOR ASSY LH",
                                varModel            = "MCAR",
                                decQtyOnHand        = 10,
                                decListPrice        = 123.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intCountInCart      = 1,
                                intInvID            = 10000250,
                                charItemCode        = "PC420301",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "FACE FR BUMPER",
                                varModel            = "LMST",
                                decQtyOnHand        = 20,
                                decListPrice        = 3453.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intCountInCart      = 1,
                                intInvID            = 10000251,
                                charItemCode        = "PC420303",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINF,RR BUMPER",
                                varModel            = "M24 UK",
                                decQtyOnHand        = 30,
                                decListPrice        = 6673.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000252,
                                charItemCode        = "PC420304",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "GARNISH LICENCE",
                                varModel            = "M21 AUSTRALIA",
                                decQtyOnHand        = 20,
                                decListPrice        = 44443.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000253,
                                charItemCode        = "PC420307",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "SPACER B KIT ss",
                                varModel            = "PF41V6 xx",
                                decQtyOnHand        = 5,
                                decListPrice        = 43.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000254,
                                charItemCode        = "PC420309",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "BRACKET B",
                                varModel            = "PF41V6",
                                decQtyOnHand        = 85,
                                decListPrice        = 5.05m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000255,
                                charItemCode        = "PC420310",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINFORCEMENT REAR BUMPER",
                                varModel            = "LM CC#3",
                                decQtyOnHand        = 41,
                                decListPrice        = 13.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000256,
                                charItemCode        = "PC420311",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "NUT,RR STEP CYL",
                                varModel            = "M27 ALL",
                                decQtyOnHand        = 12,
                                decListPrice        = 12.40m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000251,
                                charItemCode        = "PC420312",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINF,RR BUMPER",
                                varModel            = "M24 UK",
                                decQtyOnHand        = 30,
                                decListPrice        = 6673.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000252,
                                charItemCode        = "PC420313",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "GARNISH LICENCE",
                                varModel            = "M21 AUSTRALIA",
                                decQtyOnHand        = 20,
                                decListPrice        = 44443.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000253,
                                charItemCode        = "PC420314",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "SPACER B KIT ss",
                                varModel            = "PF41V6 xx",
                                decQtyOnHand        = 5,
                                decListPrice        = 43.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000254,
                                charItemCode        = "PC420315",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "BRACKET B",
                                varModel            = "PF41V6",
                                decQtyOnHand        = 85,
                                decListPrice        = 5.05m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000255,
                                charItemCode        = "PC420316",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINFORCEMENT REAR BUMPER",
                                varModel            = "LM CC#3",
                                decQtyOnHand        = 41,
                                decListPrice        = 13.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000256,
                                charItemCode        = "PC420317",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "NUT,RR STEP CYL",
                                varModel            = "M27 ALL",
                                decQtyOnHand        = 12,
                                decListPrice        = 12.40m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000252,
                                charItemCode        = "PC420313",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "GARNISH LICENCE",
                                varModel            = "M21 AUSTRALIA",
                                decQtyOnHand        = 20,
                                decListPrice        = 44443.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000253,
                                charItemCode        = "PC420314",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "SPACER B KIT ss",
                                varModel            = "PF41V6 xx",
                                decQtyOnHand        = 5,
                                decListPrice        = 43.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000254,
                                charItemCode        = "PC420315",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "BRACKET B",
                                varModel            = "PF41V6",
                                decQtyOnHand        = 85,
                                decListPrice        = 5.05m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000255,
                                charItemCode        = "PC420316",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINFORCEMENT REAR BUMPER",
                                varModel            = "LM CC#3",
                                decQtyOnHand        = 41,
                                decListPrice        = 13.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000256,
                                charItemCode        = "PC420317",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "NUT,RR STEP CYL",
                                varModel            = "M27 ALL",
                                decQtyOnHand        = 12,
                                decListPrice        = 12.40m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000250,
                                charItemCode        = "PC420301",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "FACE FR BUMPER",
                                varModel            = "LMST",
                                decQtyOnHand        = 20,
                                decListPrice        = 3453.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000251,
                                charItemCode        = "PC420303",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINF,RR BUMPER",
                                varModel            = "M24 UK",
                                decQtyOnHand        = 30,
                                decListPrice        = 6673.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000252,
                                charItemCode        = "PC420304",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "GARNISH LICENCE",
                                varModel            = "M21 AUSTRALIA",
                                decQtyOnHand        = 20,
                                decListPrice        = 44443.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000253,
                                charItemCode        = "PC420307",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "SPACER B KIT ss",
                                varModel            = "PF41V6 xx",
                                decQtyOnHand        = 5,
                                decListPrice        = 43.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000254,
                                charItemCode        = "PC420309",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "BRACKET B",
                                varModel            = "PF41V6",
                                decQtyOnHand        = 85,
                                decListPrice        = 5.05m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000255,
                                charItemCode        = "PC420310",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINFORCEMENT REAR BUMPER",
                                varModel            = "LM CC#3",
                                decQtyOnHand        = 41,
                                decListPrice        = 13.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000256,
                                charItemCode        = "PC420311",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "NUT,RR STEP CYL",
                                varModel            = "M27 ALL",
                                decQtyOnHand        = 12,
                                decListPrice        = 12.40m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000251,
                                charItemCode        = "PC420312",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINF,RR BUMPER",
                                varModel            = "M24 UK",
                                decQtyOnHand        = 30,
                                decListPrice        = 6673.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000252,
                                charItemCode        = "PC420313",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "GARNISH LICENCE",
                                varModel            = "M21 AUSTRALIA",
                                decQtyOnHand        = 20,
                                decListPrice        = 44443.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000253,
                                charItemCode        = "PC420314",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "SPACER B KIT ss",
                                varModel            = "PF41V6 xx",
                                decQtyOnHand        = 5,
                                decListPrice        = 43.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000254,
                                charItemCode        = "PC420315",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "BRACKET B",
                                varModel            = "PF41V6",
                                decQtyOnHand        = 85,
                                decListPrice        = 5.05m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000255,
                                charItemCode        = "PC420316",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINFORCEMENT REAR BUMPER",
                                varModel            = "LM CC#3",
                                decQtyOnHand        = 41,
                                decListPrice        = 13.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000256,
                                charItemCode        = "PC420317",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "NUT,RR STEP CYL",
                                varModel            = "M27 ALL",
                                decQtyOnHand        = 12,
                                decListPrice        = 12.40m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000252,
                                charItemCode        = "PC420313",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "GARNISH LICENCE",
                                varModel            = "M21 AUSTRALIA",
                                decQtyOnHand        = 20,
                                decListPrice        = 44443.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000253,
                                charItemCode        = "PC420314",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "SPACER B KIT ss",
                                varModel            = "PF41V6 xx",
                                decQtyOnHand        = 5,
                                decListPrice        = 43.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000254,
                                charItemCode        = "PC420315",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "BRACKET B",
                                varModel            = "PF41V6",
                                decQtyOnHand        = 85,
                                decListPrice        = 5.05m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000255,
                                charItemCode        = "PC420316",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "REINFORCEMENT REAR BUMPER",
                                varModel            = "LM CC#3",
                                decQtyOnHand        = 41,
                                decListPrice        = 13.45m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000256,
                                charItemCode        = "PC420317",
                                varBrandNm          = "OTH",
                                blnContainImg       = false,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "NUT,RR STEP CYL",
                                varModel            = "M27 ALL",
                                decQtyOnHand        = 12,
                                decListPrice        = 12.40m,
                            },
                            new InventoryListingOutputModel
                            {
                                intInvID            = 10000257,
                                charItemCode        = "PC420318",
                                varBrandNm          = "OTH",
                                blnContainImg       = true,
                                varImgUrl           = "https://images.example/Images/Upload/frmStock/YBpnIhGf5C5dbJviMO0w.jpg",
                                varDesc             = "BOLT(M 10) CUL",
                                varModel            = "M27",
                                decQtyOnHand        = 7,
                                decListPrice        = 123.45m,
                            }
                        };

                        // Demo data has no server total, so the first item carries the list's own
                        // length. ItemCount then equals Items.Count, which keeps load on demand
                        // off.
                        mdlDemoInventories.FirstOrDefault().intRecordCount = mdlDemoInventories.Count;

                        ItemCount = mdlDemoInventories.Count;
                        Items.AddRange(mdlDemoInventories);
                    }
                    else if (IsOfflineMode)
                    {
                        // Offline mode runs a COUNT query first, which supplies the total that the
                        // online API would return in intRecordCount. The first row is then stamped
                        // with that total, matching the online shape.
                        long intCount = await GetOfflineInventoryCountAsync();
                        if (intCount > 0)
                        { 
                            List<InventoryListingOutputModel> mdlInventoryList = await GetOfflineInventoryAsync();
                            if (!mdlInventoryList.IsNullOrEmpty())
                            {
                                mdlInventoryList.FirstOrDefault().intRecordCount = intCount;
                                ItemCount = intCount;
                                Items.AddRange(mdlInventoryList);
                            }
                        }
                    }
                    else
                    {
                        // Online search posts the full SearchFilters, including the page number
                        // and keywords. The total comes back in the first item's intRecordCount.
                        List<InventoryListingOutputModel> mdlInventoryList = await ApiHelper.PostAsync<List<InventoryListingOutputModel>>("api/v1.0/Inventory/GetInventoryListing", SearchFilters, null, "", 300);

                        if (!mdlInventoryList.IsNullOrEmpty())
                        {
                            ItemCount = mdlInventoryList.FirstOrDefault().intRecordCount;
                            Items.AddRange(mdlInventoryList);
                        }
                    }
                    UpdateOrderQuantity();
                }
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert("Failed to search for inventory.", e);
                }
                finally
                {
                    // These flags are recomputed even after a failure, so the list never stays in
                    // a searching state and empty results show as empty.
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsItemsEmpty = ItemCount <= 0;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Appends the next page to Items. It does nothing while a search is running, when
        /// everything is already loaded, or in demo mode, because demo data is a single fixed page.
        /// </summary>
        public virtual async Task LoadMoreData()
        {
            if (IsLoadOnDemandEnabled &&
                !IsPageSearching &&
                !AppHelper.IsDemoApp)
            {
                // The page number is advanced before the query and put back on failure. A retry
                // therefore asks for the same page instead of skipping it.
                long lngPreviousPageNo = SearchFilters.intCurrentPageNo;
                try
                {
                    IsPageSearching = true;
                    // The offline LIMIT offset and the API both read this page number. For
                    // example, page 3 with 20 per page reads rows 41 to 60.
                    SearchFilters.intCurrentPageNo++;

                    List<InventoryListingOutputModel> mdlInventoryList;

                    if (IsOfflineMode)
                    {
                        mdlInventoryList = await GetOfflineInventoryAsync();
                    }
                    else
                    {
                        mdlInventoryList = await ApiHelper.PostAsync<List<InventoryListingOutputModel>>("api/v1.0/Inventory/GetInventoryListing", SearchFilters, null, "", 300);
                    }

                    Items.AddRange(mdlInventoryList);
                    UpdateOrderQuantity();
                }
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert("Failed to load more inventory.", e);
                    SearchFilters.intCurrentPageNo = lngPreviousPageNo;
                }
                finally
                {
                    IsLoadOnDemandEnabled = ItemCount > Items.Count;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Resyncs every loaded item with the cart. Items not in the cart are reset to 0. The order
        /// quantity is truncated to an int, so 2.7 shows as 2.
        /// </summary>
        public void RefreshItemCountInCart()
        {
            foreach (InventoryListingOutputModel item in Items)
            {
                CartItemModel cartItem = Cart.Items.Where(x => x.intInvID == item.intInvID)?.FirstOrDefault();

                if (cartItem != null)
                {
                    item.intCountInCart = (int)cartItem.decOrderQty;
                }
                else
                {
                    item.intCountInCart = 0;
                }
            }
        }

        /// <summary>
        /// Only items found in the cart are updated. Counts on other items are left as they are,
        /// unlike RefreshItemCountInCart.
        /// </summary>
        private void UpdateOrderQuantity()
        {
            if (!Cart.Items.IsNullOrEmpty() && !Items.IsNullOrEmpty())
            {
                foreach (CartItemModel cartItem in Cart.Items)
                {
                    InventoryListingOutputModel inventoryItem = Items.Where(x => x.intInvID == cartItem.intInvID)?.FirstOrDefault();

                    if (inventoryItem != null)
                    {
                        // The cast truncates a fractional quantity, so 1.5 becomes 1.
                        inventoryItem.intCountInCart = (int)cartItem.decOrderQty;
                    }
                }
            }
        }

        public override async void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);

                // CartCommand is refreshed around opening the cart so that repeated taps are
                // disabled while the page is busy.
                await CartHelper.OpenCartPage();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        #region Offline Methods

        /// <summary>
        /// Wraps each filter in % for a contains match. A null filter interpolates as an empty
        /// string, giving "%%", which matches every non-null column value.
        /// </summary>
        private List<object> GetFilterArgs()
        {
            return new List<object>
            {
                $"%{SearchFilters.charItemCode}%",
                $"%{SearchFilters.varDesc}%",
                $"%{SearchFilters.varModel}%",
                $"%{SearchFilters.varGrpNm}%",
                $"%{SearchFilters.varBrandNm}%",
                $"%{SearchFilters.varItemTypeNm}%"
            };
        }

        /// <summary>
        /// Counts the offline rows that match the keywords and filters. Only rows not marked
        /// deleted are counted. It returns 0 when the query gives no rows.
        /// </summary>
        private async Task<long> GetOfflineInventoryCountAsync()
        {
            string[] keywordsList = Regex.Split(SearchFilters.varKeywords, " +");
            List<object> lstArgs = new List<object>();
            // Builds an OR group with one LIKE per space-separated keyword. "rear bumper" gives
            // "AND (varFullKeywords LIKE ? OR varFullKeywords LIKE ? ) " with arguments "%rear%"
            // and "%bumper%". Runs of spaces count as one, so no empty term matches every row. An
            // empty keyword string splits to one empty entry, which becomes "%%".
            string strKeywords = "AND (";

            foreach (string keyword in keywordsList)
            {
                strKeywords += "varFullKeywords LIKE ? OR ";
                lstArgs.Add($"%{keyword}%");
            }
            // Drops the trailing "OR " (3 characters) left by the loop and keeps the space before
            // the closing bracket.
            strKeywords = strKeywords.Substring(0, strKeywords.Length - 3) + ") ";
            // The argument order must match the placeholder order in the SQL: the keyword
            // arguments first, then the six filter arguments in the same order as the six AND
            // clauses.
            lstArgs.AddRange(GetFilterArgs());

            List<RecordCount> mdlRecordCount = await OfflineDataHelper.SharedOfflineQueryAsync<RecordCount>($"SELECT COUNT(*) AS intRecordCount\n" +
                                                                                                            $"FROM mvwInv_StockForOfflineTbl\n" +
                                                                                                            $"WHERE\n" +
                                                                                                            $"blnIsDelete LIKE 'FALSE'\n" +
                                                                                                            $"{strKeywords}" +
                                                                                                            $"AND charItemCode LIKE ?\n" +
                                                                                                            $"AND varFullDesc LIKE ?\n" +
                                                                                                            $"AND varFullModel LIKE ?\n" +
                                                                                                            $"AND varGrpNmForDisplay LIKE ?\n" +
                                                                                                            $"AND varBrandNmForDisplay LIKE ?\n" +
                                                                                                            $"AND varItemTypeNmForDisplay LIKE ?", lstArgs.ToArray());

            if (mdlRecordCount != null && mdlRecordCount.Count > 0)
            {
                return mdlRecordCount.FirstOrDefault().intRecordCount;
            }

            return 0;
        }

        /// <summary>
        /// Reads one page of offline rows. With no keywords and no filter applied, it uses a
        /// simpler query that has no arguments. Otherwise it applies the same keyword and filter
        /// clauses as the count query and orders the rows by item code.
        /// </summary>
        private async Task<List<InventoryListingOutputModel>> GetOfflineInventoryAsync()
        {
            string strQuery;
            List<object> lstArgs = new List<object>();

            if (string.IsNullOrWhiteSpace(SearchFilters.varKeywords) && IsFilterApplied == false)
            {
                strQuery = $"SELECT *\n" +
                           $"FROM mvwInv_StockForOfflineTbl s\n" +
                           $"WHERE\n" +
                           $"blnIsDelete LIKE 'FALSE'\n" +
                           $"AND intInvID NOT LIKE '1'\n" +
                           $"LIMIT {(SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage}, {SearchFilters.intCountPerPage}";
            }
            else
            {
                string[] keywordsList = Regex.Split(SearchFilters.varKeywords, " +");
                string strKeywords = "AND (";

                foreach (string keyword in keywordsList)
                {
                    strKeywords += "varFullKeywords LIKE ? OR ";
                    lstArgs.Add($"%{keyword}%");
                }
                strKeywords = strKeywords.Substring(0, strKeywords.Length - 3) + ") ";
                lstArgs.AddRange(GetFilterArgs());

                // Placeholders are bound in lstArgs order: keywords first, then the six filters in
                // the order of the AND clauses below.
                strQuery = $"SELECT *\n" +
                           $"FROM mvwInv_StockForOfflineTbl \n" +
                           $"WHERE\n" +
                           $"blnIsDelete LIKE 'FALSE'\n" +
                           $"{strKeywords}" +
                           $"AND intInvID NOT LIKE '1'\n" +
                           $"AND charItemCode LIKE ?\n" +
                           $"AND varFullDesc LIKE ?\n" +
                           $"AND varFullModel LIKE ?\n" +
                           $"AND varGrpNmForDisplay LIKE ?\n" +
                           $"AND varBrandNmForDisplay LIKE ?\n" +
                           $"AND varItemTypeNmForDisplay LIKE ?\n" +
                           $"ORDER BY charItemCode\n" +
                           $"LIMIT {(SearchFilters.intCurrentPageNo - 1) * SearchFilters.intCountPerPage}, {SearchFilters.intCountPerPage}";
            }

            return await OfflineDataHelper.SharedOfflineQueryAsync<InventoryListingOutputModel>(strQuery, lstArgs.ToArray());

        }

        #endregion

        #endregion
    }
}
