/*
 * End-to-end tests of the customer and supplier screens, driven through the PhoneTest base: a test
 * may first add customers or suppliers with ledger entries to the API server's store, then signs
 * in, sends text commands such as tap, type, pick and back through Run, and asserts on the screen
 * text each command returns. Ledger dates are built relative to Today, so the expected balances
 * and month rows hold on whatever day the tests run. Glyph codes in braces name icon buttons:
 * {f0b0} opens the filter, and {f111} is expected on screen while a filter is applied and gone
 * after RESET.
 */
using System;
using System.IO;
using System.Linq;
using ApiServer;
using Daltelor.JALDARA.APIModels.OutputModels;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class CustomerSupplierTests : PhoneTest
    {
        /// <summary>
        /// Read once, when the class is first used, so every helper and every test in a run works
        /// from the same day even if the clock passes midnight.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;
        /// <summary>
        /// The 1st of the current month moved back monthsAgo months: 0 gives the 1st of this month,
        /// 2 the 1st of the month before last.
        /// </summary>
        static DateTime FirstOfMonth(int monthsAgo) => new DateTime(Today.Year, Today.Month, 1).AddMonths(-monthsAgo);
        /// <summary>
        /// The label the aging screen is expected to use for a month row, in the current culture's
        /// month names; AddMonths keeps the day inside the target month, so this names the same
        /// month as FirstOfMonth(monthsAgo).
        /// </summary>
        static string Month(int monthsAgo) => Today.AddMonths(-monthsAgo).ToString("MMM yyyy");
        static string Day(DateTime date) => date.ToString("yyyy-MM-dd");

        /// <summary>
        /// Counts only lines that start with part, so a match later in a line is not counted; "AC:
        /// T-" counts rows whose reference starts T-, which AddCustomer gives every customer it
        /// adds.
        /// </summary>
        static int Count(string screen, string part) => screen.Split(Environment.NewLine).Count(l => l.StartsWith(part));

        /// <summary>
        /// intDaysAgo is the whole number of days from date to Today, e.g. Today.AddDays(-100)
        /// gives 100; both are midnight values, so TotalDays has no fraction to cut off. Positive
        /// amounts raise the balance and negative ones (receipts, payments) lower it, as the
        /// expected balances below show.
        /// </summary>
        static LedgerEntryRecord Entry(DateTime date, string type, string desc, string no, decimal amount) => new LedgerEntryRecord
        {
            intDaysAgo = (int)(Today - date).TotalDays, charType = type, varTypeDesc = desc, varTrxNo = no, decAmt = amount,
        };

        /// <summary>
        /// Adds an active customer with a 30-day term in MYR at rate 1; the full name is the short
        /// name plus " SDN BHD", so searches and taps use the short name. The record is returned so
        /// a test can change it after it is listed.
        /// </summary>
        CustomerRecord AddCustomer(long id, string name, params LedgerEntryRecord[] ledger)
        {
            var customer = new CustomerRecord
            {
                intCustID = id,
                Info = new CustomerDetailsInfoOutputModel
                {
                    charStatus = "A", varCustNm = name + " SDN BHD", varCustShortNm = name, charRef = "T-" + id, charCustType = "CR",
                    charPayTerm = "30 DAYS", charCurrCode = "MYR", decCurrRate = 1, decCreditLimit = 5000,
                },
                Addresses = new CustomerDetailsAddressesOutputModel { varOfficePhone = "03-1111 2222" },
                Ledger = ledger.ToList(),
            };
            var store = ApiServerApp.StoreOf(Server);
            // Changed while holding the store's Lock, which guards its lists.
            lock (store.Lock) store.Customers.Add(customer);
            return customer;
        }

        /// <summary>
        /// Like AddCustomer, but the status is given: a supplier added with "D" is left out of the
        /// default listing and is found only after Active is tapped in the filter, as the supplier
        /// listing test shows. References start "TS-".
        /// </summary>
        SupplierRecord AddSupplier(long id, string name, string status, params LedgerEntryRecord[] ledger)
        {
            var supplier = new SupplierRecord
            {
                intSuppID = id,
                Info = new SupplierDetailsInfoOutputModel
                {
                    charStatus = status, varSuppNm = name, varSuppShortNm = name,
                    charRef = "TS-" + id, charSuppType = "CR", charPayTerm = "30 DAYS", charCurrCode = "MYR", decCurrRate = 1,
                },
                Addresses = new SupplierDetailsAddressesOutputModel { varOfficePhone = "03-3333 4444" },
                Ledger = ledger.ToList(),
            };
            var store = ApiServerApp.StoreOf(Server);
            lock (store.Lock) store.Suppliers.Add(supplier);
            return supplier;
        }

        /// <summary>
        /// Every listing test starts here: a demo sign-in, the Search menu, then the Customer or
        /// Supplier listing, whose screen text is returned.
        /// </summary>
        string OpenListing(string which)
        {
            SignInToDemo();
            Run("tap Search");
            return Run("tap " + which);
        }


        // ---- customers ----

        [Fact]
        public void CustomerListingSearchesByTextAndFiltersByGroupSalesmanAndArea()
        {
            var screen = OpenListing("Customer");
            // Five customers are expected before any search or filter; the counts after RESET are
            // checked against the same number.
            Assert.Contains("5 found", screen);

            screen = Run("type Search c-s0");
            Assert.Contains("1 found", screen);
            Assert.Contains("SELATAN FLEET", screen);
            Assert.Contains("No customer found", Run("type Search nobody"));
            // Typing nothing clears the search, so the filters below are counted over all
            // customers.
            Run("type Search");

            Run("tap {f0b0}");
            // Group Workshop is expected to keep 3 of the 5, with BINTANG AUTO not among them.
            Run("pick Group Workshop");
            screen = Run("tap APPLY");
            Assert.Contains("3 found", screen);
            Assert.DoesNotContain("BINTANG AUTO", screen);

            Run("tap {f0b0}");
            // The group pick stays from the last APPLY, so it is set back to - ALL - before
            // narrowing by salesman and area together, which keeps 2.
            Run("pick Group - ALL -");
            Run("pick Salesman Tan Mei Ling");
            Run("pick Area Penang");
            screen = Run("tap APPLY");
            Assert.Contains("2 found", screen);
            Assert.Contains("BINTANG AUTO", screen);
            Assert.Contains("HARMONI CAR CARE", screen);
            Assert.Contains("{f111}", screen);

            Run("tap {f0b0}");
            // RESET clears every pick; after APPLY all 5 return and {f111} is gone.
            Run("tap RESET");
            screen = Run("tap APPLY");
            Assert.Contains("5 found", screen);
            Assert.DoesNotContain("{f111}", screen);
        }

        [Fact]
        public void CustomerListingLoadsTheNextPageOnLoadMore()
        {
            // 23 customers, numbered 01 to 23 so that "PAGED CUSTOMER 23" is one exact name and
            // the search "paged" finds only them. The first page is expected to hold 20 rows, and
            // Load more adds the last 3.
            for (int i = 1; i <= 23; i++)
                AddCustomer(3900 + i, "PAGED CUSTOMER " + i.ToString("00"));
            OpenListing("Customer");

            var screen = Run("type Search paged");
            Assert.Contains("23 found", screen);
            Assert.Equal(20, Count(screen, "AC: T-"));

            screen = Run("tap Load more");
            Assert.Equal(23, Count(screen, "AC: T-"));
            Assert.Contains("PAGED CUSTOMER 23", screen);

            // All are loaded: another tap asks for nothing more.
            Assert.Equal(23, Count(Run("tap Load more"), "AC: T-"));
        }

        [Fact]
        public void CustomerDetailsShowInfoAddressesBranchesAndExtraAndDialAPhone()
        {
            OpenListing("Customer");
            var screen = Run("tap BINTANG AUTO");
            Assert.Contains("== CUSTOMER DETAILS ==", screen);
            Assert.Equal("BINTANG AUTO PARTS SDN BHD", ValueAfter(screen, "Name"));
            Assert.Equal("60 DAYS", ValueAfter(screen, "Payment Term"));
            Assert.Equal("Tan Mei Ling", ValueAfter(screen, "Salesman"));

            screen = Run("tap Addresses");
            Assert.Contains("No. 45, Lebuh Kimberley", screen);
            Assert.Contains("Plot 77, Lorong Perusahaan Maju 6", screen);
            // Tapping the number goes through PhoneDialer, whose stub prints the number it would
            // dial; Printed catches that output.
            Assert.Contains("[PhoneDialer] dial 0164552211", Printed(() => Run("tap 0164552211")));

            screen = Run("tap Branches");
            Assert.Contains("BINTANG AUTO - BUTTERWORTH", screen);
            Assert.Contains("BINTANG AUTO - SUNGAI PETANI", screen);

            screen = Run("tap Extra");
            Assert.Equal("Ms. Ong Siew Lan", ValueAfter(screen, "Contact Person"));
        }

        [Fact]
        public void CustomerLedgerCardShowsTheBalanceAndFiltersByDateRange()
        {
            // Running balance: 1000 after IV-T001, 600 after OR-T002, 850 after IV-T003; nothing
            // comes before d1, so Balance B/F is 0.00.
            DateTime d1 = Today.AddDays(-100), d2 = Today.AddDays(-50), d3 = Today.AddDays(-10);
            AddCustomer(3951, "LEDGER TEST",
                Entry(d1, "IV", "Invoice", "IV-T001", 1000m),
                Entry(d2, "OR", "Official Receipt", "OR-T002", -400m),
                Entry(d3, "IV", "Invoice", "IV-T003", 250m));
            OpenListing("Customer");
            Run("type Search ledger test");
            Run("tap LEDGER TEST");

            var screen = Run("tap Ledger");
            Assert.Equal("Bal (MYR): 0.00", ValueAfter(screen, "Balance B/F"));
            Assert.Contains("IV#: IV-T001", screen);
            Assert.Contains("MYR -400.00", screen);
            Assert.Contains("Bal (MYR): 850.00", screen);

            // From the receipt's day to the day before the last invoice: the first invoice is
            // brought forward, the last is left out.
            Run("tap {f0b0}");
            // From d2 to the day before d3: B/F is IV-T001's 1,000.00, OR-T002 brings it to
            // 600.00, and IV-T003 on d3 falls after the range.
            Run("pick From " + Day(d2));
            Run("pick To " + Day(d3.AddDays(-1)));
            screen = Run("tap APPLY");
            Assert.Equal("Bal (MYR): 1,000.00", ValueAfter(screen, "Balance B/F"));
            Assert.Contains("OR#: OR-T002", screen);
            Assert.Contains("Bal (MYR): 600.00", screen);
            Assert.DoesNotContain("IV-T001", screen);
            Assert.DoesNotContain("IV-T003", screen);
            Assert.Contains("{f111}", screen);

            // A range before any entry: the empty card, only the balance brought forward.
            Run("tap {f0b0}");
            // Two to three years back, before d1: nothing to bring forward and no rows.
            Run("pick From " + Day(Today.AddYears(-3)));
            Run("pick To " + Day(Today.AddYears(-2)));
            screen = Run("tap APPLY");
            Assert.Equal("Bal (MYR): 0.00", ValueAfter(screen, "Balance B/F"));
            Assert.Equal(0, Count(screen, "IV#:") + Count(screen, "OR#:"));
        }

        [Fact]
        public void CustomerAgingShowsTheMonthsOverdueAndPostDatedCheques()
        {
            // 300 owed from the month before last, then a 100 receipt and a 500 invoice on the 1st
            // of this month: Total 700. The expected rows show the receipt taken off the oldest
            // month (300 - 100 = 200), which is also the whole Overdue figure, while this month's
            // 500 is not overdue.
            var customer = AddCustomer(3952, "AGING TEST",
                Entry(FirstOfMonth(2), "IV", "Invoice", "IV-T010", 300m),
                Entry(FirstOfMonth(0), "OR", "Official Receipt", "OR-T011", -100m),
                Entry(FirstOfMonth(0), "IV", "Invoice", "IV-T012", 500m));
            // Due 10 days ahead, so it counts as post-dated: 250.00 on the Aging tab and one line
            // in the VIEW alert with its due day as dd MMM yyyy.
            customer.PostDatedCheques.Add(new PostDatedChequeRecord { varBank = "MAYBANK", varChqNo = "000123", intDaysAhead = 10, decAmt = 250m });
            OpenListing("Customer");
            Run("type Search aging test");
            Run("tap AGING TEST");

            var screen = Run("tap Aging");
            Assert.Equal("700.00", ValueAfter(screen, "Total"));
            Assert.Equal("200.00", ValueAfter(screen, "Overdue"));
            Assert.Equal("500.00", ValueAfter(screen, Month(0)));
            Assert.Equal("200.00", ValueAfter(screen, Month(2)));
            Assert.Equal("250.00", ValueAfter(screen, "Post Dated Chq"));

            screen = Run("tap VIEW");
            Assert.Contains("-- alert: Post Dated Chq Details --", screen);
            Assert.Contains("• MAYBANK 000123 due " + Today.AddDays(10).ToString("dd MMM yyyy") + " MYR 250.00", screen);
            Run("tap Ok");

            // Once the cheque is due it is not post-dated any more.
            customer.PostDatedCheques[0].intDaysAhead = -1;
            // The record is changed in place after the screen was shown; the next VIEW is expected
            // to show the change.
            Assert.Contains("- No Record -", Run("tap VIEW"));
        }

        [Fact]
        public void AgingAndLedgerOpenFromTheListingRowButtons()
        {
            // Invoice 300 two months back, receipt 100 this month: Total 200 as of today.
            AddCustomer(3953, "ROW TEST",
                Entry(FirstOfMonth(2), "IV", "Invoice", "IV-T020", 300m),
                Entry(FirstOfMonth(0), "OR", "Official Receipt", "OR-T021", -100m));
            OpenListing("Customer");
            Run("type Search row test");

            var screen = Run("tap AGING");
            Assert.Contains("== CUSTOMER AGING ==", screen);
            Assert.Contains("ROW TEST", screen);
            Assert.Equal("200.00", ValueAfter(screen, "Total"));
            Assert.Contains("Call ROW TEST", screen);

            // As at the end of last month the receipt is not in yet; the invoice stays under its month.
            Run("tap {f0b0}");
            // To is the last day of last month, before the receipt on the 1st: the full 300 stays
            // under Month(2) and this month shows 0.00.
            Run("pick To " + Day(FirstOfMonth(0).AddDays(-1)));
            screen = Run("tap APPLY");
            Assert.Equal("300.00", ValueAfter(screen, "Total"));
            Assert.Equal("300.00", ValueAfter(screen, Month(2)));
            Assert.Equal("0.00", ValueAfter(screen, Month(0)));

            // Back returns to the listing, still searched to ROW TEST, so LEDGER opens that
            // customer's card, with 300 - 100 = 200.
            Run("back");
            screen = Run("tap LEDGER");
            Assert.Contains("== CUSTOMER LEDGER CARD ==", screen);
            Assert.Contains("IV#: IV-T020", screen);
            Assert.Contains("Bal (MYR): 200.00", screen);
        }

        [Fact]
        public void WithoutTheAgingAndLedgerRightsTheirButtonsAndTabsAreClosed()
        {
            var store = ApiServerApp.StoreOf(Server);
            // Only this right is switched off, and before the app is started, so the sales user
            // signs in without it; the user's other rights are as the store holds them.
            lock (store.Lock) store.Users.First(u => u.charUserID == "sales").AccessRights["charCustAging"] = false;
            // Starts from registration rather than SignInToDemo, so the test can sign in with the
            // sales user's ID and password.
            StartAt(() => new Daltelor.APSMobile.Portable.Views.DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            Run("type User ID sales");
            Run("type Password sales");
            Run("tap LOGIN");
            var screen = Run("tap Search");
            Assert.DoesNotContain("Supplier", screen);

            Run("tap Customer");
            Run("type Search jaya");
            // A disabled button still takes the tap; Run then returns text that starts with a "!"
            // message naming the button.
            Assert.StartsWith("! \"AGING\" is disabled", Run("tap AGING"));
            Assert.StartsWith("! \"LEDGER\" is disabled", Run("tap LEDGER"));

            screen = Run("tap JAYA MOTOR");
            // Tab headers show as [ NAME ]; the Aging and Ledger tabs are expected to be gone.
            Assert.Contains("[ INFO ]", screen);
            Assert.DoesNotContain("[ AGING ]", screen);
            Assert.DoesNotContain("[ LEDGER ]", screen);
        }

        // ---- suppliers ----

        [Fact]
        public void SupplierListingSearchesAndFiltersActiveOnes()
        {
            AddSupplier(2901, "Old Gasket Supply", "D");
            var screen = OpenListing("Supplier");
            // The "D" supplier is not in the default listing, which counts 3.
            Assert.Contains("3 found", screen);
            Assert.DoesNotContain("Old Gasket Supply", screen);

            screen = Run("type Search s-p0");
            Assert.Contains("1 found", screen);
            Assert.Contains("Pacific Auto Parts Co", screen);
            Run("type Search");

            Run("tap {f0b0}");
            // Tapping Active in the filter turns the listing to the suppliers that are not active,
            // so only the "D" one is found.
            Run("tap Active");
            screen = Run("tap APPLY");
            Assert.Contains("1 found", screen);
            Assert.Contains("Old Gasket Supply", screen);
            Assert.DoesNotContain("Pacific Auto Parts Co", screen);
        }

        [Fact]
        public void SupplierDetailsShowEachTab()
        {
            OpenListing("Supplier");
            var screen = Run("tap Pacific Auto Parts Co");
            Assert.Contains("== SUPPLIER DETAILS ==", screen);
            Assert.Equal("PACIFIC AUTO PARTS CO", ValueAfter(screen, "Name"));
            // Amounts are shown with thousands separators and two decimals, as the ledger balances
            // are.
            Assert.Equal("100,000.00", ValueAfter(screen, "Credit Limit"));

            screen = Run("tap Addresses");
            Assert.Contains("Level 8, Menara Pacific", screen);
            Assert.Contains("[PhoneDialer] dial 0322876600", Printed(() => Run("tap 0322876600")));
            Assert.Contains("PACIFIC AUTO PARTS - PRAI", Run("tap Branches"));
            Assert.Equal("Bendix, NGK", ValueAfter(Run("tap Extra"), "Brands"));

            screen = Run("tap Ledger");
            // Ledger rows are labelled by entry type, PI#: for purchase invoices and PV#: for
            // payment vouchers, as IV#: and OR#: are for customers.
            Assert.Contains("PI#: PI-", screen);
            Assert.Contains("PV#: PV-", screen);
            screen = Run("tap Aging");
            Assert.Equal("30 DAYS", ValueAfter(screen, "Payment Term"));
        }

        [Fact]
        public void SupplierLedgerAndAgingFromTheRowButtonsFilterByDate()
        {
            // PI 800 three months back, paid by PV -800 one month back, then PI 450 this month:
            // balance 450.
            AddSupplier(2902, "Test Brake Works", "A",
                Entry(FirstOfMonth(3), "PI", "Purchase Invoice", "PI-T001", 800m),
                Entry(FirstOfMonth(1), "PV", "Payment Voucher", "PV-T002", -800m),
                Entry(FirstOfMonth(0), "PI", "Purchase Invoice", "PI-T003", 450m));
            OpenListing("Supplier");
            Run("type Search brake works");

            var screen = Run("tap LEDGER");
            Assert.Contains("== SUPPLIER LEDGER CARD ==", screen);
            Assert.Contains("Bal (MYR): 450.00", screen);
            Run("tap {f0b0}");
            // From the 1st of last month to the end of last month: B/F is PI-T001's 800.00,
            // PV-T002 is in the range and PI-T003 is not.
            Run("pick From " + Day(FirstOfMonth(1)));
            Run("pick To " + Day(FirstOfMonth(0).AddDays(-1)));
            screen = Run("tap APPLY");
            Assert.Equal("Bal (MYR): 800.00", ValueAfter(screen, "Balance B/F"));
            Assert.Contains("PV#: PV-T002", screen);
            Assert.DoesNotContain("PI-T003", screen);

            Run("back");
            // The 800 invoice is paid off, so all 450 owed sits under this month.
            screen = Run("tap AGING");
            Assert.Contains("== SUPPLIER AGING ==", screen);
            Assert.Equal("450.00", ValueAfter(screen, "Total"));
            Assert.Equal("450.00", ValueAfter(screen, Month(0)));

            // As at the end of two months ago only the first invoice is owed, under its month.
            Run("tap {f0b0}");
            // To is the day before the 1st of last month, before PV-T002: 800 owed under Month(3),
            // nothing this month.
            Run("pick To " + Day(FirstOfMonth(1).AddDays(-1)));
            screen = Run("tap APPLY");
            Assert.Equal("800.00", ValueAfter(screen, "Total"));
            Assert.Equal("800.00", ValueAfter(screen, Month(3)));
            Assert.Equal("0.00", ValueAfter(screen, Month(0)));
        }
    }
}
