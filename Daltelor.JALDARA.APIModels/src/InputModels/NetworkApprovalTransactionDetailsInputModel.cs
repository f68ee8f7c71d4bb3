/*
 * Holds one transaction's approval details: module short name, transaction ID and the request and
 * approval reasons. It also holds one slot each for sales order, delivery order, cash sales and
 * direct invoice data, plus a list of authorization entries. These are plain properties with no
 * change notification.
 */
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class NetworkApprovalTransactionDetailsInputModel
    {
        public string varModuleShortNm { get; set; }
        public long intTrxID { get; set; }
        public string varRequestReason { get; set; }
        public string varApproveReason { get; set; }

        /// <summary>
        /// Four separate typed slots are kept, one per transaction kind. Nothing here enforces
        /// which of them is filled.
        /// </summary>
        public SalesOrderOutputModel SOData { get; set; }
        public DeliveryOrderOutputModel DOData { get; set; }
        public CashSalesOutputModel CSData { get; set; }
        public DirectInvoiceOutputModel DIData { get; set; }

        public List<NetworkApprovalAuthorizationInfoModel> AuthorizationDetails { get; set; }
    }
}
