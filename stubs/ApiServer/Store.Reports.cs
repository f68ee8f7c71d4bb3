// The company-server stand-in of this project: customer payments (receipts and post-dated cheques) and
// the sums the dashboard and the reports work out from the store's documents. Callers hold Lock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApiServer
{
    public partial class Store
    {
        /// <summary>The company's own currency; document amounts are turned into it by their rate.</summary>
        public const string BaseCurrCode = "MYR";

        /// <summary>Payment terms in days of a customer whose info gives none.</summary>
        public const int DefaultPayTermDays = 30;

        public List<CustomerPaymentRecord> CustomerPayments { get; set; } = new List<CustomerPaymentRecord>();

        /// <summary>Today's date with no time zone, like the documents' dates.</summary>
        public static DateTime Today => DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

        /// <summary>Sales: every cash sale and direct invoice that is not deleted.</summary>
        public List<SaleEntry> SalesEntries()
        {
            var list = new List<SaleEntry>();
            foreach (var cs in CashSales.Where(d => d.General != null && !IsDeleted(d.General.blnIsDelete)))
            {
                var g = cs.General;
                list.Add(new SaleEntry
                {
                    charType = "CS", intDocNo = g.intCSNo, dtDate = g.dtTransactionDate.Date, intCustID = g.intCustID,
                    varCustShortNm = g.varCustShortNm, decAmt = InBase(g.decTotalAmt + g.decRoundAmt + g.decGSTAmt, g.decCurrRate),
                });
            }
            foreach (var di in DirectInvoices.Where(d => d.General != null && !IsDeleted(d.General.blnIsDelete)))
            {
                var g = di.General;
                list.Add(new SaleEntry
                {
                    charType = "DI", intDocNo = g.intDONo, dtDate = g.dtCustDODate.Date, intCustID = g.intCustID,
                    varCustShortNm = g.varCustShortNm, decAmt = InBase(g.decTotalAmt + g.decRoundAmt + g.decGSTAmt, g.decCurrRate),
                });
            }
            return list;
        }

        /// <summary>Sales dated from 'from' up to but not including 'to'; charType CS or DI, or null for both.</summary>
        public decimal SalesBetween(DateTime from, DateTime to, string charType = null)
        {
            return SalesEntries().Where(s => s.dtDate >= from && s.dtDate < to && (charType == null || s.charType == charType)).Sum(s => s.decAmt);
        }

        /// <summary>The customer with this ID, or null.</summary>
        public CustomerRecord FindCustomer(long intCustID)
        {
            return Customers.FirstOrDefault(c => c.intCustID == intCustID);
        }

        /// <summary>
        /// A customer's direct invoices dated up to asOf, oldest first, each with what is left to pay
        /// once the payments cleared by asOf are set against the oldest invoices first.
        /// </summary>
        public List<OpenInvoice> CustomerInvoices(long intCustID, DateTime asOf)
        {
            var invoices = SalesEntries()
                .Where(s => s.charType == "DI" && s.intCustID == intCustID && s.dtDate <= asOf)
                .OrderBy(s => s.dtDate).ThenBy(s => s.intDocNo)
                .Select(s => new OpenInvoice { intDONo = s.intDocNo, dtDate = s.dtDate, decAmt = s.decAmt, decBalance = s.decAmt })
                .ToList();

            decimal paid = CustomerPayments.Where(p => p.intCustID == intCustID && IsCleared(p, asOf)).Sum(p => InBase(p.decAmt, p.decCurrRate));
            foreach (var inv in invoices)
            {
                decimal used = Math.Min(paid, inv.decBalance);
                inv.decBalance -= used;
                paid -= used;
            }
            return invoices;
        }

        /// <summary>Cheques received by asOf whose cheque date is still to come.</summary>
        public decimal PostDatedCheques(long intCustID, DateTime asOf)
        {
            return CustomerPayments
                .Where(p => p.intCustID == intCustID && p.dtPaymentDate.Date <= asOf && p.dtChqDate.HasValue && p.dtChqDate.Value.Date > asOf)
                .Sum(p => InBase(p.decAmt, p.decCurrRate));
        }

        /// <summary>Payments received by asOf that are cash or cheques dated by then.</summary>
        public static bool IsCleared(CustomerPaymentRecord p, DateTime asOf)
        {
            return p.dtPaymentDate.Date <= asOf && (!p.dtChqDate.HasValue || p.dtChqDate.Value.Date <= asOf);
        }

        /// <summary>The days of a payment term such as "30 DAYS"; DefaultPayTermDays when it has no number.</summary>
        public static int PayTermDays(string charPayTerm)
        {
            string digits = new string((charPayTerm ?? "").SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).ToArray());
            return int.TryParse(digits, out int days) ? days : DefaultPayTermDays;
        }

        public static bool IsDeleted(string blnIsDelete)
        {
            return string.Equals(blnIsDelete?.Trim(), "true", StringComparison.OrdinalIgnoreCase);
        }

        private static decimal InBase(decimal amount, decimal rate)
        {
            return Math.Round(rate > 0 ? amount * rate : amount, 2);
        }
    }

    /// <summary>A payment from a customer: cash, or a cheque (post-dated while dtChqDate is still to come).</summary>
    public class CustomerPaymentRecord
    {
        public long intPaymentNo { get; set; }
        public string varTrxNo { get; set; }
        public long intCustID { get; set; }
        public DateTime dtPaymentDate { get; set; }
        public decimal decAmt { get; set; }
        public string charCurrCode { get; set; }
        public decimal decCurrRate { get; set; }
        public string varChqNo { get; set; }
        public DateTime? dtChqDate { get; set; }
    }

    /// <summary>One sale: a cash sale (CS) or a direct invoice (DI), in the base currency.</summary>
    public class SaleEntry
    {
        public string charType { get; set; }
        public long intDocNo { get; set; }
        public DateTime dtDate { get; set; }
        public long intCustID { get; set; }
        public string varCustShortNm { get; set; }
        public decimal decAmt { get; set; }
    }

    /// <summary>A direct invoice with what is left to pay on it.</summary>
    public class OpenInvoice
    {
        public long intDONo { get; set; }
        public DateTime dtDate { get; set; }
        public decimal decAmt { get; set; }
        public decimal decBalance { get; set; }
    }
}
