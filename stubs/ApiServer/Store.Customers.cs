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

        public CustomerRecord FindCustomer(long intCustID) => Customers.FirstOrDefault(c => c.intCustID == intCustID);

        /// <summary>
        /// Fills what the seed keeps relative to the load day: the expiry of the additional credit
        /// limit and payment term. (The seeded sales invoices are numbered with the documents.)
        /// </summary>
        public void PrepareCustomers()
        {
            foreach (var c in Customers.Where(c => c.intAdtnDaysAhead > 0))
            {
                c.Info.dtAdtnCreditLimitExpDate = SeedDate.DaysAgo(-c.intAdtnDaysAhead);
                c.Info.dtAdtnPayTermExpDate = SeedDate.DaysAgo(-c.intAdtnDaysAhead);
            }
        }

        /// <summary>
        /// Every sale of an item, newest first: the lines of the seeded invoices and of the store's
        /// delivery orders, cash sales and direct invoices (not deleted; an invoice made from a
        /// delivery order is left out, the delivery order counts). Documents carry no warehouse, so
        /// their lines count as sold from the main warehouse; the salesman is the customer's.
        /// </summary>
        public List<SalesLine> SalesLines(long intInvID)
        {
            var lines = new List<SalesLine>();
            foreach (var inv in SalesInvoices)
            {
                foreach (var l in inv.Lines.Where(l => l.intInvID == intInvID))
                    lines.Add(NewSalesLine("IV", inv.intTrxNo, inv.varTrxNo, inv.dtTrxDate, inv.intCustID, inv.intWarehouseID, l.decQty, l.decUnitPrice));
            }
            foreach (var d in AllDocuments().Where(d => d.Module != "SO" && !d.IsDeleted && !IsInvoiceOfDelivery(d)))
            {
                string type = d.Module == "DI" ? "IV" : d.Module;
                foreach (var l in d.Lines().Where(l => l.intInvID == intInvID))
                    lines.Add(NewSalesLine(type, d.DocNo, d.State.varTrxNo, d.DocDate, d.CustID, MainWarehouseID, l.decOrderQty, l.decUnitPrice));
            }
            return lines.OrderByDescending(l => l.dtTrxDate).ThenByDescending(l => l.varTrxNo).ToList();
        }

        /// <summary>The lines of the store's sales orders (not deleted) for an item, newest first.</summary>
        public List<SalesOrderLine> SalesOrderLines(long intInvID)
        {
            var lines = new List<SalesOrderLine>();
            foreach (var so in SalesOrders.Cast<IDocumentRecord>().Where(d => !d.IsDeleted))
            {
                var cust = FindCustomer(so.CustID);
                foreach (var l in so.Lines().Where(l => l.intInvID == intInvID))
                {
                    lines.Add(new SalesOrderLine
                    {
                        varTrxNo = so.State.varTrxNo,
                        dtSODate = so.DocDate,
                        intCustID = so.CustID,
                        charRef = cust?.Info.charRef ?? so.State.charRef,
                        varCustNm = cust?.Info.varCustNm ?? so.CustShortNm,
                        varCustShortNm = cust?.Info.varCustShortNm ?? so.CustShortNm,
                        charCurrCode = so.CurrCode ?? cust?.Info.charCurrCode,
                        intSalManID = cust?.intSalManID ?? 0,
                        intWarehouseID = MainWarehouseID,
                        decTotalAmt = so.NetAmt,
                        decOrderQty = l.decOrderQty,
                        decOSQty = Math.Max(0, l.decOrderQty - DeliveredQty(l.intSODetailsNo)),
                        decUnitPrice = l.decUnitPrice,
                    });
                }
            }
            return lines.OrderByDescending(l => l.dtSODate).ToList();
        }

        /// <summary>
        /// A customer's ledger, oldest first: the seeded invoices, the store's direct invoices (not
        /// deleted; except leaves out the old version of one being saved), and the customer's own
        /// entries (receipts, credit notes, debit notes). Cash sales are paid at once and are not in it.
        /// </summary>
        public List<LedgerEntry> CustomerLedger(CustomerRecord cust, IDocumentRecord except = null)
        {
            var entries = cust.Ledger.Select(e => new LedgerEntry
            {
                dtTrxDate = e.dtTrxDate, charType = e.charType, varTypeDesc = e.varTypeDesc, varTrxNo = e.varTrxNo, decAmt = e.decAmt,
            }).ToList();
            foreach (var inv in SalesInvoices.Where(i => i.intCustID == cust.intCustID))
            {
                entries.Add(new LedgerEntry
                {
                    dtTrxDate = inv.dtTrxDate, charType = "IV", varTypeDesc = "Invoice", varTrxNo = inv.varTrxNo, decAmt = inv.decNetAmt,
                });
            }
            foreach (var d in DirectInvoices.Cast<IDocumentRecord>().Where(d => d.CustID == cust.intCustID && !d.IsDeleted))
            {
                if (except != null && except.Module == "DI" && except.DocNo == d.DocNo) continue;
                entries.Add(new LedgerEntry
                {
                    dtTrxDate = d.DocDate, charType = "IV", varTypeDesc = "Invoice", varTrxNo = d.State.varTrxNo, decAmt = d.NetAmt,
                });
            }
            return entries.OrderBy(e => e.dtTrxDate).ThenByDescending(e => e.decAmt).ToList();
        }

        /// <summary>The customer's cheques whose date is still to come (today's included).</summary>
        public List<PostDatedChequeRecord> OpenCheques(CustomerRecord cust)
        {
            return cust.PostDatedCheques.Where(q => q.dtChqDate >= Today).OrderBy(q => q.dtChqDate).ToList();
        }

        private SalesLine NewSalesLine(string charType, long intTrxNo, string varTrxNo, DateTime date, long intCustID, long intWarehouseID, decimal qty, decimal price)
        {
            var cust = FindCustomer(intCustID);
            return new SalesLine
            {
                charType = charType, intTrxNo = intTrxNo, varTrxNo = varTrxNo, dtTrxDate = date,
                intCustID = intCustID, charRef = cust?.Info.charRef ?? "CASH", varCustNm = cust?.Info.varCustNm ?? "CASH SALES",
                varCustShortNm = cust?.Info.varCustShortNm ?? "CASH SALES", charCurrCode = cust?.Info.charCurrCode ?? BaseCurrCode,
                intSalManID = cust?.intSalManID ?? 0, intWarehouseID = intWarehouseID, decQty = qty, decUnitPrice = price,
            };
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

        /// <summary>
        /// Why the account is on hold, when it is suspended (Info.charStatus S): every sales order,
        /// delivery order and invoice for it then needs network approval.
        /// </summary>
        public string varHoldReason { get; set; }

        /// <summary>Seed: the additional credit limit and payment term expire this many days after the load day (0: as in Info).</summary>
        public int intAdtnDaysAhead { get; set; }

        [JsonIgnore]
        public bool IsOnHold => string.Equals(Info?.charStatus, "S", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>A ledger entry of a customer or supplier, dated intDaysAgo days before the load day.</summary>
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

    /// <summary>A cheque received and dated intDaysAhead days after the load day.</summary>
    public class PostDatedChequeRecord
    {
        public string varBank { get; set; }
        public string varChqNo { get; set; }
        public int intDaysAhead { get; set; }
        public decimal decAmt { get; set; }

        [JsonIgnore]
        public DateTime dtChqDate => SeedDate.DaysAgo(-intDaysAhead);
    }

    /// <summary>A sales invoice of the past, dated intDaysAgo days before the load day (numbered at load).</summary>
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

        /// <summary>What the customer is billed: the lines with the tax, rounded to the sen.</summary>
        [JsonIgnore]
        public decimal decNetAmt => Math.Round(Lines.Sum(l => l.decQty * l.decUnitPrice) * (1 + decTaxRate / 100m), 2);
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
