// The company-server stand-in of this project: the store's suppliers (info, addresses, branches, extra
// fields, payments), their purchase orders, and what is worked out from them: purchase lines per item
// and the supplier ledger.
using System;
using System.Collections.Generic;
using System.Linq;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Newtonsoft.Json;

namespace ApiServer
{
    public partial class Store
    {
        public List<SupplierRecord> Suppliers { get; set; } = new List<SupplierRecord>();

        /// <summary>Purchase orders to the suppliers, with what was received of each line.</summary>
        public List<PurchaseOrderRecord> PurchaseOrders { get; set; } = new List<PurchaseOrderRecord>();

        public SupplierRecord FindSupplier(long intSuppID) => Suppliers.FirstOrDefault(s => s.intSuppID == intSuppID);

        /// <summary>The purchase-order lines of an item, newest first.</summary>
        public List<PurchaseLine> PurchaseLines(long intInvID)
        {
            return PurchaseOrders
                .SelectMany(po => po.Lines.Where(l => l.intInvID == intInvID).Select(l => new PurchaseLine
                {
                    Order = po,
                    decOrderQty = l.decOrderQty,
                    decDeliverQty = l.decDeliverQty,
                    decOSQty = Math.Max(0, l.decOrderQty - l.decDeliverQty),
                    decUnitPrice = l.decUnitPrice,
                }))
                .OrderByDescending(l => l.Order.dtTrxDate)
                .ToList();
        }

        /// <summary>
        /// A supplier's ledger, oldest first: one purchase invoice for what was received on each of
        /// its purchase orders (three days after the order), and the supplier's own entries (payments).
        /// </summary>
        public List<LedgerEntry> SupplierLedger(SupplierRecord supp)
        {
            var entries = supp.Ledger.Select(e => new LedgerEntry
            {
                dtTrxDate = e.dtTrxDate, charType = e.charType, varTypeDesc = e.varTypeDesc, varTrxNo = e.varTrxNo, decAmt = e.decAmt,
            }).ToList();
            foreach (var po in PurchaseOrders.Where(p => p.intSuppID == supp.intSuppID))
            {
                decimal amount = po.Lines.Sum(l => l.decDeliverQty * l.decUnitPrice);
                if (amount == 0) continue;
                entries.Add(new LedgerEntry
                {
                    dtTrxDate = po.dtTrxDate.AddDays(3), charType = "PI", varTypeDesc = "Purchase Invoice",
                    varTrxNo = po.varTrxNo.Replace("PO", "PI"), decAmt = amount,
                });
            }
            return entries.OrderBy(e => e.dtTrxDate).ThenByDescending(e => e.decAmt).ToList();
        }
    }

    /// <summary>A supplier with its addresses, branches and extra fields, in the app's own models.</summary>
    public class SupplierRecord
    {
        public long intSuppID { get; set; }
        public SupplierDetailsInfoOutputModel Info { get; set; }
        public SupplierDetailsAddressesOutputModel Addresses { get; set; }
        public List<SupplierDetailsBranchesOutputModel> Branches { get; set; } = new List<SupplierDetailsBranchesOutputModel>();
        public List<ExtraFieldModel> Extra { get; set; } = new List<ExtraFieldModel>();

        /// <summary>Ledger entries of its own: payments and debit notes (negative).</summary>
        public List<LedgerEntryRecord> Ledger { get; set; } = new List<LedgerEntryRecord>();
    }

    /// <summary>A purchase order dated intDaysAgo days before today, delivered to one warehouse.</summary>
    public class PurchaseOrderRecord
    {
        public long intPONo { get; set; }
        public string varTrxNo { get; set; }
        public int intDaysAgo { get; set; }
        public long intSuppID { get; set; }
        public long intWarehouseID { get; set; } = 1;
        public string charCurrCode { get; set; } = "MYR";
        public List<PurchaseOrderLine> Lines { get; set; } = new List<PurchaseOrderLine>();

        [JsonIgnore]
        public DateTime dtTrxDate => SeedDate.DaysAgo(intDaysAgo);

        [JsonIgnore]
        public decimal decTotalAmt => Lines.Sum(l => l.decOrderQty * l.decUnitPrice);
    }

    public class PurchaseOrderLine
    {
        public long intInvID { get; set; }
        public decimal decOrderQty { get; set; }
        public decimal decDeliverQty { get; set; }
        public decimal decUnitPrice { get; set; }
    }

    /// <summary>One purchase-order line of an item, with its order.</summary>
    public class PurchaseLine
    {
        public PurchaseOrderRecord Order { get; set; }
        public decimal decOrderQty { get; set; }
        public decimal decDeliverQty { get; set; }
        public decimal decOSQty { get; set; }
        public decimal decUnitPrice { get; set; }

        /// <summary>O nothing received yet, P part received, C all received (OUTSTANDINGSTATUS_ALL).</summary>
        public string charStatus => decDeliverQty <= 0 ? "O" : decOSQty > 0 ? "P" : "C";
    }
}
