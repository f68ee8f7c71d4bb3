// The company-server stand-in of this project: the store's documents (sales orders, delivery orders,
// cash sales, direct invoices). Each document is the app's own model (General + Items) with the
// server's own state beside it (number, printed/invoiced/deleted, who and when). Also here: the
// rounding tables and the document rules (totals, numbering, the credit and price check that sends a
// save to network approval, delete validation). Customers and items are those of the customers and
// items areas (Store.Customers.cs, Store.Items.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        public List<SalesOrderRecord> SalesOrders { get; set; } = new List<SalesOrderRecord>();
        public List<DeliveryOrderRecord> DeliveryOrders { get; set; } = new List<DeliveryOrderRecord>();
        public List<CashSalesRecord> CashSales { get; set; } = new List<CashSalesRecord>();
        public List<DirectInvoiceRecord> DirectInvoices { get; set; } = new List<DirectInvoiceRecord>();

        /// <summary>Rounding tables, one row per last cent digit 0-9; varShortNm is SO, DO, CS or IV.</summary>
        public List<RoundSettingModel> RoundSettings { get; set; } = new List<RoundSettingModel>();

        public IEnumerable<IDocumentRecord> DocumentsOf(string module)
        {
            switch ((module ?? "").Trim().ToUpperInvariant())
            {
                case "SO": return SalesOrders;
                case "DO": return DeliveryOrders;
                case "CS": return CashSales;
                case "DI": return DirectInvoices;
                default: return new IDocumentRecord[0];
            }
        }

        public IEnumerable<IDocumentRecord> AllDocuments()
        {
            return SalesOrders.Cast<IDocumentRecord>().Concat(DeliveryOrders).Concat(CashSales).Concat(DirectInvoices);
        }

        public IDocumentRecord FindDocument(string module, long docNo)
        {
            return DocumentsOf(module).FirstOrDefault(d => d.DocNo == docNo);
        }

        /// <summary>The customer code of a document: the customer record's, else the document's own.</summary>
        public string DocCustRef(IDocumentRecord doc)
        {
            if (doc.CustID <= 0 && doc.Module == "CS") return "CASH";
            string own = !string.IsNullOrEmpty(doc.State.charRef) ? doc.State.charRef : (doc as SalesOrderRecord)?.General.charRef;
            return FindCustomer(doc.CustID)?.Info.charRef ?? own ?? "";
        }

        /// <summary>The customer type of a document: the customer record's, else the document's own.</summary>
        public string DocCustType(IDocumentRecord doc)
        {
            if (doc.CustID <= 0 && doc.Module == "CS") return "CS";
            string own = !string.IsNullOrEmpty(doc.State.charCustType) ? doc.State.charCustType
                       : (doc as SalesOrderRecord)?.General.charCustType ?? (doc as DirectInvoiceRecord)?.General.charCustType;
            return FindCustomer(doc.CustID)?.Info.charCustType ?? own ?? "";
        }

        /// <summary>A line's item code, description, model and brand from the items area where it has the item.</summary>
        public void DocFillLine(DocumentLine line)
        {
            var info = FindItem(line.intInvID)?.Info;
            if (info == null) return;
            line.charItemCode = info.charItemCode ?? line.charItemCode;
            line.varDesc = info.varDesc ?? line.varDesc;
            line.varModel = info.varModel ?? line.varModel;
            line.varBrandNm = info.varBrandNm ?? line.varBrandNm;
        }

        // ---------------------------------------------------------------- state worked out from the store

        /// <summary>
        /// Brings a stored document up to date with the rest of the store: customer labels from the
        /// customers area, the outstanding quantities and status of a sales order, the read-only flag.
        /// </summary>
        public void RefreshDocument(IDocumentRecord doc)
        {
            var cust = FindCustomer(doc.CustID)?.Info;
            if (cust != null)
            {
                doc.State.charRef = cust.charRef ?? doc.State.charRef;
                doc.State.charCustType = cust.charCustType ?? doc.State.charCustType;
                doc.SetCustomer(cust.varCustShortNm ?? doc.CustShortNm, cust.charCurrCode ?? doc.CurrCode);
                if (string.IsNullOrEmpty(doc.State.varSalmanNm)) doc.State.varSalmanNm = cust.varSalManNm;
            }
            else if (doc.CustID <= 0 && doc.Module == "CS")
            {
                doc.State.charRef = "CASH";
                doc.State.charCustType = "CS";
                doc.SetCustomer("CASH SALES", string.IsNullOrEmpty(doc.CurrCode) ? BaseCurrCode : doc.CurrCode);
            }

            doc.RenameItems(id => FindItem(id)?.Info);

            if (doc is SalesOrderRecord so)
            {
                foreach (var item in so.Items)
                {
                    item.decOSQty = Math.Max(0, item.decOrderQty - DeliveredQty(item.intSODetailsNo));
                }
                so.General.varTrxNo = so.State.varTrxNo;
                so.General.varTrxStatus = SalesOrderStatus(so);
            }
            doc.IsReadOnly = ReadOnlyReason(doc, false) != null;
        }

        /// <summary>
        /// Brings the seeded documents in line with the rest of the store: their dates from
        /// State.intDaysAgo (created at 9:00 that day, deleted at 17:00), numbers in date order (the
        /// seeded sales invoices share the IV series with the direct invoices), the reference no. of
        /// the documents made from another (and the delivery orders so invoiced), totals worked out
        /// from the lines, and the customer and item texts of the customers and items areas.
        /// </summary>
        public void PrepareDocuments()
        {
            foreach (var d in AllDocuments())
            {
                DateTime date = SeedDate.DaysAgo(d.State.intDaysAgo);
                d.DocDate = date;
                d.State.varTrxNo = "";
                d.State.dtCreatedDate = date.AddHours(9);
                d.State.dtDeletedDate = d.IsDeleted ? date.AddHours(17) : (DateTime?)null;
                if (d is DirectInvoiceRecord di)
                {
                    di.General.dtCreatedDate = d.State.dtCreatedDate;
                    di.General.varCreatedBy = d.State.varCreatedBy;
                }
            }
            SalesInvoices.ForEach(i => i.varTrxNo = "");

            var toNumber = AllDocuments().Select(d => new { d.Module, Date = d.DocDate, Doc = d, Invoice = (SalesInvoiceRecord)null })
                .Concat(SalesInvoices.Select(i => new { Module = "DI", Date = i.dtTrxDate, Doc = (IDocumentRecord)null, Invoice = i }))
                .OrderBy(n => n.Date)
                .ToList();
            foreach (var n in toNumber)
            {
                string no = NewTrxNo(n.Module, n.Date);
                if (n.Doc != null) n.Doc.State.varTrxNo = no;
                else n.Invoice.varTrxNo = no;
            }

            foreach (var d in AllDocuments().Where(d => d.State.intFromDocNo > 0))
            {
                var from = FindDocument(d.Module == "DO" ? "SO" : "DO", d.State.intFromDocNo);
                if (from == null) continue;
                d.RefNo = from.State.varTrxNo;
                if (d.Module == "DI") from.State.bitIsInvoiced = true;
            }

            foreach (var d in AllDocuments())
            {
                ComputeTotals(d);
                RefreshDocument(d);
            }
        }

        /// <summary>An invoice made from a delivery order: the delivery order already took the goods out.</summary>
        public static bool IsInvoiceOfDelivery(IDocumentRecord d) => d.Module == "DI" && d.State.intFromDocNo > 0;

        /// <summary>Quantity delivered against a sales order line by delivery orders, cash sales and invoices.</summary>
        public decimal DeliveredQty(long intSODetailsNo)
        {
            if (intSODetailsNo <= 0) return 0;
            return AllDocuments().Where(d => d.Module != "SO" && !d.IsDeleted)
                .SelectMany(d => d.Lines()).Where(l => l.intSODetailsNo == intSODetailsNo).Sum(l => l.decOrderQty);
        }

        /// <summary>PENDING (nothing delivered), PARTIAL, DELIVERED or DELETED.</summary>
        public string SalesOrderStatus(SalesOrderRecord so)
        {
            if (((IDocumentRecord)so).IsDeleted) return "DELETED";
            var items = so.Items ?? new ObservableCollection<SalesOrderItemOutputModel>();
            decimal ordered = items.Sum(i => i.decOrderQty);
            decimal delivered = items.Sum(i => Math.Min(i.decOrderQty, DeliveredQty(i.intSODetailsNo)));
            if (delivered <= 0) return "PENDING";
            return delivered >= ordered ? "DELIVERED" : "PARTIAL";
        }

        /// <summary>Why the document can't be changed, or null. A pending approval counts unless ignored.</summary>
        public string ReadOnlyReason(IDocumentRecord doc, bool ignorePendingApproval)
        {
            string no = doc.State.varTrxNo;
            if (doc.IsDeleted) return no + " is deleted.";
            if (doc is SalesOrderRecord so && SalesOrderStatus(so) != "PENDING")
                return no + " is already (partly) delivered.";
            if (doc.Module == "DO" && doc.State.bitIsInvoiced) return no + " is already invoiced.";
            if (!ignorePendingApproval)
            {
                var pending = PendingApprovalOf(doc.Module, doc.DocNo);
                if (pending != null) return no + " is waiting for network approval (request " + pending.intNetAppID + ").";
            }
            return null;
        }

        /// <summary>The refusal text for deleting the document, or "" when it may be deleted.</summary>
        public string DeleteValidation(IDocumentRecord doc)
        {
            if (doc.IsDeleted) return doc.State.varTrxNo + " is already deleted.";
            string reason = ReadOnlyReason(doc, false);
            return reason == null ? "" : reason + " It cannot be deleted.";
        }

        public void DeleteDocument(IDocumentRecord doc, string reason, UserRecord user)
        {
            doc.IsDeleted = true;
            doc.State.varDeleteReason = reason;
            doc.State.varDeletedBy = user?.charUserID;
            doc.State.dtDeletedDate = DateTime.Now;
            doc.TimeStamp++;
            RefreshDocument(doc);
        }

        // ---------------------------------------------------------------- totals and numbers

        /// <summary>
        /// Works the totals out again from the lines, as the app does: goods total and GST rounded to
        /// 2 places, and the rounding adjustment from the module's rounding table.
        /// </summary>
        public void ComputeTotals(IDocumentRecord doc)
        {
            var lines = doc.Lines();
            decimal total = Math.Round(lines.Sum(l => l.decAfterDiscAmt), 2);
            decimal gst = Math.Round(lines.Sum(l => l.decTaxAmt), 2);
            decimal round = lines.Count > 0 ? RoundAdjustment(doc.Module == "DI" ? "IV" : doc.Module, total + gst) : 0;
            doc.SetTotals(total, gst, round);
        }

        /// <summary>The adjustment the rounding table gives for an amount (0 without a table).</summary>
        public decimal RoundAdjustment(string table, decimal amount)
        {
            var rows = RoundSettings.Where(r => string.Equals(r.varShortNm, table, StringComparison.OrdinalIgnoreCase)).ToList();
            if (rows.Count == 0) return 0;
            int remainder = Convert.ToInt32(Math.Round(amount + 0.000001M, 2) / 0.01M) % 10;
            var row = rows.FirstOrDefault(r => r.intRemainder == remainder);
            if (row == null) return 0;
            return (Convert.ToDecimal(Convert.ToInt32(amount / 0.01M) + row.intRoundAmt) * 0.01M) - Math.Round(amount, 2);
        }

        /// <summary>
        /// Next number of the month, e.g. SO2412/0007. Direct invoices share the IV series with the
        /// seeded sales invoices.
        /// </summary>
        public string NewTrxNo(string module, DateTime date)
        {
            string prefix = (module == "DI" ? "IV" : module) + date.ToString("yyMM") + "/";
            var used = DocumentsOf(module).Select(d => d.State.varTrxNo ?? "");
            if (module == "DI") used = used.Concat(SalesInvoices.Select(i => i.varTrxNo ?? ""));
            int last = used
                .Where(n => n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(n => int.TryParse(n.Substring(prefix.Length), out int x) ? x : 0)
                .DefaultIfEmpty(0).Max();
            return prefix + (last + 1).ToString("D4");
        }

        // ---------------------------------------------------------------- saving

        /// <summary>Why this save can't go ahead (status code and text), or null.</summary>
        public Tuple<int, string> ValidateSave(IDocumentRecord doc, bool forApproval)
        {
            var lines = doc.Lines();
            if (lines.Count == 0) return Tuple.Create(400, "You must add at least 1 item.");
            if (lines.Any(l => l.decOrderQty <= 0)) return Tuple.Create(400, "Order quantity of each item must be more than 0.");
            if (doc.Module != "CS" && doc.CustID <= 0) return Tuple.Create(400, "You must select a customer.");
            if (doc.DocNo > 0)
            {
                var existing = FindDocument(doc.Module, doc.DocNo);
                if (existing == null) return Tuple.Create(404, DocumentName(doc.Module) + " " + doc.DocNo + " was not found.");
                RefreshDocument(existing);
                string reason = ReadOnlyReason(existing, forApproval);
                if (reason != null) return Tuple.Create(409, reason + " It cannot be changed.");
                if (existing.TimeStamp != doc.TimeStamp)
                    return Tuple.Create(409, existing.State.varTrxNo + " was changed by someone else since you opened it. Please open it again.");
            }
            return null;
        }

        /// <summary>
        /// Stores a checked document: a new one (DocNo 0) gets a new number, line numbers and its
        /// creator; an existing one takes the new General and Items and keeps its own state.
        /// </summary>
        public IDocumentRecord SaveDocument(IDocumentRecord doc, UserRecord user)
        {
            ComputeTotals(doc);
            IDocumentRecord stored;
            if (doc.DocNo > 0)
            {
                stored = FindDocument(doc.Module, doc.DocNo);
                stored.TakeFrom(doc);
                stored.TimeStamp = doc.TimeStamp + 1;
                stored.State.varUpdatedBy = user?.charUserID;
                stored.State.dtUpdatedDate = DateTime.Now;
            }
            else
            {
                stored = doc;
                stored.State = new DocumentState
                {
                    varTrxNo = NewTrxNo(doc.Module, doc.DocDate.Year < 2000 ? Today : doc.DocDate),
                    varCreatedBy = user?.charUserID,
                    dtCreatedDate = DateTime.Now,
                };
                if (stored is SalesOrderRecord newSO)
                {
                    stored.State.charRef = newSO.General.charRef ?? "";
                    stored.State.charCustType = newSO.General.charCustType ?? "";
                }
                if (stored is DirectInvoiceRecord newDI)
                {
                    stored.State.charCustType = newDI.General.charCustType ?? "";
                    newDI.General.dtCreatedDate = stored.State.dtCreatedDate;
                    newDI.General.varCreatedBy = stored.State.varCreatedBy;
                }
                stored.DocNo = DocumentsOf(doc.Module).Select(d => d.DocNo).DefaultIfEmpty(0).Max() + 1;
                stored.TimeStamp = 1;
                stored.IsDeleted = false;
                switch (stored)
                {
                    case SalesOrderRecord so: SalesOrders.Add(so); break;
                    case DeliveryOrderRecord dor: DeliveryOrders.Add(dor); break;
                    case CashSalesRecord cs: CashSales.Add(cs); break;
                    case DirectInvoiceRecord di: DirectInvoices.Add(di); break;
                }
            }
            long nextLineNo = DocumentsOf(doc.Module).SelectMany(d => d.Lines()).Select(l => l.intDetailsNo).DefaultIfEmpty(0).Max();
            stored.NumberLines(() => ++nextLineNo);
            RefreshDocument(stored);
            return stored;
        }

        public static string DocumentName(string module)
        {
            switch (module)
            {
                case "SO": return "Sales order";
                case "DO": return "Delivery order";
                case "CS": return "Cash sale";
                case "DI": return "Direct invoice";
                default: return "Document";
            }
        }

        // ---------------------------------------------------------------- the approval check

        /// <summary>
        /// The customer's rules for a document about to be saved. Every line gets a result (blank
        /// message when it passes): a zero unit price, or a net unit price below the line's minimum
        /// selling price, needs approval. For sales orders, delivery orders and invoices (not cash
        /// sales) a customer on hold, or one whose outstanding amount plus this document goes over
        /// the credit limit, needs approval too.
        /// </summary>
        public DocumentCheck CheckDocument(IDocumentRecord doc)
        {
            var check = new DocumentCheck();
            var previous = doc.DocNo > 0 ? FindDocument(doc.Module, doc.DocNo) : null;
            var previousLines = previous?.Lines() ?? new List<DocumentLine>();

            int pricedLow = 0;
            foreach (var line in doc.Lines())
            {
                string msg = "";
                decimal netUnit = line.decOrderQty != 0 ? Math.Round(line.decAfterDiscAmt / line.decOrderQty, 2) : 0;
                if (line.decUnitPrice <= 0)
                    msg = "Unit price is zero.";
                else if (line.decMinimumSP > 0 && netUnit < line.decMinimumSP)
                    msg = "Net unit price " + netUnit.ToString("N2") + " is below the minimum selling price " + line.decMinimumSP.ToString("N2") + ".";
                if (msg != "") pricedLow++;

                var prev = previousLines.Where(p => p.intInvID == line.intInvID).ToList();
                check.ARResult.Add(new TrxDetailsForARCheckingModel
                {
                    intInvID = line.intInvID,
                    charItemCode = line.charItemCode,
                    decUnitPrice = line.decUnitPrice,
                    decOrderQty = line.decOrderQty,
                    decAfterCalcAmt = line.decAfterDiscAmt,
                    decPrevTrxAfterCalcAmt = prev.Sum(p => p.decAfterDiscAmt),
                    decPrevOrderQty = prev.Sum(p => p.decOrderQty),
                    decRecommendedPrice = line.decRecommendedPrice,
                    varARValidationMsg = msg,
                    blnAllowZeroUnitPrice = false,
                });
            }
            if (pricedLow > 0)
                check.Permissions.Add(Auth("PERMISSION", "Selling Price Below Minimum",
                    pricedLow + " item(s) are priced below the minimum selling price."));

            var customer = FindCustomer(doc.CustID);
            var cust = customer?.Info;
            decimal amount = doc.NetAmt;
            decimal limit = CreditLimit(doc.CustID);
            decimal outstanding = doc.CustID > 0 ? CustomerOutstanding(doc.CustID, doc) : 0;
            if (doc.Module != "CS" && customer != null)
            {
                if (customer.IsOnHold)
                    check.Permissions.Add(Auth("PERMISSION", "Customer On Hold",
                        string.IsNullOrWhiteSpace(customer.varHoldReason) ? "The customer's account is on hold." : customer.varHoldReason));
                if (limit > 0 && outstanding + amount > limit)
                    check.Permissions.Add(Auth("PERMISSION", "Credit Limit Exceeded",
                        "Credit limit " + limit.ToString("N2") + ", outstanding " + outstanding.ToString("N2") + ", this document "
                        + amount.ToString("N2") + ": over the limit by " + (outstanding + amount - limit).ToString("N2") + "."));
            }

            if (check.Blocked)
            {
                string name = cust?.varCustNm ?? cust?.varCustShortNm ?? (doc.CustID <= 0 ? "CASH SALES" : doc.CustShortNm);
                string code = DocCustRef(doc);
                check.CustomerInfo.Add(Auth("CUSTOMER", "Customer", (code + " | " + name).Trim(' ', '|')));
                if (doc.Module != "CS")
                {
                    check.CustomerInfo.Add(Auth("CUSTOMER", "Credit Limit", limit > 0 ? limit.ToString("N2") : "No limit"));
                    check.CustomerInfo.Add(Auth("CUSTOMER", "Outstanding", outstanding.ToString("N2")));
                    if (limit > 0) check.CustomerInfo.Add(Auth("CUSTOMER", "Available Credit", (limit - outstanding).ToString("N2")));
                }
                check.CustomerInfo.Add(Auth("CUSTOMER", "This Document", ((doc.CurrCode ?? "") + " " + amount.ToString("N2")).Trim()));
                if (!string.IsNullOrWhiteSpace(cust?.charPayTerm)) check.CustomerInfo.Add(Auth("CUSTOMER", "Payment Term", cust.charPayTerm));
            }
            return check;
        }

        /// <summary>
        /// The customer's credit limit (plus the additional limit until it expires). 0 means no limit.
        /// </summary>
        public decimal CreditLimit(long intCustID)
        {
            var cust = FindCustomer(intCustID)?.Info;
            if (cust == null || cust.decCreditLimit <= 0) return 0;
            return cust.decCreditLimit + (cust.dtAdtnCreditLimitExpDate.Date >= Today ? cust.decAdtnCreditLimit : 0);
        }

        /// <summary>
        /// What the customer owes or has ordered: the balance of its ledger (invoices less receipts
        /// and credit notes, as the ledger card and aging show it), the delivery orders not yet
        /// invoiced and the undelivered part of the sales orders, leaving out the document being
        /// saved (its old version) and deleted ones.
        /// </summary>
        public decimal CustomerOutstanding(long intCustID, IDocumentRecord except)
        {
            var customer = FindCustomer(intCustID);
            decimal sum = customer == null ? 0 : CustomerLedger(customer, except).Sum(e => e.decAmt);
            foreach (var d in AllDocuments().Where(d => d.CustID == intCustID && !d.IsDeleted))
            {
                if (except != null && d.Module == except.Module && d.DocNo == except.DocNo) continue;
                if (d.Module == "DO" && !d.State.bitIsInvoiced) sum += d.NetAmt;
                if (d.Module == "SO")
                {
                    foreach (var l in d.Lines().Where(l => l.decOrderQty > 0))
                    {
                        decimal open = Math.Max(0, l.decOrderQty - DeliveredQty(l.intSODetailsNo));
                        sum += Math.Round((l.decAfterDiscAmt + l.decTaxAmt) * open / l.decOrderQty, 2);
                    }
                }
            }
            return sum;
        }

        private static NetworkApprovalAuthorizationInfoModel Auth(string type, string title, string desc)
        {
            return new NetworkApprovalAuthorizationInfoModel { varType = type, varTitle = title, varDesc = desc };
        }
    }

    /// <summary>The outcome of CheckDocument.</summary>
    public class DocumentCheck
    {
        public List<TrxDetailsForARCheckingModel> ARResult { get; } = new List<TrxDetailsForARCheckingModel>();
        public List<NetworkApprovalAuthorizationInfoModel> Permissions { get; } = new List<NetworkApprovalAuthorizationInfoModel>();
        public List<NetworkApprovalAuthorizationInfoModel> CustomerInfo { get; } = new List<NetworkApprovalAuthorizationInfoModel>();
        public bool Blocked => Permissions.Count > 0;
        public string Title => Blocked ? (Permissions.Count == 1 ? Permissions[0].varTitle : "Approval Required") : "";
        public string Message => string.Join(Environment.NewLine, Permissions.Select(p => p.varDesc));
        /// <summary>What the save reply carries as AuthorizationResult: the permissions, then the customer facts.</summary>
        public List<NetworkApprovalAuthorizationInfoModel> Authorization => Permissions.Concat(CustomerInfo).ToList();
    }

    /// <summary>The server's own state of a document, beside the app's General and Items.</summary>
    public class DocumentState
    {
        /// <summary>Seed: the document's date as days before the load day (Store.PrepareDocuments sets the dates from it).</summary>
        public int intDaysAgo { get; set; }

        /// <summary>
        /// The document this one was made from: a delivery order's sales order, an invoice's
        /// delivery order (which is then invoiced). Its number is the reference no. (varRefNo).
        /// </summary>
        public long intFromDocNo { get; set; }

        public string varTrxNo { get; set; } = "";
        public string charRef { get; set; } = "";
        public string charCustType { get; set; } = "";
        public string varSalmanNm { get; set; } = "";
        public bool bitIsPrinted { get; set; }
        /// <summary>Delivery orders only: billed by an invoice.</summary>
        public bool bitIsInvoiced { get; set; }
        public string varCreatedBy { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public string varUpdatedBy { get; set; }
        public DateTime? dtUpdatedDate { get; set; }
        public string varDeleteReason { get; set; }
        public string varDeletedBy { get; set; }
        public DateTime? dtDeletedDate { get; set; }
    }

    /// <summary>A document line seen the same way for every kind of document.</summary>
    public class DocumentLine
    {
        public long intDetailsNo { get; set; }
        public long intInvID { get; set; }
        public string charItemCode { get; set; }
        public string varDesc { get; set; }
        public string varModel { get; set; }
        public string varBrandNm { get; set; }
        public decimal decOrderQty { get; set; }
        public decimal decUnitPrice { get; set; }
        public decimal decDiscPercent1 { get; set; }
        public decimal decDiscPercent2 { get; set; }
        public decimal decGSTRate { get; set; }
        public decimal decMinimumSP { get; set; }
        public decimal decRecommendedPrice { get; set; }
        public long intSODetailsNo { get; set; }
        public string varARValidationMsg { get; set; }

        /// <summary>Quantity x price less both discounts (compounded), as the app's item models work it out.</summary>
        public decimal decAfterDiscAmt => Math.Round(decOrderQty * decUnitPrice * ((100 - decDiscPercent1) / 100) * ((100 - decDiscPercent2) / 100), 6);
        public decimal decTaxAmt => Math.Round(decAfterDiscAmt * decGSTRate, 6);
    }

    /// <summary>
    /// What the document rules need from every kind of document. The records implement it
    /// explicitly, so none of it is written to JSON.
    /// </summary>
    public interface IDocumentRecord
    {
        /// <summary>SO, DO, CS or DI.</summary>
        string Module { get; }
        /// <summary>True when General is missing (nothing to save).</summary>
        bool IsEmpty { get; }
        DocumentState State { get; set; }
        long DocNo { get; set; }
        DateTime DocDate { get; set; }
        /// <summary>The reference no. (varRefNo).</summary>
        string RefNo { get; set; }
        long CustID { get; }
        string CustShortNm { get; }
        string CurrCode { get; }
        /// <summary>Customer PO / order number, reference number and remarks, for the keyword search.</summary>
        string SearchText { get; }
        bool IsDeleted { get; set; }
        bool IsReadOnly { get; set; }
        long TimeStamp { get; set; }
        decimal NetAmt { get; }
        List<DocumentLine> Lines();
        void SetCustomer(string shortName, string currCode);
        void SetTotals(decimal total, decimal gst, decimal round);
        /// <summary>Gives lines without a number a new one, and every line the document's number.</summary>
        void NumberLines(Func<long> nextNo);
        /// <summary>Takes General and Items of another version of the same document.</summary>
        void TakeFrom(IDocumentRecord other);
        /// <summary>Item code, description, model and brand from the items area where it has the item.</summary>
        void RenameItems(Func<long, ItemInfoOutputModel> find);
    }

    public class SalesOrderRecord : SalesOrderOutputModel, IDocumentRecord
    {
        public DocumentState State { get; set; } = new DocumentState();

        bool IDocumentRecord.IsEmpty => General == null;
        string IDocumentRecord.Module => "SO";
        long IDocumentRecord.DocNo { get => General.intSONo; set => General.intSONo = value; }
        DateTime IDocumentRecord.DocDate { get => General.dtSODate; set => General.dtSODate = value; }
        string IDocumentRecord.RefNo { get => General.varRefNo; set => General.varRefNo = value; }
        long IDocumentRecord.CustID => General.intCustID;
        string IDocumentRecord.CustShortNm => General.varCustShortNm;
        string IDocumentRecord.CurrCode => General.charCurrCode;
        string IDocumentRecord.SearchText => General.charCustPONo + " " + General.varRefNo + " " + General.varRemarks;
        bool IDocumentRecord.IsDeleted { get => DocFlags.IsTrue(General.blnIsDelete); set => General.blnIsDelete = value ? "True" : "False"; }
        bool IDocumentRecord.IsReadOnly { get => General.blnIsReadOnly; set => General.blnIsReadOnly = value; }
        long IDocumentRecord.TimeStamp { get => General.intTimeStamp; set => General.intTimeStamp = value; }
        decimal IDocumentRecord.NetAmt => General.decTotalAmt + General.decRoundAmt + General.decGSTAmt;

        List<DocumentLine> IDocumentRecord.Lines() => (Items ?? new ObservableCollection<SalesOrderItemOutputModel>()).Select(i => new DocumentLine
        {
            intDetailsNo = i.intSODetailsNo, intInvID = i.intInvID, charItemCode = i.charItemCode, varDesc = i.varDesc,
            varModel = i.varModel, varBrandNm = i.varBrandNm, decOrderQty = i.decOrderQty, decUnitPrice = i.decUnitPrice,
            decDiscPercent1 = i.decDiscPercent1, decDiscPercent2 = i.decDiscPercent2, decGSTRate = i.decGSTRate,
            decMinimumSP = i.decMinimumSP, decRecommendedPrice = i.decRecommendedPrice, intSODetailsNo = i.intSODetailsNo,
            varARValidationMsg = i.varARValidationMsg,
        }).ToList();

        void IDocumentRecord.SetCustomer(string shortName, string currCode)
        {
            General.varCustShortNm = shortName;
            General.charCurrCode = currCode;
            General.charRef = State.charRef;
            General.charCustType = State.charCustType;
        }

        void IDocumentRecord.SetTotals(decimal total, decimal gst, decimal round)
        {
            General.decGSTAmt = gst;
            General.decTotalAmt = total;
            General.decRoundAmt = round;
        }

        void IDocumentRecord.NumberLines(Func<long> nextNo)
        {
            foreach (var i in Items)
            {
                if (i.intSODetailsNo <= 0) i.intSODetailsNo = nextNo();
                i.intSONo = General.intSONo;
            }
        }

        void IDocumentRecord.RenameItems(Func<long, ItemInfoOutputModel> find)
        {
            foreach (var i in Items ?? new ObservableCollection<SalesOrderItemOutputModel>())
            {
                var info = find(i.intInvID);
                if (info == null) continue;
                i.charItemCode = info.charItemCode ?? i.charItemCode;
                i.varDesc = info.varDesc ?? i.varDesc;
                i.varModel = info.varModel ?? i.varModel;
                i.varBrandNm = info.varBrandNm ?? i.varBrandNm;
            }
        }

        void IDocumentRecord.TakeFrom(IDocumentRecord other)
        {
            var o = (SalesOrderRecord)other;
            o.General.blnIsDelete = General.blnIsDelete;
            General = o.General;
            Items = o.Items;
        }
    }

    public class DeliveryOrderRecord : DeliveryOrderOutputModel, IDocumentRecord
    {
        public DocumentState State { get; set; } = new DocumentState();

        bool IDocumentRecord.IsEmpty => General == null;
        string IDocumentRecord.Module => "DO";
        long IDocumentRecord.DocNo { get => General.intDONo; set => General.intDONo = value; }
        DateTime IDocumentRecord.DocDate { get => General.dtCustDODate; set => General.dtCustDODate = value; }
        string IDocumentRecord.RefNo { get => General.varRefNo; set => General.varRefNo = value; }
        long IDocumentRecord.CustID => General.intCustID;
        string IDocumentRecord.CustShortNm => General.varCustShortNm;
        string IDocumentRecord.CurrCode => General.charCurrCode;
        string IDocumentRecord.SearchText => General.varCustOrderNo + " " + General.varRefNo + " " + General.varRemarks;
        bool IDocumentRecord.IsDeleted { get => DocFlags.IsTrue(General.blnIsDelete); set => General.blnIsDelete = value ? "True" : "False"; }
        bool IDocumentRecord.IsReadOnly { get => General.blnIsReadOnly; set => General.blnIsReadOnly = value; }
        long IDocumentRecord.TimeStamp { get => General.intTimeStamp; set => General.intTimeStamp = value; }
        decimal IDocumentRecord.NetAmt => General.decTotalAmt + General.decRoundAmt + General.decGSTAmt;

        List<DocumentLine> IDocumentRecord.Lines() => (Items ?? new ObservableCollection<DeliveryOrderItemOutputModel>()).Select(i => new DocumentLine
        {
            intDetailsNo = i.intDODetailsNo, intInvID = i.intInvID, charItemCode = i.charItemCode, varDesc = i.varDesc,
            varModel = i.varModel, varBrandNm = i.varBrandNm, decOrderQty = i.decOrderQty, decUnitPrice = i.decUnitPrice,
            decDiscPercent1 = i.decDiscPercent1, decDiscPercent2 = i.decDiscPercent2, decGSTRate = i.decGSTRate,
            decMinimumSP = i.decMinimumSP, decRecommendedPrice = i.decRecommendedPrice, intSODetailsNo = i.intSODetailsNo,
            varARValidationMsg = i.varARValidationMsg,
        }).ToList();

        void IDocumentRecord.SetCustomer(string shortName, string currCode)
        {
            General.varCustShortNm = shortName;
            General.charCurrCode = currCode;
        }

        void IDocumentRecord.SetTotals(decimal total, decimal gst, decimal round)
        {
            General.decGSTAmt = gst;
            General.decTotalAmt = total;
            General.decRoundAmt = round;
        }

        void IDocumentRecord.NumberLines(Func<long> nextNo)
        {
            foreach (var i in Items)
            {
                if (i.intDODetailsNo <= 0) i.intDODetailsNo = nextNo();
                i.intDONo = General.intDONo;
            }
        }

        void IDocumentRecord.RenameItems(Func<long, ItemInfoOutputModel> find)
        {
            foreach (var i in Items ?? new ObservableCollection<DeliveryOrderItemOutputModel>())
            {
                var info = find(i.intInvID);
                if (info == null) continue;
                i.charItemCode = info.charItemCode ?? i.charItemCode;
                i.varDesc = info.varDesc ?? i.varDesc;
                i.varModel = info.varModel ?? i.varModel;
                i.varBrandNm = info.varBrandNm ?? i.varBrandNm;
            }
        }

        void IDocumentRecord.TakeFrom(IDocumentRecord other)
        {
            var o = (DeliveryOrderRecord)other;
            o.General.blnIsDelete = General.blnIsDelete;
            General = o.General;
            Items = o.Items;
        }
    }

    public class CashSalesRecord : CashSalesOutputModel, IDocumentRecord
    {
        public DocumentState State { get; set; } = new DocumentState();

        bool IDocumentRecord.IsEmpty => General == null;
        string IDocumentRecord.Module => "CS";
        long IDocumentRecord.DocNo { get => General.intCSNo; set => General.intCSNo = value; }
        DateTime IDocumentRecord.DocDate { get => General.dtTransactionDate; set => General.dtTransactionDate = value; }
        string IDocumentRecord.RefNo { get => General.varRefNo; set => General.varRefNo = value; }
        long IDocumentRecord.CustID => General.intCustID;
        string IDocumentRecord.CustShortNm => General.varCustShortNm;
        string IDocumentRecord.CurrCode => General.charCurrCode;
        string IDocumentRecord.SearchText => General.varRefNo + " " + General.varRemarks;
        bool IDocumentRecord.IsDeleted { get => DocFlags.IsTrue(General.blnIsDelete); set => General.blnIsDelete = value ? "True" : "False"; }
        bool IDocumentRecord.IsReadOnly { get => General.blnIsReadOnly; set => General.blnIsReadOnly = value; }
        long IDocumentRecord.TimeStamp { get => General.intTimeStamp; set => General.intTimeStamp = value; }
        decimal IDocumentRecord.NetAmt => General.decTotalAmt + General.decRoundAmt + General.decGSTAmt;

        List<DocumentLine> IDocumentRecord.Lines() => (Items ?? new ObservableCollection<CashSalesItemOutputModel>()).Select(i => new DocumentLine
        {
            intDetailsNo = i.intCSDetailsNo, intInvID = i.intInvID, charItemCode = i.charItemCode, varDesc = i.varDesc,
            varModel = i.varModel, varBrandNm = i.varBrandNm, decOrderQty = i.decOrderQty, decUnitPrice = i.decUnitPrice,
            decDiscPercent1 = i.decDiscPercent1, decDiscPercent2 = i.decDiscPercent2, decGSTRate = i.decGSTRate,
            decMinimumSP = i.decMinimumSP, decRecommendedPrice = i.decRecommendedPrice, intSODetailsNo = i.intSODetailsNo,
            varARValidationMsg = i.varARValidationMsg,
        }).ToList();

        void IDocumentRecord.SetCustomer(string shortName, string currCode)
        {
            General.varCustShortNm = shortName;
            General.charCurrCode = currCode;
        }

        void IDocumentRecord.SetTotals(decimal total, decimal gst, decimal round)
        {
            General.decGSTAmt = gst;
            General.decTotalAmt = total;
            General.decRoundAmt = round;
        }

        void IDocumentRecord.NumberLines(Func<long> nextNo)
        {
            foreach (var i in Items)
            {
                if (i.intCSDetailsNo <= 0) i.intCSDetailsNo = nextNo();
                i.intCSNo = General.intCSNo;
            }
        }

        void IDocumentRecord.RenameItems(Func<long, ItemInfoOutputModel> find)
        {
            foreach (var i in Items ?? new ObservableCollection<CashSalesItemOutputModel>())
            {
                var info = find(i.intInvID);
                if (info == null) continue;
                i.charItemCode = info.charItemCode ?? i.charItemCode;
                i.varDesc = info.varDesc ?? i.varDesc;
                i.varModel = info.varModel ?? i.varModel;
                i.varBrandNm = info.varBrandNm ?? i.varBrandNm;
            }
        }

        void IDocumentRecord.TakeFrom(IDocumentRecord other)
        {
            var o = (CashSalesRecord)other;
            o.General.blnIsDelete = General.blnIsDelete;
            General = o.General;
            Items = o.Items;
        }
    }

    public class DirectInvoiceRecord : DirectInvoiceOutputModel, IDocumentRecord
    {
        public DocumentState State { get; set; } = new DocumentState();

        bool IDocumentRecord.IsEmpty => General == null;
        string IDocumentRecord.Module => "DI";
        long IDocumentRecord.DocNo { get => General.intDONo; set => General.intDONo = value; }
        DateTime IDocumentRecord.DocDate { get => General.dtCustDODate; set => General.dtCustDODate = value; }
        string IDocumentRecord.RefNo { get => General.varRefNo; set => General.varRefNo = value; }
        long IDocumentRecord.CustID => General.intCustID;
        string IDocumentRecord.CustShortNm => General.varCustShortNm;
        string IDocumentRecord.CurrCode => General.charCurrCode;
        string IDocumentRecord.SearchText => General.varCustOrderNo + " " + General.varRefNo + " " + General.varRemarks;
        bool IDocumentRecord.IsDeleted { get => DocFlags.IsTrue(General.blnIsDelete); set => General.blnIsDelete = value ? "True" : "False"; }
        bool IDocumentRecord.IsReadOnly { get => General.blnIsReadOnly; set => General.blnIsReadOnly = value; }
        long IDocumentRecord.TimeStamp { get => General.intTimeStamp; set => General.intTimeStamp = value; }
        decimal IDocumentRecord.NetAmt => General.decTotalAmt + General.decRoundAmt + General.decGSTAmt;

        List<DocumentLine> IDocumentRecord.Lines() => (Items ?? new ObservableCollection<DirectInvoiceItemOutputModel>()).Select(i => new DocumentLine
        {
            intDetailsNo = i.intDODetailsNo, intInvID = i.intInvID, charItemCode = i.charItemCode, varDesc = i.varDesc,
            varModel = i.varModel, varBrandNm = i.varBrandNm, decOrderQty = i.decOrderQty, decUnitPrice = i.decUnitPrice,
            decDiscPercent1 = i.decDiscPercent1, decDiscPercent2 = i.decDiscPercent2, decGSTRate = i.decGSTRate,
            decMinimumSP = i.decMinimumSP, decRecommendedPrice = i.decRecommendedPrice, intSODetailsNo = i.intSODetailsNo,
            varARValidationMsg = i.varARValidationMsg,
        }).ToList();

        void IDocumentRecord.SetCustomer(string shortName, string currCode)
        {
            General.varCustShortNm = shortName;
            General.charCurrCode = currCode;
            General.charCustType = State.charCustType;
        }

        void IDocumentRecord.SetTotals(decimal total, decimal gst, decimal round)
        {
            General.decGSTAmt = gst;
            General.decTotalAmt = total;
            General.decRoundAmt = round;
            General.decDOAfterCalcAmt = total + gst + round;
        }

        void IDocumentRecord.NumberLines(Func<long> nextNo)
        {
            foreach (var i in Items)
            {
                if (i.intDODetailsNo <= 0) i.intDODetailsNo = nextNo();
                i.intDONo = General.intDONo;
            }
        }

        void IDocumentRecord.RenameItems(Func<long, ItemInfoOutputModel> find)
        {
            foreach (var i in Items ?? new ObservableCollection<DirectInvoiceItemOutputModel>())
            {
                var info = find(i.intInvID);
                if (info == null) continue;
                i.charItemCode = info.charItemCode ?? i.charItemCode;
                i.varDesc = info.varDesc ?? i.varDesc;
                i.varModel = info.varModel ?? i.varModel;
                i.varBrandNm = info.varBrandNm ?? i.varBrandNm;
            }
        }

        void IDocumentRecord.TakeFrom(IDocumentRecord other)
        {
            var o = (DirectInvoiceRecord)other;
            o.General.blnIsDelete = General.blnIsDelete;
            o.General.dtCreatedDate = General.dtCreatedDate;
            o.General.varCreatedBy = General.varCreatedBy;
            General = o.General;
            Items = o.Items;
        }
    }

    public static class DocFlags
    {
        /// <summary>The app's string flags ("True"/"False", any case).</summary>
        public static bool IsTrue(string flag) => string.Equals(flag?.Trim(), "true", StringComparison.OrdinalIgnoreCase);
    }
}
