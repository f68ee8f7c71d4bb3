/*
 * Lists customer aging rows with a paged search and load-more. Search resets to page 1 and fetches
 * either the first server page or a fixed demo set. ReportsCount keeps the server's total rather
 * than the number of rows loaded, and comparing the two decides whether LoadMoreData may fetch
 * another page. Search and LoadMoreData share IsPageSearching as a guard and mutate the same
 * SearchFilters page number. Selecting a row navigates to the customer aging page, then clears the
 * selection.
 */
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels.CustomerAgingReport
{
    class CustomerAgingReportListingPageViewModel : SearchPageViewModelBase
    {
        #region Data
        private bool _isLoadOnDemandEnabled;
        /// <summary>
        /// One filter object is reused across searches. Its page number and keywords are changed in
        /// place before each request.
        /// </summary>
        private CustomerAgingReportInputModel _searchFilters = new CustomerAgingReportInputModel();
        private CustomerAgingReportOutputModel _selectedReport;
        private ObservableCollection<CustomerAgingReportOutputModel> reports = new ObservableCollection<CustomerAgingReportOutputModel>();
        private long _reportCount;
        private bool _isReportsEmpty;
        #endregion

        #region Getter/ Setter

        /// <summary>
        /// The cart is read from CartHelper on every get, so the binding sees whatever cart is
        /// current.
        /// </summary>
        public Daltelor.APSMobile.Models.CartModel Cart { get => CartHelper.CurrentCart; }

        public bool IsProMode { get => AppHelper.CurrentApp.bitIsPro; }

        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }

        public CustomerAgingReportOutputModel SelectedReport
        {
            get => _selectedReport;
            set
            {
                // Setting a non-null row starts navigation from inside the setter.
                SetProperty(ref _selectedReport, value);

                // OnViewReportCommand resets the selection to null in its finally block, and this
                // check stops that reset from navigating again.
                if (SelectedReport != null)
                {
                    // The command is async void, so the setter returns before navigation
                    // completes.
                    OnViewReportCommand(SelectedReport);
                }
            }
        }

        public CustomerAgingReportInputModel SearchFilters
        {
            get => _searchFilters;
            set => SetProperty(ref _searchFilters, value);
        }

        public ObservableCollection<CustomerAgingReportOutputModel> Reports
        {
            get => reports;
            set
            {
                SetProperty(ref reports, value);
                // Replacing the collection sets the count to its size, or 0 for null. Search later
                // overwrites this with the server total.
                ReportsCount = reports?.Count ?? 0;
            }
        }

        /// <summary>
        /// After a server search this holds the total record count reported by the server, not the
        /// number of rows in Reports.
        /// </summary>
        public long ReportsCount
        {
            get => _reportCount;
            set => SetProperty(ref _reportCount, value);
        }

        public bool IsReportsEmpty
        {
            get => _isReportsEmpty;
            set => SetProperty(ref _isReportsEmpty, value);
        }
        #endregion

        public CustomerAgingReportListingPageViewModel()
        {
            InitPreset();
        }
        private void InitPreset()
        {
            // The cart's visibility follows pro mode, which is read once at construction.
            this.IsCartVisible = IsProMode;
        }
        /// <summary>
        /// Runs when a row is selected. It maps the row onto the customer aging page's view model
        /// and always clears the busy state and the selection afterwards.
        /// </summary>
        private async void OnViewReportCommand(CustomerAgingReportOutputModel mdlSelected)
        {
            try
            {
                this.IsPageBusy = true;
                // CartCommand's can-execute is re-evaluated after each busy change, both here and
                // in the finally block.
                CommandHelper.RefreshCommandCanExecute(CartCommand);

                // View Customer Aging Report
                var page = await (DependencyService.Get<INavigationService>().NavigateToAsync<CustomerAgingPageViewModel>(true, true));
                // If the page's binding context is not a CustomerAgingPageViewModel, nothing is
                // passed to it.
                var vm = page.BindingContext as CustomerAgingPageViewModel;
                if (vm != null)
                {
                    // The aging row is mapped into a customer listing model. The office phone is
                    // then copied separately onto AgingVM.
                    vm.Customer = ModelHelper.MapToObject<CustomerAgingReportOutputModel, CustomerListingOutputModel>(mdlSelected);
                    vm.AgingVM.varOfficePhone = mdlSelected.varOfficePhone;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to view Customer Aging.", ex);
            }
            finally
            {
                // Clearing the selection goes back through the setter, where the null check skips
                // navigation.
                SelectedReport = null;
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        public override async void OnCartCommand()
        {
            try
            {
                this.IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
                await CartHelper.OpenCartPage();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand);
            }
        }

        protected override async void OnSearchCommand()
        {
            await Search();
        }

        /// <summary>
        /// Starts a fresh search from page 1, replacing everything loaded before.
        /// </summary>
        public async Task Search()
        {
            // A call made while a search or load-more is running does nothing.
            if (!this.IsPageSearching)
            {
                this.IsPageSearching = true;
                // Load-on-demand is switched off during the reset so LoadMoreData cannot run
                // against the half-cleared list.
                this.IsLoadOnDemandEnabled = false;

                IsReportsEmpty = false;
                Reports.Clear();
                ReportsCount = 0;
                SearchFilters.intCurrentPageNo = 1;
                // Leading and trailing spaces are trimmed from the keywords before they are sent.
                SearchFilters.varKeywords = this.SearchText.Trim();

                try
                {
                    // The demo has eight fixed rows and sets the count to 8. Because 8 > 8 is
                    // false, load-more stays off.
                    if (AppHelper.IsDemoApp)
                    {
                        var items = new ObservableItemCollection<CustomerAgingReportOutputModel>
                        {
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "ALPHA CREW",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "A0001",
                            },
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "NORTHWIND SUPPLIES CO.",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "A016",
                            },
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "SWIFT FLEET CO",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "A00012",
                            },
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "CONTOSO MOTOR SPARES",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "B008",
                            },
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "ALPHA CREW",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "A0001",
                            },
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "NORTHWIND SUPPLIES CO.",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "A016",
                            },
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "SWIFT FLEET CO",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "A00012",
                            },
                            new CustomerAgingReportOutputModel()
                            {
                                varCustShortNm = "CONTOSO MOTOR SPARES",
                                varSalMan = "Sam Lee",
                                decTTLChqAmt = (decimal)20000.00,
                                decTotalDueAmt = (decimal)100000.00,
                                decSubTotal = (decimal)200000.00,
                                varDueMth = "2",
                                charRef = "B008",
                            }
                        };

                        ReportsCount = items.Count;
                        Reports.AddRange(items);
                    }
                    else
                    {
                        List<CustomerAgingReportOutputModel> list = await ApiHelper.PostAsync<List<CustomerAgingReportOutputModel>>("api/v1.0/Customer/GetCustomerAgingReport", SearchFilters);

                        // A null or empty result leaves ReportsCount at 0, so the finally block
                        // marks the list empty.
                        if (!list.IsNullOrEmpty())
                        {
                            Reports.AddRange(list);
                            // The first row's intRecordCount is taken as the total across all
                            // pages. Later pages added by LoadMoreData do not change it.
                            ReportsCount = list.FirstOrDefault().intRecordCount;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to search for Customer Aging Reports.", ex);
                }
                finally
                {
                    // More pages remain while the server total exceeds the rows loaded. Example:
                    // total 45 with 20 loaded enables it.
                    this.IsLoadOnDemandEnabled = ReportsCount > Reports.Count;
                    // The list is shown as empty only when the total is 0. This also happens after
                    // a failed search, because the count was reset to 0 before the try.
                    IsReportsEmpty = ReportsCount <= 0;
                    this.IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// Appends the next server page while the server total exceeds the rows already loaded and
        /// no search is running.
        /// </summary>
        public async Task LoadMoreData()
        {
            if (IsLoadOnDemandEnabled && !this.IsPageSearching)
            {
                // The demo set is complete after Search, so there is nothing to load.
                if (AppHelper.IsDemoApp)
                { }
                else
                {
                    // The current page number is saved so a failed request can restore it.
                    long lastPageNo = SearchFilters.intCurrentPageNo;
                    try
                    {
                        this.IsPageSearching = true;
                        // The page number moves forward before the request, for example from 1 to
                        // 2, so the server returns the following slice.
                        SearchFilters.intCurrentPageNo += 1;

                        var list = await ApiHelper.PostAsync<List<CustomerAgingReportOutputModel>>("api/v1.0/Customer/GetCustomerAgingReport", SearchFilters);
                        Reports.AddRange(list);
                    }
                    catch (Exception ex)
                    {
                        ErrorHelper.LogAndAlert("Failed to load more Customer Aging Reports.", ex);
                        // Restoring the page number makes the next attempt ask for the same page
                        // again instead of skipping it.
                        SearchFilters.intCurrentPageNo = lastPageNo;
                    }
                    finally
                    {
                        // Paging stops once the loaded rows reach the total from the search.
                        this.IsLoadOnDemandEnabled = ReportsCount > Reports.Count;
                        this.IsPageSearching = false;
                    }
                }
            }
        }
    }
}
