// The company-server stand-in of this project: suppliers (listing, pop-up search, details, ledger
// card, aging).
using System;
using System.Collections.Generic;
using System.Linq;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static ApiServer.Routes.RouteHelpers;

namespace ApiServer.Routes
{
    public static class SupplierRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // POST api/v1.0/Supplier/GetSupplierListing: one page of the suppliers whose code, name,
            // short name or ID contains the search key, active ones (A) or, with bitIsActive off,
            // the others (D); the first row carries the total.
            app.MapPost("api/v1.0/Supplier/GetSupplierListing", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<SupplierListingInputModel>(request) ?? new SupplierListingInputModel();
                lock (store.Lock)
                {
                    var found = Matching(store, input.varSearchKey)
                        .Where(s => string.Equals(s.Info.charStatus, input.blnIsActiveString, StringComparison.OrdinalIgnoreCase))
                        .ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(s => new SupplierListingOutputModel
                    {
                        intSuppID = s.intSuppID,
                        varSuppShortNm = s.Info.varSuppShortNm,
                        decCurrRate = s.Info.decCurrRate,
                        charCurrCode = s.Info.charCurrCode,
                        charRef = s.Info.charRef,
                        charStatus = s.Info.charStatus,
                        varStatus = s.Info.varStatus,
                        charSuppType = s.Info.charSuppType,
                        varSuppGrpNm = s.Info.varSuppGrpNm,
                        decCreditLimit = s.Info.decCreditLimit,
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return Json.Reply(rows);
                }
            });

            // POST api/v1.0/Supplier/GetSupplierPopUpSearch: one page of the suppliers matching the
            // search key.
            app.MapPost("api/v1.0/Supplier/GetSupplierPopUpSearch", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<SupplierPopupSearchInputModel>(request) ?? new SupplierPopupSearchInputModel();
                lock (store.Lock)
                {
                    var found = Matching(store, input.varSearchKey).ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(s => new SupplierPopupSearchOutputModel
                    {
                        intSuppID = s.intSuppID,
                        varSuppShortNm = s.Info.varSuppShortNm,
                        decCurrRate = s.Info.decCurrRate,
                        charCurrCode = s.Info.charCurrCode,
                        charRef = s.Info.charRef,
                        charStatus = s.Info.charStatus,
                        varStatus = s.Info.varStatus,
                        charSuppType = s.Info.charSuppType,
                        varSuppGrpNm = s.Info.varSuppGrpNm,
                        decCreditLimit = s.Info.decCreditLimit,
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return Json.Reply(rows);
                }
            });

            // GET api/v1.0/Supplier/GetSupplierDetailsInfo/{intSuppID}
            app.MapGet("api/v1.0/Supplier/GetSupplierDetailsInfo/{intSuppID:long}", (long intSuppID) =>
            {
                lock (store.Lock)
                {
                    var s = store.FindSupplier(intSuppID);
                    return s == null ? NoSupplier(intSuppID) : Json.Reply(s.Info);
                }
            });

            // GET api/v1.0/Supplier/GetSupplierDetailsAddresses/{intSuppID}
            app.MapGet("api/v1.0/Supplier/GetSupplierDetailsAddresses/{intSuppID:long}", (long intSuppID) =>
            {
                lock (store.Lock)
                {
                    var s = store.FindSupplier(intSuppID);
                    return s == null ? NoSupplier(intSuppID) : Json.Reply(s.Addresses);
                }
            });

            // GET api/v1.0/Supplier/GetSupplierDetailsBranches/{intSuppID}
            app.MapGet("api/v1.0/Supplier/GetSupplierDetailsBranches/{intSuppID:long}", (long intSuppID) =>
            {
                lock (store.Lock)
                {
                    var s = store.FindSupplier(intSuppID);
                    return s == null ? NoSupplier(intSuppID) : Json.Reply(s.Branches);
                }
            });

            // GET api/v1.0/Supplier/GetSupplierDetailsExtra/{intSuppID}
            app.MapGet("api/v1.0/Supplier/GetSupplierDetailsExtra/{intSuppID:long}", (long intSuppID) =>
            {
                lock (store.Lock)
                {
                    var s = store.FindSupplier(intSuppID);
                    return s == null ? NoSupplier(intSuppID) : Json.Reply(s.Extra);
                }
            });

            // GET api/v1.0/Supplier/GetSupplierLedgerCard?intSuppID=&dtTrxDateFrom=&dtTrxDateTo=: the
            // balance brought forward (a row without number), then the purchase invoices and
            // payments of the period with the balance after each.
            app.MapGet("api/v1.0/Supplier/GetSupplierLedgerCard", (HttpRequest request) =>
            {
                long id = QueryLong(request, "intSuppID");
                DateTime from = QueryDate(request, "dtTrxDateFrom", Store.Today.AddYears(-1));
                DateTime to = QueryDate(request, "dtTrxDateTo", Store.Today);
                lock (store.Lock)
                {
                    var s = store.FindSupplier(id);
                    if (s == null) return NoSupplier(id);
                    var entries = store.SupplierLedger(s);
                    decimal balance = entries.Where(e => e.dtTrxDate.Date < from.Date).Sum(e => e.decAmt);
                    var rows = new List<SupplierLedgerCardOutputModel>
                    {
                        new SupplierLedgerCardOutputModel { dtTrxDate = from.Date, varTypeDesc = "Balance B/F", charType = "B/F", charCurrCode = s.Info.charCurrCode, decBalanceAmt = balance },
                    };
                    foreach (var e in entries.Where(e => e.dtTrxDate.Date >= from.Date && e.dtTrxDate.Date <= to.Date))
                    {
                        balance += e.decAmt;
                        rows.Add(new SupplierLedgerCardOutputModel
                        {
                            dtTrxDate = e.dtTrxDate, varTypeDesc = e.varTypeDesc, charType = e.charType, varTrxNo = e.varTrxNo,
                            charCurrCode = s.Info.charCurrCode, decLedgerAmt = e.decAmt, decBalanceAmt = balance,
                        });
                    }
                    return IsoJson.Reply(rows);
                }
            });

            // GET api/v1.0/Supplier/GetSupplierAging?intSuppID=&dtTrxDateFrom=&dtTrxDateTo=: what is
            // owed to the supplier as at the end of the period (today at the latest; older entries
            // count too, as for customers), by the month of the open invoices; the model takes the
            // amounts as text.
            app.MapGet("api/v1.0/Supplier/GetSupplierAging", (HttpRequest request) =>
            {
                long id = QueryLong(request, "intSuppID");
                DateTime to = QueryDate(request, "dtTrxDateTo", Store.Today);
                if (to > Store.Today) to = Store.Today;
                lock (store.Lock)
                {
                    var s = store.FindSupplier(id);
                    if (s == null) return NoSupplier(id);
                    var entries = store.SupplierLedger(s).Where(e => e.dtTrxDate.Date <= to.Date).ToList();
                    var aging = Aging.Of(entries, Aging.TermDays(s.Info.charPayTerm), to);
                    return Json.Reply(new SupplierAgingOutputModel
                    {
                        charRef = s.Info.charRef,
                        varSuppShortNm = s.Info.varSuppShortNm,
                        charPayTerm = s.Info.charPayTerm,
                        decCreditLimit = s.Info.decCreditLimit,
                        decTotalAmt = N(aging.Total),
                        decTotalOverdueAmt = N(aging.Overdue),
                        dec0 = N(aging.Buckets[0]),
                        dec30 = N(aging.Buckets[1]),
                        dec60 = N(aging.Buckets[2]),
                        dec90 = N(aging.Buckets[3]),
                        dec120 = N(aging.Buckets[4]),
                        dec150 = N(aging.Buckets[5]),
                        decMoreThan150 = N(aging.Buckets[6]),
                    });
                }
            });
        }

        private static IEnumerable<SupplierRecord> Matching(Store store, string key)
        {
            return store.Suppliers
                .Where(s => Has(s.Info.charRef, key) || Has(s.Info.varSuppNm, key) || Has(s.Info.varSuppShortNm, key) || Has(s.intSuppID.ToString(), key))
                .OrderBy(s => s.Info.varSuppShortNm)
                .ThenBy(s => s.Info.charSuppType);
        }

        private static IResult NoSupplier(long intSuppID) => Json.Error(404, "Supplier " + intSuppID + " is not found.");
    }
}
