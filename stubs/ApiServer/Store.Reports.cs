// The company-server stand-in of this project: the sums the dashboard and the reports work out from the
// store: sales (seeded invoices, direct invoices and cash sales) and what customers owe (their ledgers,
// the same ones the ledger card and customer aging show). Callers hold Lock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApiServer
{
    public partial class Store
    {
        /// <summary>The company's own currency; document amounts are turned into it by their rate.</summary>
        public const string BaseCurrCode = "MYR";

        /// <summary>
        /// Sales: every invoice (the seeded sales invoices and the direct invoices, charType IV) and
        /// cash sale (CS) that is not deleted, in the base currency with tax.
        /// </summary>
        public List<SaleEntry> SalesEntries()
        {
            var list = SalesInvoices.Select(i => new SaleEntry
            {
                charType = "IV", varTrxNo = i.varTrxNo, dtDate = i.dtTrxDate.Date, intCustID = i.intCustID, decAmt = i.decNetAmt,
            }).ToList();
            foreach (var d in CashSales.Cast<IDocumentRecord>().Concat(DirectInvoices).Where(d => !d.IsDeleted))
            {
                decimal rate = d is CashSalesRecord cs ? cs.General.decCurrRate : ((DirectInvoiceRecord)d).General.decCurrRate;
                list.Add(new SaleEntry
                {
                    charType = d.Module == "CS" ? "CS" : "IV", varTrxNo = d.State.varTrxNo, dtDate = d.DocDate.Date, intCustID = d.CustID,
                    decAmt = Math.Round(rate > 0 ? d.NetAmt * rate : d.NetAmt, 2),
                });
            }
            return list;
        }

        /// <summary>Sales dated from 'from' up to but not including 'to'; charType CS or IV, or null for both.</summary>
        public decimal SalesBetween(DateTime from, DateTime to, string charType = null)
        {
            return SalesEntries().Where(s => s.dtDate >= from && s.dtDate < to && (charType == null || s.charType == charType)).Sum(s => s.decAmt);
        }

        /// <summary>
        /// The aging of a customer's ledger as at a day (not after today): its entries up to then,
        /// receipts and credits set against the oldest invoices, overdue by its payment term.
        /// </summary>
        public Aging CustomerAging(CustomerRecord cust, DateTime asAt)
        {
            if (asAt > Today) asAt = Today;
            var entries = CustomerLedger(cust).Where(e => e.dtTrxDate.Date <= asAt.Date).ToList();
            return Aging.Of(entries, Aging.TermDays(cust.Info.charPayTerm), asAt);
        }
    }

    /// <summary>One sale: an invoice (IV) or a cash sale (CS), in the base currency.</summary>
    public class SaleEntry
    {
        public string charType { get; set; }
        public string varTrxNo { get; set; }
        public DateTime dtDate { get; set; }
        public long intCustID { get; set; }
        public decimal decAmt { get; set; }
    }

    /// <summary>
    /// Aging of a customer's or supplier's ledger: payments and credits are set against the oldest
    /// invoices; what stays open is put by the month it was issued in, counted back from this month
    /// (the app labels the buckets with the months back from today, whatever day the aging is for).
    /// </summary>
    public class Aging
    {
        public decimal Total { get; set; }
        public decimal Overdue { get; set; }

        /// <summary>The day the oldest open invoice past its term fell due, or null.</summary>
        public DateTime? OldestDue { get; set; }

        /// <summary>[0] dated after this month, [1] this month, [2] last month ... [5] four months ago, [6] older.</summary>
        public decimal[] Buckets { get; } = new decimal[7];

        public static Aging Of(List<LedgerEntry> entries, int termDays, DateTime asAt)
        {
            var result = new Aging { Total = entries.Sum(e => e.decAmt) };
            decimal credit = -entries.Where(e => e.decAmt < 0).Sum(e => e.decAmt);
            int thisMonth = Store.Today.Year * 12 + Store.Today.Month;
            foreach (var inv in entries.Where(e => e.decAmt > 0).OrderBy(e => e.dtTrxDate))
            {
                decimal taken = Math.Min(credit, inv.decAmt);
                credit -= taken;
                decimal open = inv.decAmt - taken;
                if (open == 0) continue;
                int ago = thisMonth - (inv.dtTrxDate.Year * 12 + inv.dtTrxDate.Month);
                result.Buckets[ago < 0 ? 0 : Math.Min(ago + 1, 6)] += open;
                DateTime due = inv.dtTrxDate.Date.AddDays(termDays);
                if (due < asAt.Date)
                {
                    result.Overdue += open;
                    if (result.OldestDue == null) result.OldestDue = due;
                }
            }
            // Payments beyond every invoice stay as a credit in this month.
            if (credit > 0) result.Buckets[1] -= credit;
            return result;
        }

        /// <summary>The days of a payment term such as "30 DAYS" or "C.O.D." (0).</summary>
        public static int TermDays(string term)
        {
            string digits = new string((term ?? "").Where(char.IsDigit).ToArray());
            return int.TryParse(digits, out int days) ? days : 0;
        }
    }
}
