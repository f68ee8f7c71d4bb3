// The company-server stand-in of this project: customers (listing, pop-up search, details, ledger
// card, aging, post-dated cheques).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static ApiServer.Routes.RouteHelpers;

namespace ApiServer.Routes
{
    public static class CustomerRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // POST api/v1.0/Customer/GetCustomerListing: one page of the customers whose name, short
            // name, code or ID contains the search key, by group, salesman and area when given,
            // active only when asked, credit and/or cash customers; the first row carries the total.
            app.MapPost("api/v1.0/Customer/GetCustomerListing", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<CustomerListingInputModel>(request) ?? new CustomerListingInputModel();
                lock (store.Lock)
                {
                    bool activeOnly = string.Equals(input.blnIsActive, "true", StringComparison.OrdinalIgnoreCase);
                    var found = Matching(store, input.varSearchKey)
                        .Where(c => input.intCustGroupId <= 0 || c.intCustGrpID == input.intCustGroupId)
                        .Where(c => input.intSalManID <= 0 || c.intSalManID == input.intSalManID)
                        .Where(c => input.intAreaCodeID <= 0 || c.intAreaCodeID == input.intAreaCodeID)
                        .Where(c => !activeOnly || IsActive(c))
                        .Where(c => (input.bitIsCreditSales && c.Info.charCustType == "CR") || (input.bitIsCashSales && c.Info.charCustType == "CS"))
                        .ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(c => new CustomerListingOutputModel
                    {
                        intCustID = c.intCustID,
                        varCustShortNm = c.Info.varCustShortNm,
                        decCurrRate = c.Info.decCurrRate,
                        charCurrCode = c.Info.charCurrCode,
                        charRef = c.Info.charRef,
                        charStatus = c.Info.charStatus,
                        varStatus = StatusText(c),
                        charCustType = c.Info.charCustType,
                        varCustGrpNm = GroupName(store, c),
                        decCreditLimit = c.Info.decCreditLimit,
                        varOfficePhone = c.Addresses?.varOfficePhone,
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return Json.Reply(rows);
                }
            });

            // POST api/v1.0/Customer/GetCustomerPopUpSearch: one page of the customers matching the
            // search key that the document may be for (SO: credit and cash, DO: credit, CS: cash).
            app.MapPost("api/v1.0/Customer/GetCustomerPopUpSearch", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<CustomerPopupSearchInputModel>(request) ?? new CustomerPopupSearchInputModel();
                lock (store.Lock)
                {
                    string module = (input.varModuleShortNm ?? "").Trim().ToUpperInvariant();
                    var found = Matching(store, input.varSearchKey)
                        .Where(c => module != "DO" || c.Info.charCustType == "CR")
                        .Where(c => module != "CS" || c.Info.charCustType == "CS")
                        .Where(c => module != "SO" || c.Info.charCustType == "CR" || c.Info.charCustType == "CS")
                        .ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(c => new CustomerPopupSearchOutputModel
                    {
                        intCustID = c.intCustID,
                        varCustShortNm = c.Info.varCustShortNm,
                        decCurrRate = c.Info.decCurrRate,
                        charCurrCode = c.Info.charCurrCode,
                        charRef = c.Info.charRef,
                        charStatus = c.Info.charStatus,
                        varStatus = StatusText(c),
                        charCustType = c.Info.charCustType,
                        varCustGrpNm = GroupName(store, c),
                        decCreditLimit = c.Info.decCreditLimit,
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return Json.Reply(rows);
                }
            });

            // GET api/v1.0/Customer/GetCustomerDetailsInfo/{intCustID}: the customer's details, with
            // the names of its salesman, area and group as the drop-downs give them.
            app.MapGet("api/v1.0/Customer/GetCustomerDetailsInfo/{intCustID:long}", (long intCustID) =>
            {
                lock (store.Lock)
                {
                    var c = store.FindCustomer(intCustID);
                    if (c == null) return NoCustomer(intCustID);
                    c.Info.varSalManNm = store.OptionText("SALESMAN_ALL", c.intSalManID) ?? c.Info.varSalManNm;
                    c.Info.varAreaNm = store.OptionText("AREA_ALL", c.intAreaCodeID) ?? c.Info.varAreaNm;
                    c.Info.varCustGrpNm = GroupName(store, c);
                    return IsoJson.Reply(c.Info);
                }
            });

            // GET api/v1.0/Customer/GetCustomerDetailsAddresses/{intCustID}
            app.MapGet("api/v1.0/Customer/GetCustomerDetailsAddresses/{intCustID:long}", (long intCustID) =>
            {
                lock (store.Lock)
                {
                    var c = store.FindCustomer(intCustID);
                    return c == null ? NoCustomer(intCustID) : Json.Reply(c.Addresses);
                }
            });

            // GET api/v1.0/Customer/GetCustomerDetailsBranches/{intCustID}
            app.MapGet("api/v1.0/Customer/GetCustomerDetailsBranches/{intCustID:long}", (long intCustID) =>
            {
                lock (store.Lock)
                {
                    var c = store.FindCustomer(intCustID);
                    return c == null ? NoCustomer(intCustID) : Json.Reply(c.Branches);
                }
            });

            // GET api/v1.0/Customer/GetCustomerDetailsExtra/{intCustID}
            app.MapGet("api/v1.0/Customer/GetCustomerDetailsExtra/{intCustID:long}", (long intCustID) =>
            {
                lock (store.Lock)
                {
                    var c = store.FindCustomer(intCustID);
                    return c == null ? NoCustomer(intCustID) : Json.Reply(c.Extra);
                }
            });

            // GET api/v1.0/Customer/GetCustomerLedgerCard?intCustID=&dtTrxDateFrom=&dtTrxDateTo=: the
            // balance brought forward (a row without number), then the entries of the period with
            // the balance after each.
            app.MapGet("api/v1.0/Customer/GetCustomerLedgerCard", (HttpRequest request) =>
            {
                long id = QueryLong(request, "intCustID");
                DateTime from = QueryDate(request, "dtTrxDateFrom", Store.Today.AddYears(-1));
                DateTime to = QueryDate(request, "dtTrxDateTo", Store.Today);
                lock (store.Lock)
                {
                    var c = store.FindCustomer(id);
                    if (c == null) return NoCustomer(id);
                    var entries = store.CustomerLedger(c);
                    decimal balance = entries.Where(e => e.dtTrxDate.Date < from.Date).Sum(e => e.decAmt);
                    var rows = new List<CustomerLedgerCardOutputModel>
                    {
                        new CustomerLedgerCardOutputModel { dtTrxDate = from.Date, varTypeDesc = "Balance B/F", charType = "B/F", charCurrCode = c.Info.charCurrCode, decBalanceAmt = balance },
                    };
                    foreach (var e in entries.Where(e => e.dtTrxDate.Date >= from.Date && e.dtTrxDate.Date <= to.Date))
                    {
                        balance += e.decAmt;
                        rows.Add(new CustomerLedgerCardOutputModel
                        {
                            dtTrxDate = e.dtTrxDate, varTypeDesc = e.varTypeDesc, charType = e.charType, varTrxNo = e.varTrxNo,
                            charCurrCode = c.Info.charCurrCode, decLedgerAmt = e.decAmt, decBalanceAmt = balance,
                        });
                    }
                    return IsoJson.Reply(rows);
                }
            });

            // GET api/v1.0/Customer/GetCustomerAging?intCustID=&dtTrxDateFrom=&dtTrxDateTo=: what the
            // customer owes as at the end of the period (today at the latest; the start is not
            // needed: older entries count too, so the total is the ledger card's balance), the open
            // invoices (payments and credits taken against the oldest first) by the month they were
            // issued in (this month, last month ... five months ago and before), overdue by the
            // payment term, and the cheques not yet due. The aging report works it out the same way.
            app.MapGet("api/v1.0/Customer/GetCustomerAging", (HttpRequest request) =>
            {
                long id = QueryLong(request, "intCustID");
                DateTime to = QueryDate(request, "dtTrxDateTo", Store.Today);
                lock (store.Lock)
                {
                    var c = store.FindCustomer(id);
                    if (c == null) return NoCustomer(id);
                    var aging = store.CustomerAging(c, to);
                    return IsoJson.Reply(new CustomerAgingOutputModel
                    {
                        charRef = c.Info.charRef,
                        varCustShortNm = c.Info.varCustShortNm,
                        varPayTerm = c.Info.charPayTerm,
                        varAdtnPayTerm = c.Info.varAdtnPayTerm,
                        decCreditLimit = c.Info.decCreditLimit,
                        decAdtnCreditLimit = c.Info.decAdtnCreditLimit,
                        decMthlyLimit = c.Info.decMthlyLimit,
                        dtAdtnPayTermExpDate = c.Info.dtAdtnPayTermExpDate,
                        dtAdtnCreditLimitExpDate = c.Info.dtAdtnCreditLimitExpDate,
                        decTotalPDChqAmt = store.OpenCheques(c).Sum(q => q.decAmt),
                        decTotalAmt = aging.Total,
                        decTotalOverdueAmt = aging.Overdue,
                        dec0 = aging.Buckets[0],
                        dec30 = aging.Buckets[1],
                        dec60 = aging.Buckets[2],
                        dec90 = aging.Buckets[3],
                        dec120 = aging.Buckets[4],
                        dec150 = aging.Buckets[5],
                        decMoreThan150 = aging.Buckets[6],
                    });
                }
            });

            // GET api/v1.0/Customer/GetCustomerPDChqDetails/{intCustID}: the cheques not yet due as
            // plain text, one "bank cheque-no due date currency amount" per cheque, joined by "|"
            // (the app splits on it); empty when there are none.
            app.MapGet("api/v1.0/Customer/GetCustomerPDChqDetails/{intCustID:long}", (long intCustID) =>
            {
                lock (store.Lock)
                {
                    var c = store.FindCustomer(intCustID);
                    if (c == null) return NoCustomer(intCustID);
                    string text = string.Join("|", store.OpenCheques(c).Select(q =>
                        q.varBank + " " + q.varChqNo + " due " + q.dtChqDate.ToString("dd MMM yyyy", CultureInfo.InvariantCulture)
                        + " " + c.Info.charCurrCode + " " + N(q.decAmt)));
                    return Results.Text(text, "text/plain", System.Text.Encoding.UTF8);
                }
            });
        }

        private static IEnumerable<CustomerRecord> Matching(Store store, string key)
        {
            return store.Customers
                .Where(c => Has(c.Info.varCustNm, key) || Has(c.Info.varCustShortNm, key) || Has(c.Info.charRef, key) || Has(c.intCustID.ToString(), key))
                .OrderBy(c => c.Info.varCustShortNm)
                .ThenBy(c => c.Info.charCustType);
        }

        private static bool IsActive(CustomerRecord c) => string.Equals(c.Info.charStatus, "A", StringComparison.OrdinalIgnoreCase);

        private static string StatusText(CustomerRecord c) => IsActive(c) ? "Active" : "Suspended";

        private static string GroupName(Store store, CustomerRecord c) => store.OptionText("CUSTOMERGROUP_ALL", c.intCustGrpID) ?? c.Info.varCustGrpNm;

        private static IResult NoCustomer(long intCustID) => Json.Error(404, "Customer " + intCustID + " is not found.");
    }
}
