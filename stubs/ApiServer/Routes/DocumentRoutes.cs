// The company-server stand-in of this project: sales orders, delivery orders, cash sales and direct
// invoices - listing (filters, keywords, paging), details, save (with the customer's credit and price
// check, which may send the document to network approval), delete validation and delete, rounding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static ApiServer.Routes.RouteHelpers;

namespace ApiServer.Routes
{
    public static class DocumentRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // ---------------------------------------------------------------- sales orders

            // Listing, newest first. bitIsActive leaves out deleted orders, bitIsNonDelivered keeps
            // PENDING and PARTIAL ones, bitIsNonPrinted those never printed; varKeywords is looked for
            // in the number, customer name and code, customer PO, reference number and remarks.
            app.MapPost("api/v1.0/SalesOrder/GetSalesOrderListing", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<SalesOrderListingInputModel>(ctx.Request) ?? new SalesOrderListingInputModel();
                return Listing(ctx, store, "SO", input.intCountPerPage, input.intCurrentPageNo, input.bitIsActive, input.varKeywords,
                    d => (!input.bitIsNonDelivered || (store.SalesOrderStatus((SalesOrderRecord)d) is string s && (s == "PENDING" || s == "PARTIAL")))
                      && (!input.bitIsNonPrinted || !d.State.bitIsPrinted));
            });
            app.MapGet("api/v1.0/SalesOrder/GetSalesOrderDetails/{intSONo}", (HttpContext ctx, long intSONo) => Details(ctx, store, "SO", intSONo));
            app.MapPost("api/v1.0/SalesOrder/SaveSalesOrder", async (HttpContext ctx) => { return await Save<SalesOrderRecord>(ctx, store, "SO"); });
            app.MapGet("api/v1.0/SalesOrder/GetSalesOrderRoundAdjSetting/{key}", (HttpContext ctx, string key) => RoundSettings(ctx, store, "SO", key));
            app.MapGet("api/v1.0/SalesOrder/GetDeleteValidation/{intSONo}", (HttpContext ctx, long intSONo) => DeleteValidation(ctx, store, "SO", intSONo));
            app.MapDelete("api/v1.0/SalesOrder/DeleteSalesOrder/{intSONo}", (HttpContext ctx, long intSONo, string varMsg) => Delete(ctx, store, "SO", intSONo, varMsg));

            // ---------------------------------------------------------------- delivery orders

            // bitIsUnInvoiced keeps the delivery orders not yet invoiced (bitIsNonDelivered has no
            // meaning for a delivery order and is not used).
            app.MapPost("api/v1.0/DeliveryOrder/GetDeliveryOrderListing", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<DeliveryOrderListingInputModel>(ctx.Request) ?? new DeliveryOrderListingInputModel();
                return Listing(ctx, store, "DO", input.intCountPerPage, input.intCurrentPageNo, input.bitIsActive, input.varKeywords,
                    d => !input.bitIsUnInvoiced || !d.State.bitIsInvoiced);
            });
            app.MapGet("api/v1.0/DeliveryOrder/GetDeliveryOrderDetails/{intDONo}", (HttpContext ctx, long intDONo) => Details(ctx, store, "DO", intDONo));
            app.MapPost("api/v1.0/DeliveryOrder/SaveDeliveryOrder", async (HttpContext ctx) => { return await Save<DeliveryOrderRecord>(ctx, store, "DO"); });
            app.MapGet("api/v1.0/DeliveryOrder/GetDeliveryOrderRoundAdjSetting/{key}", (HttpContext ctx, string key) => RoundSettings(ctx, store, "DO", key));
            app.MapGet("api/v1.0/DeliveryOrder/GetDeleteValidation/{intDONo}", (HttpContext ctx, long intDONo) => DeleteValidation(ctx, store, "DO", intDONo));
            app.MapDelete("api/v1.0/DeliveryOrder/DeleteDeliveryOrder/{intDONo}", (HttpContext ctx, long intDONo, string varMsg) => Delete(ctx, store, "DO", intDONo, varMsg));

            // ---------------------------------------------------------------- cash sales

            app.MapPost("api/v1.0/CashSales/GetCashSalesListing", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<CashSalesListingInputModel>(ctx.Request) ?? new CashSalesListingInputModel();
                return Listing(ctx, store, "CS", input.intCountPerPage, input.intCurrentPageNo, input.bitIsActive, input.varKeywords,
                    d => !input.bitIsNonPrinted || !d.State.bitIsPrinted);
            });
            app.MapGet("api/v1.0/CashSales/GetCashSalesDetails/{intCSNo}", (HttpContext ctx, long intCSNo) => Details(ctx, store, "CS", intCSNo));
            app.MapPost("api/v1.0/CashSales/SaveCashSales", async (HttpContext ctx) => { return await Save<CashSalesRecord>(ctx, store, "CS"); });
            app.MapGet("api/v1.0/CashSales/GetCashSalesRoundAdjSetting/{key}", (HttpContext ctx, string key) => RoundSettings(ctx, store, "CS", key));
            app.MapGet("api/v1.0/CashSales/GetDeleteValidation/{intCSNo}", (HttpContext ctx, long intCSNo) => DeleteValidation(ctx, store, "CS", intCSNo));
            app.MapDelete("api/v1.0/CashSales/DeleteCashSales/{intCSNo}", (HttpContext ctx, long intCSNo, string varMsg) => Delete(ctx, store, "CS", intCSNo, varMsg));

            // Cash sales made offline on the device: each is saved as a new cash sale. The sale has
            // already been made, so the approval check is not applied; a sale that can't be saved at
            // all comes back with HasAR false and the reason.
            app.MapPost("api/v1.0/CashSales/SaveOfflineCashSales", async (HttpContext ctx) =>
            {
                if (Refused(ctx, "CS") is IResult refused) return refused;
                var sales = await Json.ReadAsync<List<CashSalesRecord>>(ctx.Request);
                if (sales == null) return Json.Error(400, "There is nothing to be saved.");
                var replies = new List<CashSalesSaveOutputModel>();
                lock (store.Lock)
                {
                    foreach (IDocumentRecord sale in sales)
                    {
                        var invalid = sale.IsEmpty ? Tuple.Create(400, "There is nothing to be saved.") : null;
                        if (invalid == null)
                        {
                            sale.DocNo = 0;
                            invalid = store.ValidateSave(sale, false);
                        }
                        if (invalid != null)
                        {
                            replies.Add(new CashSalesSaveOutputModel { varTitle = "Not Saved", varHeaderARValidationMsg = invalid.Item2, HasAR = false,
                                ARResult = new List<Daltelor.JALDARA.APIModels.TrxDetailsForARCheckingModel>(),
                                AuthorizationResult = new List<Daltelor.JALDARA.APIModels.NetworkApprovalAuthorizationInfoModel>() });
                            continue;
                        }
                        var saved = store.SaveDocument(sale, ApiServerApp.CurrentUser(ctx));
                        replies.Add((CashSalesSaveOutputModel)SaveReply(Row(saved, 1), new DocumentCheck(), true, "CS"));
                    }
                }
                return Json.Reply(replies);
            });

            // ---------------------------------------------------------------- direct invoices

            app.MapPost("api/v1.0/DirectInvoice/GetDirectInvoiceListing", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<DirectInvoiceListingInputModel>(ctx.Request) ?? new DirectInvoiceListingInputModel();
                return Listing(ctx, store, "DI", input.intCountPerPage, input.intCurrentPageNo, input.bitIsActive, input.varKeywords,
                    d => !input.bitIsNonPrint || !d.State.bitIsPrinted);
            });
            app.MapGet("api/v1.0/DirectInvoice/GetDirectInvoiceDetails/{intDONo}", (HttpContext ctx, long intDONo) => Details(ctx, store, "DI", intDONo));
            app.MapPost("api/v1.0/DirectInvoice/SaveDirectInvoice", async (HttpContext ctx) => { return await Save<DirectInvoiceRecord>(ctx, store, "DI"); });
            app.MapGet("api/v1.0/DirectInvoice/GetRoundAdjSetting/{key}", (HttpContext ctx, string key) => RoundSettings(ctx, store, "DI", key));
            app.MapGet("api/v1.0/DirectInvoice/GetDeleteValidation/{intDONo}", (HttpContext ctx, long intDONo) => DeleteValidation(ctx, store, "DI", intDONo));
            app.MapDelete("api/v1.0/DirectInvoice/DeleteDirectInvoice/{intDONo}", (HttpContext ctx, long intDONo, string varMsg) => Delete(ctx, store, "DI", intDONo, varMsg));
        }

        // -------------------------------------------------------------------- shared

        /// <summary>403 when the signed-in user lacks the module's access right, else null.</summary>
        public static IResult Refused(HttpContext ctx, string module)
        {
            string key = module == "SO" ? "charSOAllowAccess" : module == "DO" ? "charDOAllowAccess"
                       : module == "CS" ? "charCSAllowAccess" : "charDIAllowAccess";
            return RouteHelpers.Refused(ctx, key, "You have no access to " + Store.DocumentName(module).ToLowerInvariant() + "s.");
        }

        /// <summary>
        /// One page of the module's documents that pass the filters, newest first; every row carries
        /// the number of matching documents in intRecordCount.
        /// </summary>
        private static IResult Listing(HttpContext ctx, Store store, string module, long perPage, long pageNo, bool activeOnly,
            string keywords, Func<IDocumentRecord, bool> filter)
        {
            if (Refused(ctx, module) is IResult refused) return refused;
            string key = (keywords ?? "").Trim();
            lock (store.Lock)
            {
                var docs = store.DocumentsOf(module).ToList();
                docs.ForEach(store.RefreshDocument);
                var matching = docs
                    .Where(d => !activeOnly || !d.IsDeleted)
                    .Where(d => key == "" || Has(d.State.varTrxNo, key) || Has(d.CustShortNm, key) || Has(d.State.charRef, key) || Has(d.SearchText, key))
                    .Where(filter)
                    .OrderByDescending(d => d.DocDate.Date).ThenByDescending(d => d.DocNo)
                    .ToList();
                var rows = Page(matching, pageNo, perPage).Select(d => Row(d, matching.Count)).ToList();
                return Json.Reply(rows);
            }
        }

        /// <summary>The document as a row of its listing (also the Output of a save reply).</summary>
        public static object Row(IDocumentRecord d, long recordCount)
        {
            string status = d.IsDeleted ? "DELETED"
                          : d is SalesOrderRecord salesOrder ? salesOrder.General.varTrxStatus
                          : d.Module == "DO" ? (d.State.bitIsInvoiced ? "INVOICED" : "OPEN")
                          : d.Module == "CS" ? "PAID" : "OPEN";
            switch (d)
            {
                case SalesOrderRecord _:
                    return new SalesOrderListingOutputModel
                    {
                        intSONo = d.DocNo, varTrxNo = d.State.varTrxNo, varCustShortNm = d.CustShortNm ?? "", varTrxStatus = status,
                        charCustType = d.State.charCustType ?? "", charRef = d.State.charRef ?? "", dtSODate = d.DocDate,
                        decSOAfterCalcAmt = d.NetAmt, intRecordCount = recordCount, charCurrCode = d.CurrCode, varSalmanNm = d.State.varSalmanNm,
                        blnIsReadOnly = d.IsReadOnly, blnIsAllowDelete = !d.IsDeleted,
                    };
                case DeliveryOrderRecord _:
                    return new DeliveryOrderListingOutputModel
                    {
                        intDONo = d.DocNo, dtCustDODate = d.DocDate, varTrxNo = d.State.varTrxNo, varCustShortNm = d.CustShortNm ?? "",
                        charCustType = d.State.charCustType ?? "", charRef = d.State.charRef ?? "", charCurrCode = d.CurrCode,
                        intRecordCount = recordCount, decDOAfterCalcAmt = d.NetAmt, blnIsReadOnly = d.IsReadOnly,
                        blnIsAllowDelete = !d.IsDeleted, varTrxStatus = status, bitIsDelete = d.IsDeleted,
                    };
                case CashSalesRecord _:
                    return new CashSalesListingOutputModel
                    {
                        intCSNo = d.DocNo, dtTransactionDate = d.DocDate, varTrxNo = d.State.varTrxNo, varCustShortNm = d.CustShortNm ?? "",
                        charCustType = d.State.charCustType ?? "", charRef = d.State.charRef ?? "", charCurrCode = d.CurrCode,
                        decAfterCalcAmt = d.NetAmt, intRecordCount = recordCount, blnIsReadOnly = d.IsReadOnly,
                        blnIsAllowDelete = !d.IsDeleted, varTrxStatus = status, bitIsDelete = d.IsDeleted,
                    };
                default:
                    return new DirectInvoiceListingOutputModel
                    {
                        intDONo = d.DocNo, dtCustDODate = d.DocDate, varTrxNo = d.State.varTrxNo, varCustShortNm = d.CustShortNm ?? "",
                        charCustType = d.State.charCustType ?? "", charRef = d.State.charRef ?? "", charCurrCode = d.CurrCode ?? "",
                        intRecordCount = recordCount, decDOAfterCalcAmt = d.NetAmt, blnIsReadOnly = d.IsReadOnly,
                        blnIsAllowDelete = !d.IsDeleted, varTrxStatus = status, bitIsDelete = d.IsDeleted,
                    };
            }
        }

        /// <summary>The document as saved, in the app's model (General and Items only).</summary>
        private static IResult Details(HttpContext ctx, Store store, string module, long docNo)
        {
            if (Refused(ctx, module) is IResult refused) return refused;
            lock (store.Lock)
            {
                var doc = store.FindDocument(module, docNo);
                if (doc == null) return Json.Error(404, Store.DocumentName(module) + " " + docNo + " was not found.");
                store.RefreshDocument(doc);
                switch (doc)
                {
                    case SalesOrderRecord so: return Json.Reply(new SalesOrderOutputModel { General = so.General, Items = so.Items });
                    case DeliveryOrderRecord dor: return Json.Reply(new DeliveryOrderOutputModel { General = dor.General, Items = dor.Items });
                    case CashSalesRecord cs: return Json.Reply(new CashSalesOutputModel { General = cs.General, Items = cs.Items });
                    default:
                        var di = (DirectInvoiceRecord)doc;
                        return Json.Reply(new DirectInvoiceOutputModel { General = di.General, Items = di.Items });
                }
            }
        }

        /// <summary>
        /// Saves the document the app sends (intSONo/intDONo/intCSNo 0: a new one with a new number;
        /// else an update of that one). Totals are worked out again from the lines. When the check
        /// of the customer's rules finds something needing approval, nothing is saved and the reply
        /// has HasAR false with the title, message, line results and authorisation details that the
        /// app shows in its network-approval request.
        /// </summary>
        private static async Task<IResult> Save<TRecord>(HttpContext ctx, Store store, string module) where TRecord : class, IDocumentRecord
        {
            if (Refused(ctx, module) is IResult refused) return refused;
            IDocumentRecord doc = await Json.ReadAsync<TRecord>(ctx.Request);
            if (doc == null || doc.IsEmpty) return Json.Error(400, "There is nothing to be saved.");
            lock (store.Lock)
            {
                var invalid = store.ValidateSave(doc, false);
                if (invalid != null) return Json.Error(invalid.Item1, invalid.Item2);
                store.ComputeTotals(doc);
                var check = store.CheckDocument(doc);
                if (check.Blocked) return Json.Reply(SaveReply(null, check, false, module));
                var saved = store.SaveDocument(doc, ApiServerApp.CurrentUser(ctx));
                return Json.Reply(SaveReply(Row(saved, 1), check, true, module));
            }
        }

        /// <summary>The module's Save*OutputModel. HasAR true: saved (Output is the saved row).</summary>
        public static object SaveReply(object row, DocumentCheck check, bool saved, string module)
        {
            string title = saved ? "" : check.Title;
            string msg = saved ? "" : check.Message;
            var auth = saved ? new List<Daltelor.JALDARA.APIModels.NetworkApprovalAuthorizationInfoModel>() : check.Authorization;
            switch (module)
            {
                case "SO":
                    return new SalesOrderSaveOutputModel { Output = (SalesOrderListingOutputModel)row, varTitle = title, varHeaderARValidationMsg = msg,
                        ARResult = check.ARResult, AuthorizationResult = auth, HasAR = saved };
                case "DO":
                    return new DeliveryOrderSaveOutputModel { Output = (DeliveryOrderListingOutputModel)row, varTitle = title, varHeaderARValidationMsg = msg,
                        ARResult = check.ARResult, AuthorizationResult = auth, HasAR = saved };
                case "CS":
                    return new CashSalesSaveOutputModel { Output = (CashSalesListingOutputModel)row, varTitle = title, varHeaderARValidationMsg = msg,
                        ARResult = check.ARResult, AuthorizationResult = auth, HasAR = saved };
                default:
                    return new DirectInvoiceSaveOutputModel { Output = (DirectInvoiceListingOutputModel)row, varTitle = title, varHeaderARValidationMsg = msg,
                        ARResult = check.ARResult, AuthorizationResult = auth, HasAR = saved };
            }
        }

        /// <summary>The rounding table (one row per last cent digit); key SO, DO, CS or IV.</summary>
        private static IResult RoundSettings(HttpContext ctx, Store store, string module, string key)
        {
            if (Refused(ctx, module) is IResult refused) return refused;
            lock (store.Lock)
            {
                var rows = store.RoundSettings.Where(r => string.Equals(r.varShortNm, key?.Trim(), StringComparison.OrdinalIgnoreCase))
                    .OrderBy(r => r.intRemainder).ToList();
                if (rows.Count == 0) return Json.Error(400, "Unknown rounding setting: " + key);
                return Json.Reply(rows);
            }
        }

        /// <summary>200 with an empty body when the document may be deleted, else 200 with the reason (the app shows it).</summary>
        private static IResult DeleteValidation(HttpContext ctx, Store store, string module, long docNo)
        {
            if (Refused(ctx, module) is IResult refused) return refused;
            lock (store.Lock)
            {
                var doc = store.FindDocument(module, docNo);
                if (doc == null) return Json.Error(404, Store.DocumentName(module) + " " + docNo + " was not found.");
                store.RefreshDocument(doc);
                return Results.Text(store.DeleteValidation(doc), "text/plain");
            }
        }

        /// <summary>Marks the document deleted with the reason given (varMsg); it stays listed with bitIsActive false.</summary>
        private static IResult Delete(HttpContext ctx, Store store, string module, long docNo, string varMsg)
        {
            if (Refused(ctx, module) is IResult refused) return refused;
            if (string.IsNullOrWhiteSpace(varMsg)) return Json.Error(400, "Please enter the reason of deletion.");
            lock (store.Lock)
            {
                var doc = store.FindDocument(module, docNo);
                if (doc == null) return Json.Error(404, Store.DocumentName(module) + " " + docNo + " was not found.");
                store.RefreshDocument(doc);
                string refusal = store.DeleteValidation(doc);
                if (refusal != "") return Json.Error(409, refusal);
                store.DeleteDocument(doc, varMsg.Trim(), ApiServerApp.CurrentUser(ctx));
                return Results.Ok();
            }
        }
    }
}
