// The company-server stand-in of this project: the store's customers (info, addresses, branches, extra
// fields, receipts and post-dated cheques), the sales invoices of the past, and what is worked out
// from them and the store's documents: sales lines per item, open sales-order lines, ledger and aging.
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
        public List<CustomerRecord> Customers { get; set; } = new List<CustomerRecord>();

        /// <summary>Sales invoices issued before the documents the app saves (the sales history of the seed).</summary>
        public List<SalesInvoiceRecord> SalesInvoices { get; set; } = new List<SalesInvoiceRecord>();

        public CustomerRecord CustomerOf(long intCustID) => Customers.FirstOrDefault(c => c.intCustID == intCustID);

        /// <summary>
        /// Every sale of an item, newest first: the lines of the seeded invoices and of the store's
        /// delivery orders, cash sales and direct invoices (not deleted). Documents carry no
        /// warehouse, so their lines count as sold from the main warehouse; the salesman is the customer's.
        /// </summary>
        public List<SalesLine> SalesLines(long intInvID)
        {
            var lines = new List<SalesLine>();
            foreach (var inv in SalesInvoices)
            {
                foreach (var l in inv.Lines.Where(l => l.intInvID == intInvID))
                    lines.Add(NewSalesLine("IV", inv.intTrxNo, inv.varTrxNo, inv.dtTrxDate, inv.intCustID, inv.intWarehouseID, l.decQty, l.decUnitPrice));
            }
            foreach (DeliveryOrderOutputModel d in DeliveryOrders)
            {
                if (d.General == null || IsDeletedDoc(d.General.blnIsDelete)) continue;
                foreach (var l in (d.Items ?? new System.Collections.ObjectModel.ObservableCollection<DeliveryOrderItemOutputModel>()).Where(l => l.intInvID == intInvID))
                    lines.Add(NewSalesLine("DO", d.General.intDONo, DocTrxNo(d, "DO", d.General.intDONo), d.General.dtCustDODate, d.General.intCustID, MainWarehouseID, l.decOrderQty, l.decUnitPrice));
            }
            foreach (CashSalesOutputModel c in CashSales)
            {
                if (c.General == null || IsDeletedDoc(c.General.blnIsDelete)) continue;
                foreach (var l in (c.Items ?? new System.Collections.ObjectModel.ObservableCollection<CashSalesItemOutputModel>()).Where(l => l.intInvID == intInvID))
                    lines.Add(NewSalesLine("CS", c.General.intCSNo, DocTrxNo(c, "CS", c.General.intCSNo), c.General.dtTransactionDate, c.General.intCustID, MainWarehouseID, l.decOrderQty, l.decUnitPrice));
            }
            foreach (DirectInvoiceOutputModel i in DirectInvoices)
            {
                if (i.General == null || IsDeletedDoc(i.General.blnIsDelete)) continue;
                foreach (var l in (i.Items ?? new System.Collections.ObjectModel.ObservableCollection<DirectInvoiceItemOutputModel>()).Where(l => l.intInvID == intInvID))
                    lines.Add(NewSalesLine("IV", i.General.intDONo, DocTrxNo(i, "IV", i.General.intDONo), i.General.dtCustDODate, i.General.intCustID, MainWarehouseID, l.decOrderQty, l.decUnitPrice));
            }
            return lines.OrderByDescending(l => l.dtTrxDate).ThenByDescending(l => l.varTrxNo).ToList();
        }

        /// <summary>The lines of the store's sales orders (not deleted) for an item, newest first.</summary>
        public List<SalesOrderLine> SalesOrderLines(long intInvID)
        {
            var lines = new List<SalesOrderLine>();
            foreach (SalesOrderOutputModel so in SalesOrders)
            {
                if (so.General == null || IsDeletedDoc(so.General.blnIsDelete)) continue;
                var cust = CustomerOf(so.General.intCustID);
                foreach (var l in (so.Items ?? new System.Collections.ObjectModel.ObservableCollection<SalesOrderItemOutputModel>()).Where(l => l.intInvID == intInvID))
                {
                    lines.Add(new SalesOrderLine
                    {
                        varTrxNo = string.IsNullOrEmpty(so.General.varTrxNo) ? DocTrxNo(so, "SO", so.General.intSONo) : so.General.varTrxNo,
                        dtSODate = so.General.dtSODate,
                        intCustID = so.General.intCustID,
                        charRef = cust?.Info.charRef ?? so.General.charRef,
                        varCustNm = cust?.Info.varCustNm ?? so.General.varCustShortNm,
                        varCustShortNm = cust?.Info.varCustShortNm ?? so.General.varCustShortNm,
                        charCurrCode = so.General.charCurrCode ?? cust?.Info.charCurrCode,
                        intSalManID = cust?.intSalManID ?? 0,
                        intWarehouseID = MainWarehouseID,
                        decTotalAmt = so.General.decTotalAmt,
                        decOrderQty = l.decOrderQty,
                        decOSQty = Math.Max(0, l.decOSQty),
                        decUnitPrice = l.decUnitPrice,
                    });
                }
            }
            return lines.OrderByDescending(l => l.dtSODate).ToList();
        }

        /// <summary>
        /// A customer's ledger, oldest first: the seeded invoices (one entry each, the sum of their
        /// lines), the store's direct invoices, and the customer's own entries (receipts, credit notes).
        /// </summary>
        public List<LedgerEntry> CustomerLedger(CustomerRecord cust)
        {
            var entries = cust.Ledger.Select(e => new LedgerEntry
            {
                dtTrxDate = e.dtTrxDate, charType = e.charType, varTypeDesc = e.varTypeDesc, varTrxNo = e.varTrxNo, decAmt = e.decAmt,
            }).ToList();
            foreach (var inv in SalesInvoices.Where(i => i.intCustID == cust.intCustID))
            {
                entries.Add(new LedgerEntry
                {
                    dtTrxDate = inv.dtTrxDate, charType = "IV", varTypeDesc = "Invoice", varTrxNo = inv.varTrxNo,
                    decAmt = Math.Round(inv.Lines.Sum(l => l.decQty * l.decUnitPrice) * (1 + inv.decTaxRate / 100m), 2),
                });
            }
            foreach (DirectInvoiceOutputModel i in DirectInvoices)
            {
                if (i.General == null || i.General.intCustID != cust.intCustID || IsDeletedDoc(i.General.blnIsDelete)) continue;
                decimal amount = i.General.decNetAmt != 0 ? i.General.decNetAmt : (i.Items?.Sum(l => l.decSubTotal) ?? 0);
                entries.Add(new LedgerEntry
                {
                    dtTrxDate = i.General.dtCustDODate, charType = "IV", varTypeDesc = "Invoice",
                    varTrxNo = DocTrxNo(i, "IV", i.General.intDONo), decAmt = amount,
                });
            }
            return entries.OrderBy(e => e.dtTrxDate).ThenByDescending(e => e.decAmt).ToList();
        }

        private SalesLine NewSalesLine(string charType, long intTrxNo, string varTrxNo, DateTime date, long intCustID, long intWarehouseID, decimal qty, decimal price)
        {
            var cust = CustomerOf(intCustID);
            return new SalesLine
            {
                charType = charType, intTrxNo = intTrxNo, varTrxNo = varTrxNo, dtTrxDate = date,
                intCustID = intCustID, charRef = cust?.Info.charRef ?? "", varCustNm = cust?.Info.varCustNm ?? "CASH SALES",
                varCustShortNm = cust?.Info.varCustShortNm ?? "CASH SALES", charCurrCode = cust?.Info.charCurrCode ?? "MYR",
                intSalManID = cust?.intSalManID ?? 0, intWarehouseID = intWarehouseID, decQty = qty, decUnitPrice = price,
            };
        }

        private static bool IsDeletedDoc(string blnIsDelete) => string.Equals(blnIsDelete, "true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A document's number as the documents area keeps it (a State object with varTrxNo), or the
        /// module prefix with the document number where it keeps none.
        /// </summary>
        private static string DocTrxNo(object doc, string prefix, long no)
        {
            object state = doc.GetType().GetProperty("State")?.GetValue(doc);
            string text = state?.GetType().GetProperty("varTrxNo")?.GetValue(state) as string;
            return string.IsNullOrEmpty(text) ? prefix + "-" + no.ToString("000000") : text;
        }
    }

    /// <summary>A customer with its addresses, branches and extra fields, in the app's own models.</summary>
    public class CustomerRecord
    {
        public long intCustID { get; set; }
        public CustomerDetailsInfoOutputModel Info { get; set; }
        public CustomerDetailsAddressesOutputModel Addresses { get; set; }
        public List<CustomerDetailsBranchesOutputModel> Branches { get; set; } = new List<CustomerDetailsBranchesOutputModel>();
        public List<ExtraFieldModel> Extra { get; set; } = new List<ExtraFieldModel>();

        /// <summary>SALESMAN_ALL, AREA_ALL and CUSTOMERGROUP_ALL values (the names in Info follow them).</summary>
        public long intSalManID { get; set; }
        public long intAreaCodeID { get; set; }
        public long intCustGrpID { get; set; }

        /// <summary>Ledger entries of its own: receipts and credit notes (negative), debit notes (positive).</summary>
        public List<LedgerEntryRecord> Ledger { get; set; } = new List<LedgerEntryRecord>();

        public List<PostDatedChequeRecord> PostDatedCheques { get; set; } = new List<PostDatedChequeRecord>();
    }

    /// <summary>A ledger entry of a customer or supplier, dated intDaysAgo days before today.</summary>
    public class LedgerEntryRecord
    {
        public int intDaysAgo { get; set; }
        public string charType { get; set; }
        public string varTypeDesc { get; set; }
        public string varTrxNo { get; set; }
        public decimal decAmt { get; set; }

        [JsonIgnore]
        public DateTime dtTrxDate => SeedDate.DaysAgo(intDaysAgo);
    }

    /// <summary>A ledger entry worked out from the store.</summary>
    public class LedgerEntry
    {
        public DateTime dtTrxDate { get; set; }
        public string charType { get; set; }
        public string varTypeDesc { get; set; }
        public string varTrxNo { get; set; }
        /// <summary>Positive raises what is owed (invoice), negative lowers it (payment, credit note).</summary>
        public decimal decAmt { get; set; }
    }

    /// <summary>A cheque received and dated intDaysAhead days after today.</summary>
    public class PostDatedChequeRecord
    {
        public string varBank { get; set; }
        public string varChqNo { get; set; }
        public int intDaysAhead { get; set; }
        public decimal decAmt { get; set; }

        [JsonIgnore]
        public DateTime dtChqDate => SeedDate.DaysAgo(-intDaysAhead);
    }

    /// <summary>A sales invoice of the past, dated intDaysAgo days before today.</summary>
    public class SalesInvoiceRecord
    {
        public long intTrxNo { get; set; }
        public string varTrxNo { get; set; }
        public int intDaysAgo { get; set; }
        public long intCustID { get; set; }
        public long intWarehouseID { get; set; } = 1;
        /// <summary>Sales tax in percent, added to the lines in the customer's ledger.</summary>
        public decimal decTaxRate { get; set; }
        public List<SalesInvoiceLine> Lines { get; set; } = new List<SalesInvoiceLine>();

        [JsonIgnore]
        public DateTime dtTrxDate => SeedDate.DaysAgo(intDaysAgo);
    }

    public class SalesInvoiceLine
    {
        public long intInvID { get; set; }
        public decimal decQty { get; set; }
        public decimal decUnitPrice { get; set; }
    }

    /// <summary>One sale of an item, worked out from the store.</summary>
    public class SalesLine
    {
        public string charType { get; set; }
        public long intTrxNo { get; set; }
        public string varTrxNo { get; set; }
        public DateTime dtTrxDate { get; set; }
        public long intCustID { get; set; }
        public string charRef { get; set; }
        public string varCustNm { get; set; }
        public string varCustShortNm { get; set; }
        public string charCurrCode { get; set; }
        public long intSalManID { get; set; }
        public long intWarehouseID { get; set; }
        public decimal decQty { get; set; }
        public decimal decUnitPrice { get; set; }
    }

    /// <summary>One line of a sales order, worked out from the store.</summary>
    public class SalesOrderLine
    {
        public string varTrxNo { get; set; }
        public DateTime dtSODate { get; set; }
        public long intCustID { get; set; }
        public string charRef { get; set; }
        public string varCustNm { get; set; }
        public string varCustShortNm { get; set; }
        public string charCurrCode { get; set; }
        public long intSalManID { get; set; }
        public long intWarehouseID { get; set; }
        public decimal decTotalAmt { get; set; }
        public decimal decOrderQty { get; set; }
        public decimal decOSQty { get; set; }
        public decimal decUnitPrice { get; set; }
    }
}
