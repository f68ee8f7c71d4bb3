/*
 * Loads and holds one customer's ledger card rows from one of three sources: built-in sample rows
 * in the demo app, a local offline query when the current server is an offline server, or a web
 * API otherwise. Setting CustID copies the id into SearchFilters, and both the offline SQL and the
 * API query string read it from there, so CustID has to be set before Search runs. Search will not
 * start again while a search is running, sorts the rows by transaction date, and then recomputes
 * ItemCount and IsItemsEmpty in its finally block. Changes to IsFilterApplied are passed on to an
 * optional parent view model.
 */
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CustomerLedgerCardContentViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// The default dates come from the same FilterHelper calls that the filter page uses for
        /// its presets, so a new content view model and a reset filter page start on the same date
        /// range.
        /// </summary>
        CustomerLedgerCardInputModel _searchFilters = new CustomerLedgerCardInputModel()
        {
            dtTrxDateFrom = Daltelor.APSMobile.Portable.Helper.FilterHelper.GetMonthFrom(6),
            dtTrxDateTo = Daltelor.APSMobile.Portable.Helper.FilterHelper.GetMonthTo(1),
        };

        List<CustomerLedgerCardOutputModel> _items = new List<CustomerLedgerCardOutputModel>();

        long _custID;
        /// <summary>
        /// Starts true so that the empty state holds before the first Search finishes.
        /// </summary>
        bool _isItemsEmpty = true;


        /// <summary>
        /// Optional; when it is set, every change to IsFilterApplied is copied onto it.
        /// </summary>
        PageViewModelBase _parentVM;

        int _itemCount;

        /// <summary>
        /// The setter also writes the id into the current SearchFilters instance. If SearchFilters
        /// is later replaced, the new instance does not carry the id until CustID is set again.
        /// </summary>
        public long CustID { get => _custID; set { SetProperty(ref _custID, value); SearchFilters.intCustID = value; } }
        public PageViewModelBase ParentVM { get => _parentVM; set => SetProperty(ref _parentVM, value); }

        public override bool IsFilterApplied
        {
            get => base.IsFilterApplied;
            // The value is stored here first and then copied to ParentVM; with no parent, only
            // this instance changes.
            set
            {
                base.IsFilterApplied = value;
                if (this.ParentVM != null)
                {
                    this.ParentVM.IsFilterApplied = value;
                }
            }
        }

        public CustomerLedgerCardInputModel SearchFilters { get => _searchFilters; set => SetProperty(ref _searchFilters, value); }

        public List<CustomerLedgerCardOutputModel> Items { get => _items; set => SetProperty(ref _items, value); }
        public int ItemCount { get => _itemCount; set => SetProperty(ref _itemCount, value); }

        public bool IsItemsEmpty { get => _isItemsEmpty; set => SetProperty(ref _isItemsEmpty, value); }

        /// <summary>
        /// An async void wrapper, so callers that are not async can start Search; the caller gets
        /// no signal when it completes.
        /// </summary>
        public virtual async void LoadData()
        {
            await Search();
        }

        public virtual async Task Search()
        {
            // A call made while a search is running returns at once and does not queue another
            // search.
            if (!this.IsPageSearching)
            {
                try
                {
                    this.IsPageSearching = true;
                    // Hides the empty state while loading; the finally block sets it again from
                    // the result.
                    this.IsItemsEmpty = false;
                    this.ItemCount = 0;

                    // Empties the old list in place before a new list replaces it, so anything
                    // still holding the old list sees it cleared. The null check is needed because
                    // the public setter allows Items to be null.
                    this.Items?.Clear();

                    // The demo app gets fixed sample rows and touches neither the network nor the
                    // local database.
                    if (MCore.Helpers.AppHelper.IsDemoApp)
                    {
                        this.Items = new List<CustomerLedgerCardOutputModel>()
                        {
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)14.90,
                                dtTrxDate = new DateTime(1998, 6, 23),
                                varTrxNo = "IV1906/0005",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)35.93,
                                decLedgerAmt = (decimal)35.93,
                                dtTrxDate = new DateTime(1998, 6, 23),
                                varTrxNo = "IV1906/0006",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)55.61,
                                decLedgerAmt = (decimal)55.61,
                                dtTrxDate = new DateTime(1998, 6, 23),
                                varTrxNo = "IV1906/0007",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)123.66,
                                decLedgerAmt = (decimal)123.66,
                                dtTrxDate = new DateTime(1998, 6, 23),
                                varTrxNo = "IV1906/0008",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)2125.48,
                                decLedgerAmt = (decimal)2125.48,
                                dtTrxDate = new DateTime(1998, 6, 26),
                                varTrxNo = "IV1906/0009",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)4373.26,
                                decLedgerAmt = (decimal)4373.26,
                                dtTrxDate = new DateTime(1998, 6, 26),
                                varTrxNo = "IV1906/0010",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)(-7184.74),
                                dtTrxDate = new DateTime(1998, 6, 26),
                                varTrxNo = "CN1907/0004",
                                varTypeDesc = "Credit Note-Goods Return",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)(-130397.74),
                                dtTrxDate = new DateTime(1998, 6, 26),
                                varTrxNo = "OR1011",
                                varTypeDesc = "AR Collection ",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)(-130465.79),
                                dtTrxDate = new DateTime(1998, 6, 29),
                                varTrxNo = "CON1907/0001",
                                varTypeDesc = "Contra",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)(-130465.69),
                                dtTrxDate = new DateTime(1998, 6, 29),
                                varTrxNo = "IV1907/0027",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)(-130527.44),
                                dtTrxDate = new DateTime(1998, 6, 29),
                                varTrxNo = "CN1907/0013",
                                varTypeDesc = "Credit Note-Goods Return",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)(-130477.44),
                                dtTrxDate = new DateTime(1998, 6, 29),
                                varTrxNo = "IV1907/0031",
                                varTypeDesc = "Invoice",
                            },
                            new CustomerLedgerCardOutputModel
                            {
                                decBalanceAmt = (decimal)14.90,
                                decLedgerAmt = (decimal)(-130394.09),
                                dtTrxDate = new DateTime(1998, 6, 30),
                                varTrxNo = "IV1907/0058",
                                varTypeDesc = "Invoice",
                            },
                        };
                    }
                    else if (MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        // On this path only the customer id filters the rows; the date range in
                        // SearchFilters is not used.
                        this.Items = await GetOfflineCustomerLedgerAsync();
                    }
                    else
                    {
                        // The dates are formatted as yyyy-MM-dd, so any time-of-day part is
                        // dropped from the query string.
                        this.Items = await ApiHelper.GetAsync<List<CustomerLedgerCardOutputModel>>
                        (
                            $"api/v1.0/Customer/GetCustomerLedgerCard" +
                                $"?intCustID={this.SearchFilters.intCustID}" +
                                $"&dtTrxDateFrom={SearchFilters.dtTrxDateFrom:yyyy-MM-dd}" +
                                $"&dtTrxDateTo={SearchFilters.dtTrxDateTo:yyyy-MM-dd}"
                        );
                    }

                    // Sorts the rows from every source by date, ascending. OrderBy is stable, so
                    // rows with the same date keep the order their source gave them. If Items is
                    // null, this throws, the catch logs it, and the finally counts zero items.
                    this.Items = this.Items.OrderBy(x => x.dtTrxDate).ToList();

                }
                catch (System.Exception e)
                {
                    // On failure, Items keeps whatever it last held: the cleared list, or a
                    // fetched list that was never sorted.
                    MCore.Helpers.ErrorHelper.LogAndAlert("Failed to load ledger card of this customer.", e);
                }
                finally
                {
                    // This runs after both success and failure, so the count and the empty flag
                    // always match the final Items; null counts as zero and as empty.
                    this.ItemCount = this.Items?.Count ?? 0;
                    this.IsItemsEmpty = (this.Items == null || !(this.Items.Count > 0));

                    // Cleared last, and only then can a new Search get past the guard.
                    this.IsPageSearching = false;
                }
            }
        }

        /// <summary>
        /// The customer id is a long, so only digits and a minus sign can enter the SQL text. The
        /// two date columns are selected a second time under aliases ending in String, which gives
        /// the result extra columns with those names.
        /// </summary>
        async Task<List<CustomerLedgerCardOutputModel>> GetOfflineCustomerLedgerAsync()
        {
            string sqlString = @"SELECT *
, dtTrxDate AS dtTrxDateString
, dtCreatedDate AS dtCreatedDateString
FROM vwSal_CustomerLedgerOfflineTbl
" + $"WHERE intCustID = {this.SearchFilters.intCustID}";

            return await Helper.OfflineDataHelper.SharedOfflineQueryAsync<CustomerLedgerCardOutputModel>(sqlString);
        }
    }
}
