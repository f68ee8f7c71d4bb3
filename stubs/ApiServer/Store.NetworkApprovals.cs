// The company-server stand-in of this project: the store's network-approval requests. A request
// keeps the blocked document as the app sent it (SOData, DOData, CSData or DIData), the permissions
// and customer facts of the check, and its status; approving it saves the document.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Newtonsoft.Json;

namespace ApiServer
{
    public partial class Store
    {
        public List<NetworkApprovalRecord> NetworkApprovals { get; set; } = new List<NetworkApprovalRecord>();

        /// <summary>
        /// Dates of the seeded requests from intDaysAgo: asked at 10:00 that day (the document as
        /// sent carries that date), decided at 11:00.
        /// </summary>
        public void PrepareApprovals()
        {
            foreach (var r in NetworkApprovals)
            {
                DateTime day = SeedDate.DaysAgo(r.intDaysAgo);
                r.dtCreatedDate = day.AddHours(10);
                r.dtDecidedDate = r.IsPending ? (DateTime?)null : day.AddHours(11);
                var q = r.Request;
                if (q?.SOData?.General != null) q.SOData.General.dtSODate = day;
                if (q?.DOData?.General != null) q.DOData.General.dtCustDODate = day;
                if (q?.CSData?.General != null) q.CSData.General.dtTransactionDate = day;
                if (q?.DIData?.General != null) q.DIData.General.dtCustDODate = day;
            }
        }

        /// <summary>The pending request for a saved document, or null (new documents have number 0).</summary>
        public NetworkApprovalRecord PendingApprovalOf(string module, long docNo)
        {
            if (docNo <= 0) return null;
            return NetworkApprovals.FirstOrDefault(r => r.IsPending && r.intTrxID == docNo
                && string.Equals(r.varModuleShortNm, module, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A copy of the request's document as a record of the store, or null when it has none.</summary>
        public IDocumentRecord DocumentOfRequest(NetworkApprovalTransactionDetailsInputModel request)
        {
            switch ((request?.varModuleShortNm ?? "").Trim().ToUpperInvariant())
            {
                case "SO": return CopyAs<SalesOrderRecord>(request.SOData?.General == null ? null : request.SOData);
                case "DO": return CopyAs<DeliveryOrderRecord>(request.DOData?.General == null ? null : request.DOData);
                case "CS": return CopyAs<CashSalesRecord>(request.CSData?.General == null ? null : request.CSData);
                case "DI": return CopyAs<DirectInvoiceRecord>(request.DIData?.General == null ? null : request.DIData);
                default: return null;
            }
        }

        private static T CopyAs<T>(object document) where T : class
        {
            return document == null ? null : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(document));
        }

        /// <summary>The request as a listing row; the flags are set before the reason, as the model needs.</summary>
        public NetworkApprovalListingOutputModel ApprovalRow(NetworkApprovalRecord r)
        {
            var doc = DocumentOfRequest(r.Request);
            long custID = doc?.CustID ?? 0;
            var cust = FindCustomer(custID)?.Info;
            string custName = cust?.varCustNm ?? cust?.varCustShortNm ?? doc?.CustShortNm ?? "";
            if (custID <= 0 && r.varModuleShortNm == "CS") custName = "CASH SALES";

            var row = new NetworkApprovalListingOutputModel
            {
                intNetAppID = r.intNetAppID,
                charRef = doc == null ? "" : DocCustRef(doc),
                varCreatedBy = r.varCreatedBy,
                intCustID = custID,
                varCustNm = custName,
                charCustType = doc == null ? "" : DocCustType(doc),
                intSuppID = 0,
                varSuppNm = "",
                charSuppType = "",
                varTrxNo = ApprovalTrxNo(r),
                blnIsDelete = r.varStatus == NetworkApprovalRecord.Rejected ? "True" : "False",
                blnIsApproved = r.varStatus == NetworkApprovalRecord.Approved ? "True" : "False",
                varRequestReason = r.Request?.varRequestReason ?? "",
                dtCreatedDate = r.dtCreatedDate,
                varShortNm = r.varModuleShortNm,
            };
            row.varApproveReason = r.varApproveReason;
            row.blnIsReadOnly = !r.IsPending;
            row.varStatus = r.IsPending ? "Pending" : r.varStatus == NetworkApprovalRecord.Approved ? "Approved" : "Rejected";
            return row;
        }

        /// <summary>The document's number, or "New SO" (etc.) while a new document waits for approval.</summary>
        public string ApprovalTrxNo(NetworkApprovalRecord r)
        {
            if (!string.IsNullOrEmpty(r.varTrxNo)) return r.varTrxNo;
            var doc = r.intTrxID > 0 ? FindDocument(r.varModuleShortNm, r.intTrxID) : null;
            return doc?.State.varTrxNo ?? ("New " + r.varModuleShortNm);
        }
    }

    /// <summary>A network-approval request.</summary>
    public class NetworkApprovalRecord
    {
        public const string Pending = "PENDING", Approved = "APPROVED", Rejected = "REJECTED";

        public long intNetAppID { get; set; }
        /// <summary>SO, DO, CS or DI.</summary>
        public string varModuleShortNm { get; set; }
        /// <summary>The document's number; 0 for a new document.</summary>
        public long intTrxID { get; set; }
        /// <summary>The document number once the document is saved (set on approval of a new one).</summary>
        public string varTrxNo { get; set; }
        /// <summary>PENDING, APPROVED or REJECTED.</summary>
        public string varStatus { get; set; } = Pending;
        public string varCreatedBy { get; set; }

        /// <summary>Seed: the day of the request as days before the load day (PrepareApprovals sets the dates).</summary>
        public int intDaysAgo { get; set; }

        public DateTime dtCreatedDate { get; set; }
        /// <summary>The approver's reason, for approving or for rejecting.</summary>
        public string varApproveReason { get; set; }
        public string varDecidedBy { get; set; }
        public DateTime? dtDecidedDate { get; set; }
        /// <summary>What the app sent: the document, the request reason and the authorisation details.</summary>
        public NetworkApprovalTransactionDetailsInputModel Request { get; set; }

        [JsonIgnore]
        public bool IsPending => varStatus == Pending;
    }
}
