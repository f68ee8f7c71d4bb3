// The company-server stand-in of this project: network approval - a document whose save was blocked
// by the customer's rules is sent as a request; an approver lists the requests, opens one, and
// approves it (which saves the document) or rejects it, giving a reason either way.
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
    public static class NetworkApprovalRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // Stores a request for the blocked document the app sends (SOData, DOData, CSData or
            // DIData by varModuleShortNm; intTrxID 0 for a new document) and answers its new ID.
            // Without authorisation details from the app, the check is run again for them.
            app.MapPost("api/v1.0/NetworkApproval/SaveNetworkApproval", async (HttpContext ctx) =>
            {
                var request = await Json.ReadAsync<NetworkApprovalTransactionDetailsInputModel>(ctx.Request);
                if (request == null) return Json.Error(400, "There is no request to save.");
                request.varModuleShortNm = (request.varModuleShortNm ?? "").Trim().ToUpperInvariant();
                if (DocumentRoutes.Refused(ctx, request.varModuleShortNm) is IResult refused) return refused;
                if (string.IsNullOrWhiteSpace(request.varRequestReason)) return Json.Error(400, "Please enter the reason of the request.");

                lock (store.Lock)
                {
                    var doc = store.DocumentOfRequest(request);
                    if (doc == null) return Json.Error(400, "The request has no " + request.varModuleShortNm + " document.");
                    if (doc.DocNo != request.intTrxID) return Json.Error(400, "intTrxID does not match the document's number.");
                    var invalid = store.ValidateSave(doc, false);
                    if (invalid != null) return Json.Error(invalid.Item1, invalid.Item2);

                    if (request.AuthorizationDetails == null || request.AuthorizationDetails.Count == 0)
                    {
                        store.ComputeTotals(doc);
                        request.AuthorizationDetails = store.CheckDocument(doc).Authorization;
                    }
                    var user = ApiServerApp.CurrentUser(ctx);
                    var record = new NetworkApprovalRecord
                    {
                        intNetAppID = store.NetworkApprovals.Select(r => r.intNetAppID).DefaultIfEmpty(0).Max() + 1,
                        varModuleShortNm = request.varModuleShortNm,
                        intTrxID = request.intTrxID,
                        varCreatedBy = user?.charUserID,
                        dtCreatedDate = DateTime.Now,
                        Request = request,
                    };
                    store.NetworkApprovals.Add(record);
                    return Json.Reply(record.intNetAppID);
                }
            });

            // Newest first. bitIsPending keeps the pending requests (and the rejected ones too with
            // blnIncludeReject); otherwise all. varSearchKey is looked for in the document number,
            // customer, requester, module and request reason.
            app.MapPost("api/v1.0/NetworkApproval/GetNetworkApprovalListing", async (HttpContext ctx) =>
            {
                if (Refused(ctx) is IResult refused) return refused;
                var input = await Json.ReadAsync<NetworkApprovalListingInputModel>(ctx.Request) ?? new NetworkApprovalListingInputModel();
                string key = (input.varSearchKey ?? "").Trim();
                lock (store.Lock)
                {
                    var rows = store.NetworkApprovals
                        .Where(r => !input.bitIsPending || r.IsPending || (input.blnIncludeReject && r.varStatus == NetworkApprovalRecord.Rejected))
                        .OrderByDescending(r => r.dtCreatedDate).ThenByDescending(r => r.intNetAppID)
                        .Select(store.ApprovalRow)
                        .Where(row => key == "" || Has(row.varTrxNo, key) || Has(row.varCustNm, key) || Has(row.charRef, key)
                                   || Has(row.varCreatedBy, key) || Has(row.varShortNm, key) || Has(row.varRequestReason, key))
                        .ToList();
                    var page = Page(rows, input.intCurrentPageNo, input.intCountPerPage).ToList();
                    page.ForEach(row => row.intRecordCount = rows.Count);
                    return Json.Reply(page);
                }
            });

            // The request's permissions and customer facts (split by varType), its lines with their
            // messages, and the request reason. A pending request stored without authorisation
            // details gets them from the check, run now.
            app.MapGet("api/v1.0/NetworkApproval/GetNetworkApprovalDetails/{intNetAppID}", (HttpContext ctx, long intNetAppID) =>
            {
                if (Refused(ctx) is IResult refused) return refused;
                lock (store.Lock)
                {
                    var record = store.NetworkApprovals.FirstOrDefault(r => r.intNetAppID == intNetAppID);
                    if (record == null) return Json.Error(404, "Network approval request " + intNetAppID + " was not found.");
                    var doc = store.DocumentOfRequest(record.Request);
                    if (record.IsPending && doc != null && (record.Request.AuthorizationDetails == null || record.Request.AuthorizationDetails.Count == 0))
                    {
                        store.ComputeTotals(doc);
                        record.Request.AuthorizationDetails = store.CheckDocument(doc).Authorization;
                    }
                    var auth = record.Request.AuthorizationDetails ?? new List<Daltelor.JALDARA.APIModels.NetworkApprovalAuthorizationInfoModel>();
                    var lines = doc?.Lines() ?? new List<DocumentLine>();
                    lines.ForEach(store.DocFillLine);
                    return Json.Reply(new NetworkApprovalDetailsOutputModel
                    {
                        NAForAuthorisationDetails = new NetworkApprovalForAuthorisationDetailsOutputModel
                        {
                            CustomerInfo = auth.Where(a => string.Equals(a.varType, "CUSTOMER", StringComparison.OrdinalIgnoreCase)).ToList(),
                            PermissionRequired = auth.Where(a => !string.Equals(a.varType, "CUSTOMER", StringComparison.OrdinalIgnoreCase)).ToList(),
                        },
                        NAItems = lines.Select(l => new NetworkApprovalDetailsItemsOutputModel
                        {
                            intInvID = l.intInvID, charItemCode = l.charItemCode, varDesc = l.varDesc, varModel = l.varModel,
                            varBrandNm = l.varBrandNm, decOrderQty = l.decOrderQty, decUnitPrice = l.decUnitPrice,
                            decDiscPercent1 = l.decDiscPercent1, decDiscPercent2 = l.decDiscPercent2,
                            decTotalAmt = Math.Round(l.decAfterDiscAmt, 2), varARValidationMsg = l.varARValidationMsg ?? "",
                        }).ToList(),
                        varRequestReason = record.Request.varRequestReason,
                    });
                }
            });

            // Approves a pending request with the reason in varApproveReason, and saves its document
            // (a new number for a new one, an update for an existing one), past the check.
            app.MapPost("api/v1.0/NetworkApproval/ApproveNetworkApproval", async (HttpContext ctx) =>
            {
                if (Refused(ctx) is IResult refused) return refused;
                var decision = await Json.ReadAsync<Decision>(ctx.Request);
                lock (store.Lock)
                {
                    var record = Pending(store, decision, out IResult error);
                    if (record == null) return error;

                    var doc = store.DocumentOfRequest(record.Request);
                    var invalid = store.ValidateSave(doc, true);
                    if (invalid != null) return Json.Error(invalid.Item1, invalid.Item2);
                    var saved = store.SaveDocument(doc, ApiServerApp.CurrentUser(ctx));

                    Decide(record, NetworkApprovalRecord.Approved, decision, ctx);
                    record.varTrxNo = saved.State.varTrxNo;
                    record.intTrxID = saved.DocNo;
                    return Json.Reply(store.ApprovalRow(record));
                }
            });

            // Rejects a pending request with the reason in varApproveReason; the document stays as it was.
            app.MapPost("api/v1.0/NetworkApproval/RejectNetworkApproval", async (HttpContext ctx) =>
            {
                if (Refused(ctx) is IResult refused) return refused;
                var decision = await Json.ReadAsync<Decision>(ctx.Request);
                lock (store.Lock)
                {
                    var record = Pending(store, decision, out IResult error);
                    if (record == null) return error;
                    Decide(record, NetworkApprovalRecord.Rejected, decision, ctx);
                    return Json.Reply(store.ApprovalRow(record));
                }
            });
        }

        /// <summary>What approve and reject read of the NetworkApprovalListingOutputModel the app sends.</summary>
        private class Decision
        {
            public long intNetAppID { get; set; }
            public string varApproveReason { get; set; }
        }

        private static NetworkApprovalRecord Pending(Store store, Decision decision, out IResult error)
        {
            error = null;
            if (decision == null || decision.intNetAppID <= 0) { error = Json.Error(400, "Which request? intNetAppID is missing."); return null; }
            if (string.IsNullOrWhiteSpace(decision.varApproveReason)) { error = Json.Error(400, "Please provide a reason."); return null; }
            var record = store.NetworkApprovals.FirstOrDefault(r => r.intNetAppID == decision.intNetAppID);
            if (record == null) { error = Json.Error(404, "Network approval request " + decision.intNetAppID + " was not found."); return null; }
            if (!record.IsPending) { error = Json.Error(409, "Request " + record.intNetAppID + " is already " + record.varStatus.ToLowerInvariant() + "."); return null; }
            return record;
        }

        private static void Decide(NetworkApprovalRecord record, string status, Decision decision, HttpContext ctx)
        {
            record.varStatus = status;
            record.varApproveReason = decision.varApproveReason.Trim();
            record.varDecidedBy = ApiServerApp.CurrentUser(ctx)?.charUserID;
            record.dtDecidedDate = DateTime.Now;
        }

        /// <summary>403 without the network-approval access right.</summary>
        private static IResult Refused(HttpContext ctx)
        {
            return RouteHelpers.Refused(ctx, "charTrxNetApprovalAllowAccess", "You have no access to network approval.");
        }
    }
}
