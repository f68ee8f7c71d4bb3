/*
 * Loads and holds the ledger rows for one supplier, shown either as a tab of the supplier details
 * page or on the standalone ledger page. The supplier id and the date range live in SearchFilters.
 * Search fetches rows from a fixed demo list, the local offline database or the server API, sorts
 * them by transaction date and publishes Items, ItemCount and IsItemsEmpty. The filter popup sets
 * IsFilterApplied and then awaits Search, and IsFilterApplied is forwarded to ParentVM so the
 * hosting page shows the same state.
 */
using Daltelor.JALDARA.APIModels.InputModels.Supplier;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierLedgerCardContentViewModel : SearchPageViewModelBase
    {
        #region Properties
        private long _suppID;
        /// <summary>
        /// Copies the id into SearchFilters because the API URL and the offline query both read it
        /// from there, not from this property.
        /// </summary>
        public long SuppID
        {
            get
            {
                return _suppID;
            }
            set
            {
                SetProperty(ref _suppID, value);
                SearchFilters.intSuppID = value;
            }
        }

        /// <summary>
        /// Optional hosting page; when set, it receives every IsFilterApplied change.
        /// </summary>
        private PageViewModelBase _parentVM;
        public PageViewModelBase ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }

        public override bool IsFilterApplied
        {
            get { return base.IsFilterApplied; }
            set
            {
                base.IsFilterApplied = value;
                if (ParentVM != null)
                {
                    ParentVM.IsFilterApplied = value;
                }
            }
        }
        /// <summary>
        /// The default range comes from FilterHelper with the same arguments the filter popup's
        /// LoadData uses for its presets, so a fresh load and an unchanged filter describe the same
        /// period.
        /// </summary>
        private SupplierLedgerCardInputModel _searchFilters = new SupplierLedgerCardInputModel
        {
            dtTrxDateFrom = Helper.FilterHelper.GetMonthFrom(6),
            dtTrxDateTo = Helper.FilterHelper.GetMonthTo(1)
        };
        public SupplierLedgerCardInputModel SearchFilters
        {
            get { return _searchFilters; }
            set { SetProperty(ref _searchFilters, value); }
        }

        /// <summary>
        /// Each search clears this list and then assigns a new one, so bindings get a property
        /// change for the new list.
        /// </summary>
        private List<SupplierLedgerCardOutputModel> _items = new List<SupplierLedgerCardOutputModel>();
        public List<SupplierLedgerCardOutputModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        private int _itemCount = 0;
        public int ItemCount
        {
            get { return _itemCount; }
            set { SetProperty(ref _itemCount, value); }
        }

        private bool _isItemsEmpty = false;
        public bool IsItemsEmpty
        {
            get { return _isItemsEmpty; }
            set { SetProperty(ref _isItemsEmpty, value); }
        }
        #endregion

        /// <summary>
        /// An async void wrapper for callers that cannot await; Search catches its own errors
        /// inside its try block.
        /// </summary>
        public virtual async void LoadData()
        {
            await Search();
        }

        public virtual async Task Search()
        {
            // A search already in progress makes this call a no-op, so overlapping calls from tab
            // switches and filter applies do not interleave results.
            if (!IsPageSearching)
            {
                try
                {
                    IsPageSearching = true;
                    // State is reset first, so the view shows no stale rows while the request
                    // runs.
                    IsItemsEmpty = false;
                    ItemCount = 0;
                    Items?.Clear();

                    // The demo app skips both the offline database and the API and uses a fixed
                    // in-memory sample list.
                    if (MCore.Helpers.AppHelper.IsDemoApp)
                    {
                        Items = new List<SupplierLedgerCardOutputModel>
                        {
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) 14.90, dtTrxDate = new DateTime(1998, 6, 23), varTrxNo = "IV1906/0005", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 35.93, decLedgerAmt = (decimal) 35.93, dtTrxDate = new DateTime(1998, 6, 23), varTrxNo = "IV1906/0006", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 55.61, decLedgerAmt = (decimal) 55.61, dtTrxDate = new DateTime(1998, 6, 23), varTrxNo = "IV1906/0007", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 123.66, decLedgerAmt = (decimal) 123.66, dtTrxDate = new DateTime(1998, 6, 23), varTrxNo = "IV1906/0008", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 2125.48, decLedgerAmt = (decimal) 2125.48, dtTrxDate = new DateTime(1998, 6, 26), varTrxNo = "IV1906/0009", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 4373.26, decLedgerAmt = (decimal) 4373.26, dtTrxDate = new DateTime(1998, 6, 26), varTrxNo = "IV1906/0010", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) -7184.74, dtTrxDate = new DateTime(1998, 6, 26), varTrxNo = "CN1907/0004", varTypeDesc = "Credit Note-Goods Return" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) -130397.74, dtTrxDate = new DateTime(1998, 6, 26), varTrxNo = "OR1011", varTypeDesc = "AR Collection " },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) -130465.79, dtTrxDate = new DateTime(1998, 6, 29), varTrxNo = "CON1907/0001", varTypeDesc = "Contra" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) -130465.69, dtTrxDate = new DateTime(1998, 6, 29), varTrxNo = "IV1907/0027", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) -130527.44, dtTrxDate = new DateTime(1998, 6, 29), varTrxNo = "CN1907/0013", varTypeDesc = "Credit Note-Goods Return" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) -130477.44, dtTrxDate = new DateTime(1998, 6, 29), varTrxNo = "IV1907/0031", varTypeDesc = "Invoice" },
                            new SupplierLedgerCardOutputModel { decBalanceAmt = (decimal) 14.90, decLedgerAmt = (decimal) -130394.09, dtTrxDate = new DateTime(1998, 6, 30), varTrxNo = "IV1907/0058", varTypeDesc = "Invoice" }
                        };
                    }
                    else
                    {
                        // Offline servers read from local storage instead of the API.
                        if (MCore.Helpers.AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                        {
                            Items = await GetOfflineSupplierLedgerAsync();
                        }
                        else
                        {
                            // Dates are formatted as yyyy-MM-dd, so any time of day in the filter
                            // is dropped from the request.
                            string url = $"api/v1.0/Supplier/GetSupplierLedgerCard?intSuppID={SearchFilters.intSuppID}" +
                                         $"&dtTrxDateFrom={SearchFilters.dtTrxDateFrom:yyyy-MM-dd}&dtTrxDateTo={SearchFilters.dtTrxDateTo:yyyy-MM-dd}";

                            Items = await MCore.Helpers.ApiHelper.GetAsync<List<SupplierLedgerCardOutputModel>>(url);
                        }
                    }
                    // Rows are sorted ascending by transaction date on every path. OrderBy is
                    // stable, so rows with the same date keep their source order. A null result
                    // makes OrderBy throw, which the catch below handles.
                    Items = Items.OrderBy(x => x.dtTrxDate).ToList();
                }
                catch (Exception ex)
                {
                    MCore.Helpers.ErrorHelper.LogAndAlert("Failed to load ledger card of this Supplier.", ex);
                }
                finally
                {
                    // Runs after success and failure alike. A null or empty list gives ItemCount 0
                    // and IsItemsEmpty true, and clearing IsPageSearching lets the next search
                    // start.
                    ItemCount = Items?.Count ?? 0;
                    IsItemsEmpty = Items == null || !(Items.Count > 0);
                    IsPageSearching = false;
                }
            }
        }

        private async Task<List<SupplierLedgerCardOutputModel>> GetOfflineSupplierLedgerAsync()
        {
            // The query filters only by supplier id, so the date range in SearchFilters has no
            // effect offline. The two date columns are selected again, alongside the full row,
            // under names ending in String.
            var items = await Helper.OfflineDataHelper.SharedOfflineQueryAsync<SupplierLedgerCardOutputModel>(
                "SELECT *\n" +
                ", dtTrxDate AS dtTrxDateString\n" +
                ", dtCreatedDate AS dtCreatedDateString\n" +
                "FROM vwPur_SupplierLedgerOfflineTbl\n" +
                $"WHERE intSuppID = {SearchFilters.intSuppID}\n"
                );

            return items;
        }

        public SupplierLedgerCardContentViewModel()
        {

        }
    }
}
