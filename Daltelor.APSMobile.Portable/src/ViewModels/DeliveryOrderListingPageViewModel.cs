/*
 * Backs a paged delivery order list. Search resets to page 1 and fills Delivery_Orders from a
 * fixed demo list or the GetDeliveryOrderListing API. LoadMoreData appends further API pages while
 * DeliveryOrderCount, the total reported on the first row, exceeds the loaded count. In offline
 * mode no source is queried, so the list stays empty, and the constructor hides the filter, the
 * cart and other commands. IsPageSearching keeps searches and page loads from overlapping. Picking
 * a row opens the details page with the order and any linked invoice memo.
 */
using Daltelor.APSMobile.Portable.Data;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Extensions;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class DeliveryOrderListingPageViewModel : SearchPageViewModelBase
    {
        #region Fields

        private DeliveryOrderListingInputModel _searchFilters = new DeliveryOrderListingInputModel();

        private ObservableCollection<DeliveryOrderListingOutputModel> _delivery_Orders = new ObservableCollection<DeliveryOrderListingOutputModel>();

        private DeliveryOrderListingFilterPage _filterPage = null;

        private DeliveryOrderListingOutputModel _selectedDeliveryOrder = null;

        private bool _isLoadOnDemandEnabled = false;

        /// <summary>
        /// Total number of matching records reported by the source, not the number loaded.
        /// </summary>
        private long _deliveryOrderCount = 0;

        private bool _isDeliveryOrdersEmpty = false;

        #endregion

        #region Properties

        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        public DeliveryOrderListingFilterPage FilterPage
        {
            get => _filterPage;
            set => SetProperty(ref _filterPage, value);
        }

        /// <summary>
        /// Selecting a non-null order opens its details; the handler sets this back to null
        /// afterwards, which skips navigation and lets the same row be picked again.
        /// </summary>
        public DeliveryOrderListingOutputModel SelectedDeliveryOrder
        {
            get => _selectedDeliveryOrder;
            set
            {
                SetProperty(ref _selectedDeliveryOrder, value);

                if (SelectedDeliveryOrder != null)
                {
                    OnViewDeliveryOrderDetailsCommand(SelectedDeliveryOrder);
                }
            }
        }

        public DeliveryOrderListingInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        /// <summary>
        /// Assigning a whole collection derives the total from the first item's intRecordCount;
        /// Search and LoadMoreData change the collection in place and set the flags themselves.
        /// </summary>
        public ObservableCollection<DeliveryOrderListingOutputModel> Delivery_Orders
        {
            get => _delivery_Orders;
            set
            {
                SetProperty(ref _delivery_Orders, value);

                if (value != null && value.Count > 0)
                {
                    DeliveryOrderCount = value.FirstOrDefault().intRecordCount;
                    IsDeliveryOrdersEmpty = false;
                    IsLoadOnDemandEnabled = DeliveryOrderCount > Delivery_Orders.Count;
                }
                else
                {
                    DeliveryOrderCount = 0;
                    IsDeliveryOrdersEmpty = true;
                    IsLoadOnDemandEnabled = false;
                }
            }
        }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public long DeliveryOrderCount
        {
            get => _deliveryOrderCount;
            set => SetProperty(ref _deliveryOrderCount, value);
        }

        public bool IsDeliveryOrdersEmpty
        {
            get => _isDeliveryOrdersEmpty;
            set => SetProperty(ref _isDeliveryOrdersEmpty, value);
        }
        #endregion

        #region Constructors

        public DeliveryOrderListingPageViewModel()
        {
            InitPreset();
            InitCommands();
        }

        #endregion

        #region Methods

        private void InitPreset()
        {
            // Offline, the filter command is removed, commands are hidden, the cart is hidden and
            // the filter flag is cleared; online, each keeps the base class value.
            FilterCommand = IsOfflineMode == false ? FilterCommand : null;
            HideCommands = IsOfflineMode == false ? HideCommands : true;
            IsCartVisible = IsOfflineMode == false ? IsCartVisible : false;
            IsFilterApplied = IsOfflineMode == false ? IsFilterApplied : false;
        }

        #endregion

        #region Command

        protected override async void OnSearchCommand()
        {
            await Search();
        }

        protected override async void OnSearchbarCompletedCommand()
        {
            SearchFilters.varSearchKey = (string)SearchText;
            await Search();
        }

        private async void OnViewDeliveryOrderDetailsCommand(DeliveryOrderListingOutputModel mdlSelected)
        {
            try
            {
                IsPageBusy = true;

                // Only the filter command is re-queried, so it re-checks CanExecute during
                // navigation.
                CommandHelper.RefreshCommandCanExecute(FilterCommand);

                if ((await DependencyService.Get<INavigationService>().NavigateToAsync<DeliveryOrderDetailsPageViewModel>()).BindingContext is DeliveryOrderDetailsPageViewModel viewModel)
                {
                    viewModel.DeliveryOrder = mdlSelected;

                    // The invoice is looked up by delivery id after the order is assigned; when
                    // none is found, the memo keeps its existing values.
                    DeliveryOrderInvoice invoice = viewModel.GetDeliveryOrderInvoice(mdlSelected.intDelvID);

                    if (invoice != null)
                    {
                        viewModel.InvoiceMemo.intSalesOrdID = invoice.intSalesOrdID;
                        viewModel.InvoiceMemo.varRemark = invoice.varRemark;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Delivery Order Details.", ex);
            }
            finally
            {
                // Clearing the selection runs the setter with null, which skips navigation and
                // deselects the row.
                SelectedDeliveryOrder = null;
                IsPageBusy = false;

                CommandHelper.RefreshCommandCanExecute(FilterCommand);
            }
        }

        /// <summary>
        /// Restarts from page 1; a call is ignored while another search or page load is running.
        /// </summary>
        public virtual async Task Search()
        {
            if (IsPageSearching == false)
            {
                IsPageSearching = true;

                IsLoadOnDemandEnabled = false;

                // Cleared up front so a failed search shows an empty list rather than stale rows.
                Delivery_Orders.Clear();
                DeliveryOrderCount = 0;
                IsDeliveryOrdersEmpty = false;

                SearchFilters.intCurrentPageNo = 1;
                SearchFilters.varSearchKey = SearchText;

                try
                {
                    // In the demo app, three fixed orders are used whatever the search key or
                    // filters.
                    if (AppHelper.IsDemoApp == true)
                    {
                        ObservableCollection<DeliveryOrderListingOutputModel> tmpDeliveryOrders = new ObservableCollection<DeliveryOrderListingOutputModel>()
                        {
                            new DeliveryOrderListingOutputModel()
                            {
                                varCustShortNm = "ALPHA CAR WORKS",
                                varRecord = "DO-000347",
                                varRefNo = "0001305",
                                varStatus = "POSTED",
                                datDelvDate = new DateTime(2020, 08, 01),
                                decNetTotalAmt = 24699.20M
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                varCustShortNm = "BETA SPARES HOUSE",
                                varRecord = "DO-008123",
                                varRefNo = "0001291",
                                varStatus = "POSTED",
                                datDelvDate = new DateTime(2020, 07, 01),
                                decNetTotalAmt = 13359.20M
                            },
                            new DeliveryOrderListingOutputModel()
                            {
                                varCustShortNm = "DELTA VEHICLE SALES",
                                varRecord = "DO-000350",
                                varRefNo = "",
                                varStatus = "POSTED",
                                datDelvDate = new DateTime(2020, 08, 07),
                                decNetTotalAmt = 59332.00M
                            }
                        };

                        if (!tmpDeliveryOrders.IsNullOrEmpty())
                        {
                            Delivery_Orders.AddRange(tmpDeliveryOrders);
                            // The first row carries the total, here 3, equal to the rows loaded,
                            // so load on demand ends up disabled.
                            tmpDeliveryOrders.FirstOrDefault().intRecordCount = tmpDeliveryOrders.Count;
                            DeliveryOrderCount = tmpDeliveryOrders.Count;
                        }
                    }
                    else if (IsOfflineMode == false)
                    {
                        // The API applies filters and paging and reports the overall total on the
                        // first row.
                        var tmpDeliveryOrders = await ApiHelper.PostAsync<List<DeliveryOrderListingOutputModel>>("api/Sal_DeliveryOrder/GetDeliveryOrderListing", SearchFilters);

                        if (!tmpDeliveryOrders.IsNullOrEmpty())
                        {
                            Delivery_Orders.AddRange(tmpDeliveryOrders);
                            DeliveryOrderCount = tmpDeliveryOrders.FirstOrDefault().intRecordCount;
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert("Failed to search for delivery orders.", e);
                }
                finally
                {
                    // For example, a total of 45 with 20 loaded enables load on demand; a failure
                    // leaves the total at 0, which disables it and shows the empty state.
                    IsLoadOnDemandEnabled = DeliveryOrderCount > Delivery_Orders.Count;
                    IsDeliveryOrdersEmpty = DeliveryOrderCount <= 0;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Appends the next API page; offline and demo lists never reach the request because their
        /// totals never exceed what Search loaded.
        /// </summary>
        public virtual async Task LoadMoreData()
        {
            if (IsLoadOnDemandEnabled == true && IsPageSearching == false)
            {
                try
                {
                    // If the request throws, this HUD is dismissed in the catch block. As in the
                    // customer list, the page number is rolled back on failure, so the next scroll
                    // retries the failed page.
                    await Task.Run(() => DependencyService.Get<IHUDService>().Show("Loading More Data..", -1, MaskType.Black));

                    // Set before the increment, so the catch can tell whether the page number was
                    // advanced; a failure while showing the HUD leaves the page unchanged.
                    IsPageSearching = true;

                    SearchFilters.intCurrentPageNo++;

                    Delivery_Orders.AddRange(await ApiHelper.PostAsync<List<DeliveryOrderListingOutputModel>>("api/Sal_DeliveryOrder/GetDeliveryOrderListing", SearchFilters));

                    DependencyService.Get<IHUDService>().Dismiss();
                }
                catch (Exception ex)
                {
                    if (IsPageSearching == true)
                    {
                        SearchFilters.intCurrentPageNo--;
                    }

                    DependencyService.Get<IHUDService>().Dismiss();

                    ErrorHelper.LogAndAlert("Failed to load more delivery orders.", ex);
                }
                finally
                {
                    // A failed load keeps the total, so load on demand stays enabled and the next
                    // scroll tries again.
                    IsLoadOnDemandEnabled = DeliveryOrderCount > Delivery_Orders.Count;
                    IsPageSearching = false;
                }
            }
        }

        #endregion
    }
}
