/*
 * Lists network approval requests with server-side paging. Search clears the list and fetches page
 * one using SearchFilters plus the trimmed search text. LoadMoreData then appends following pages
 * while the total count reported on the first result row exceeds what is loaded. In the demo app,
 * Search fills nine sample rows instead and no further pages load. Selecting a row routes it by
 * status: pending rows open a details page and other rows show an alert, and both handlers clear
 * the selection afterwards. IsPageSearching keeps searches and page loads from overlapping, while
 * IsPageBusy with command refreshes guards navigation and the cart.
 */
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class NetworkApprovalListingPageViewModel : SearchPageViewModelBase
    {
        #region ThisPage

        /// <summary>
        /// Read through on every access, so it always reflects whatever cart CartHelper currently
        /// holds.
        /// </summary>
        public CartModel Cart => CartHelper.CurrentCart;

        #endregion
        #region Field

        /// <summary>
        /// True while the server reports more rows than Source holds; Search and LoadMoreData
        /// recompute it in finally, and LoadMoreData does nothing while it is false.
        /// </summary>
        private bool _isLoadOnDemandEnabled;

        #endregion
        #region Propert

        /// <summary>
        /// Popup shown by the filter command; it must be assigned through FilterPage before that
        /// command runs.
        /// </summary>
        private Rg.Plugins.Popup.Pages.PopupPage _filterPage;
        /// <summary>
        /// Request body for both search and load-more. Search resets only the page number and
        /// search key, and LoadMoreData only advances the page number, so other filter values carry
        /// over between searches.
        /// </summary>
        private NetworkApprovalListingInputModel _searchFilters = new NetworkApprovalListingInputModel();
        private NetworkApprovalListingOutputModel _SelectedItem;
        private ObservableCollection<NetworkApprovalListingOutputModel> _source = new ObservableCollection<NetworkApprovalListingOutputModel>();
        /// <summary>
        /// Total row count reported by the server, not the number of rows loaded; it is compared
        /// with Source.Count to decide whether more pages exist.
        /// </summary>
        private long _itemCount;
        private bool _isSourceEmpty;

        // Page
        public bool IsLoadOnDemandEnabled { get { return _isLoadOnDemandEnabled; } set { SetProperty(ref _isLoadOnDemandEnabled, value); } }
        public PopupPage FilterPage { get { return _filterPage; } set { SetProperty(ref _filterPage, value); } }

        // Filters
        public NetworkApprovalListingInputModel SearchFilters { get { return _searchFilters; } set { SetProperty(ref _searchFilters, value); } }

        /// <summary>
        /// Setting a row triggers navigation at once: a status of PENDING in any letter case opens
        /// the details page, any other status shows the reason alert, and null does nothing.
        /// </summary>
        public NetworkApprovalListingOutputModel SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                SetProperty(ref _SelectedItem, value);
                if (SelectedItem != null && SelectedItem.varStatus.ToUpper() == "PENDING")
                {
                    // Both handlers set SelectedItem back to null when done, which re-enters this
                    // setter and takes neither branch.
                    OnViewNetworkApprovalDetailsCommand();
                }
                else if(SelectedItem != null)
                {
                  OnViewReasonCommand();
                }
                
            }
        }


        // Source
        public ObservableCollection<NetworkApprovalListingOutputModel> Source
        {
            get
            {
                return _source;
            }
            set
            {
                SetProperty(ref _source, value);
                // Only assigning a whole new collection updates ItemCount here; Search and
                // LoadMoreData change the existing collection in place and set ItemCount
                // themselves.
                ItemCount = _source?.Count ?? 0;
            }
        }
        public long ItemCount { get { return _itemCount; } set { SetProperty(ref _itemCount, value); } }
        public bool IsSourceEmpty { get { return _isSourceEmpty; } set { SetProperty(ref _isSourceEmpty, value); } }

        #endregion


        public NetworkApprovalListingPageViewModel()
        {

        }

        #region Event

        protected async override void OnSearchCommand()
        {
            // The search button and search-bar completion run the same search, which ignores the
            // call if a fetch is already running.
            await Search();
        }

        protected async override void OnSearchbarCompletedCommand()
        {
            await Search();
        }

        #endregion
        #region Command

        public async override void OnFilterCommand()
        {
            // Refreshes the popup's filter values before showing it, when its view model is of the
            // expected type.
            if (_filterPage.BindingContext is NetworkApprovalListingFilterPageViewModel vm)
                vm.LoadFilters();

            await PopupNavigation.Instance.PushAsync(_filterPage, true);
        }

        #endregion
        #region Function/Method

        /// <summary>
        /// Starts a fresh query. The guard drops calls made while a search or load-more is running
        /// instead of queuing them.
        /// </summary>
        public async Task Search()
        {
            if (IsPageSearching == false)
            {
                IsPageSearching = true;
                // Turns load-more off and empties the list first, so the view shows no rows from
                // the previous query while this one runs.
                IsLoadOnDemandEnabled = false;
                IsSourceEmpty = false;
                ItemCount = 0;
                Source.Clear();
                // A new query always starts from page one; LoadMoreData increments from here.
                SearchFilters.intCurrentPageNo = 1;
                // SearchText is trimmed, so "  abc " is sent as "abc".
                SearchFilters.varSearchKey = SearchText.Trim();

                try
                {
                    if (AppHelper.IsDemoApp)
                    {
                        // Demo data: nine fixed rows built locally, with no server call.
                        ObservableItemCollection<NetworkApprovalListingOutputModel> result = new ObservableItemCollection<NetworkApprovalListingOutputModel>()
                        {
                            new NetworkApprovalListingOutputModel()
                            {
                            intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Should be Pending",
                            charSuppType="CR",
                            blnIsApproved="False",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO"
                            },
                            new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Should be Approved",
                            charSuppType="CR",
                            blnIsApproved="True",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO",
                            varApproveReason="dlajl"
                            },new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Should be Pending",
                            charSuppType="CR",
                            blnIsApproved="True",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO"
                            },new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Should be Rejected",
                            charSuppType="CR",
                            blnIsApproved="True",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO",
                            blnIsDelete="True"
                            },
                            new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Sample Supplier Co",
                            charSuppType="CR",
                            blnIsApproved="True",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO"
                            },
                            new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Sample Supplier Co",
                            charSuppType="CR",
                            blnIsApproved="False",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO"
                            },new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Sample Supplier Co",
                            charSuppType="CR",
                            blnIsApproved="True",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO"
                            },new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Sample Supplier Co",
                            charSuppType="CR",
                            blnIsApproved="False",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO"
                            },new NetworkApprovalListingOutputModel()
                            {
                                intNetAppID=1,
                            varTrxNo="SI1911/0012",
                            charRef="G001",
                            intCustID=220,
                            varCustNm="Sample Customer(CR)",
                            charCustType="CR",
                            intSuppID=4,
                            varSuppNm="Sample Supplier Co",
                            charSuppType="CR",
                            blnIsApproved="False",
                            varRequestReason="Some reasons",
                            dtCreatedDate=DateTime.Now,
                            varShortNm="DO"
                            }
                        };
                        // The record count lives on the first row, as it does in server results.
                        // Here it becomes 9, so ItemCount equals Source.Count and load-more stays
                        // off.
                        result.FirstOrDefault().intRecordCount = result.Count;
                        ItemCount = result.Count;
                        Source.AddRange(result);
                    }
                    else
                    {
                        // Only the filters are sent; the page number and search key were set
                        // above.
                        var outputModel = await ApiHelper.PostAsync<List<NetworkApprovalListingOutputModel>>("api/v1.0/NetworkApproval/GetNetworkApprovalListing", SearchFilters);

                        if (outputModel.IsNullOrEmpty() == false)
                        {
                            // The server's total across all pages is read from the first row, e.g.
                            // a total of 45 with 20 rows returned leaves 25 for LoadMoreData. A
                            // null or empty result leaves ItemCount at 0.
                            ItemCount = outputModel.FirstOrDefault().intRecordCount;
                            Source.AddRange(outputModel);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Rows added before a failure stay in the list, and the finally block still
                    // computes the flags from them.
                    ErrorHelper.LogAndAlert("Failed to search for listing.", ex);
                }
                finally
                {
                    // Runs after errors too, so the flags follow ItemCount and Source; with
                    // ItemCount 0 the list shows as empty and load-more is off.
                    IsLoadOnDemandEnabled = ItemCount > Source.Count;
                    IsSourceEmpty = ItemCount <= 0;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Appends the next page only when the server has more rows, no other fetch is running and
        /// the app is not the demo app.
        /// </summary>
        public async Task LoadMoreData()
        {
            if (IsLoadOnDemandEnabled && IsPageSearching == false && AppHelper.IsDemoApp == false)
            {
                // Kept so that a failed request can restore the page number, and the next attempt
                // asks for the same page again.
                long lastPageNo = SearchFilters.intCurrentPageNo;
                try
                {
                    IsPageSearching = true;
                    // Advanced before the post so the request asks for the following page, e.g.
                    // page 2 after the first search.
                    SearchFilters.intCurrentPageNo++;

                    var outputModel = await ApiHelper.PostAsync<List<NetworkApprovalListingOutputModel>>("api/v1.0/NetworkApproval/GetNetworkApprovalListing", SearchFilters);
                    // ItemCount stays at the total from Search; only Source grows.
                    Source.AddRange(outputModel);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to load more.", ex);
                    SearchFilters.intCurrentPageNo = lastPageNo;
                }
                finally
                {
                    // Once Source.Count reaches ItemCount this turns false, and further calls do
                    // nothing until the next Search.
                    IsLoadOnDemandEnabled = ItemCount > Source.Count;
                    IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Opens the details page for the selected pending row; it is called from the SelectedItem
        /// setter.
        /// </summary>
        private async void OnViewNetworkApprovalDetailsCommand()
        {
            try
            {
                IsPageBusy = true;
                // Re-evaluates the page's commands after setting the busy flag, so they reflect it
                // while navigation is in progress.
                CommandHelper.RefreshCommandCanExecute(BackCommand, CartCommand, FilterCommand, EditCommand, SearchCommand, NewCommand);

                // Navigation returns the created page, and its view model receives the row
                // afterwards.
                var page = await Xamarin.Forms.DependencyService.Get<INavigationService>().NavigateToAsync<APSMobile.Portable.ViewModels.Details.NetworkApproval.NetworkApprovalDetailsPageViewModel>(true, true);

                if (page.BindingContext is APSMobile.Portable.ViewModels.Details.NetworkApproval.NetworkApprovalDetailsPageViewModel vm)
                {

                    // Must happen before the finally block clears SelectedItem, otherwise the
                    // details view model would receive null.
                    vm.SelectedRequest = SelectedItem;
                }

            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view detail.", ex);
            }
            finally
            {
                IsPageBusy = false;
                // Cleared even when navigation fails, so the list is left with no selection and
                // the same row can be chosen again.
                SelectedItem = null;
                CommandHelper.RefreshCommandCanExecute(BackCommand, CartCommand, FilterCommand, EditCommand, SearchCommand, NewCommand);
            }
        }
        private async void OnViewReasonCommand()
        {
            try
            {
               // The status becomes the alert title and the approval reason becomes its message.
               await Application.Current.MainPage.DisplayAlert(SelectedItem.varStatus, SelectedItem.varApproveReason, "Ok");
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                // Clearing re-enters the setter with null, which does nothing further.
                SelectedItem = null;
            }
        }

        
        /// <summary>
        /// Opens the cart with the same busy-flag and command-refresh pattern as the details
        /// navigation.
        /// </summary>
        public async override void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(BackCommand, CartCommand, FilterCommand, EditCommand, SearchCommand, NewCommand);

                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to open cart.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(BackCommand, CartCommand, FilterCommand, EditCommand, SearchCommand, NewCommand);
            }
        }

        #endregion
    }
}
