/*
 * Checks the report screens against figures worked out from the same store the in-process API
 * server reads. Each test signs in and opens a card from Reports. While holding the store's Lock,
 * it rebuilds the expected aging totals, cheque sums or sales sums and compares them with the
 * rendered text. Amounts are formatted with a fixed en-US culture so separators match the screen.
 * AgingRow pulls the three numbers of one aging row out of the screen text.
 */
using System;
using System.Globalization;
using System.Linq;
using ApiServer;
using Daltelor.JALDARA.APIModels.InputModels;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class ReportsTests : PhoneTest
    {
        /// <summary>
        /// useUserOverride false keeps the machine's regional settings from changing the en-US
        /// separators, so N2 gives 1,234.50 on any host.
        /// </summary>
        static readonly CultureInfo EnUs = new CultureInfo("en-US", false);

        static string[] Lines(string screen) => screen.Split(Environment.NewLine);

        Store TheStore => ApiServerApp.StoreOf(Server);

        /// <summary>
        /// Returns the screen text after the card tap, signed in as the demo user.
        /// </summary>
        string OpenReport(string card)
        {
            SignInToDemo();
            Run("tap Reports");
            return Run("tap " + card);
        }

        // The figures of one row of the aging report: PDC, DUE and TTL after its "ref - name" line.
        static decimal[] AgingRow(string screen, string refAndName)
        {
            // The ref - name line must equal a whole screen line. Each label is searched from that
            // line on, so the first PDC, DUE and TTL lines after it are taken as this row's.
            // decimal.Parse with the invariant culture accepts thousands separators such as
            // 1,234.50.
            var lines = Lines(screen);
            int at = Array.IndexOf(lines, refAndName);
            Assert.True(at >= 0, refAndName + " is not on the screen");
            return new[] { "PDC :", "DUE :", "TTL :" }
                .Select(label => decimal.Parse(lines.Skip(at).First(l => l.StartsWith(label)).Substring(label.Length), CultureInfo.InvariantCulture))
                .ToArray();
        }

        [Fact]
        public void CustomerAgingReportShowsEachDebtorFiltersByNameAndOpensTheCustomersAging()
        {
            var screen = OpenReport("Customer Aging");

            var store = TheStore;
            CustomerRecord owing;
            int debtorCount;
            lock (store.Lock)
            {
                // Debtors are the customers whose aging total is non-zero. At least two are needed
                // so that paging with one row a page takes a Load more.
                var debtors = store.Customers.Where(c => store.CustomerAging(c, Store.Today).Total != 0).ToList();
                Assert.True(debtors.Count >= 2);
                foreach (var c in debtors)
                {
                    var aging = store.CustomerAging(c, Store.Today);
                    var row = AgingRow(screen, c.Info.charRef + " - " + c.Info.varCustShortNm);
                    // PDC must equal the sum of the customer's open cheques, DUE the overdue
                    // amount and TTL the whole aging total.
                    Assert.Equal(store.OpenCheques(c).Sum(q => q.decAmt), row[0]);
                    Assert.Equal(aging.Overdue, row[1]);
                    Assert.Equal(aging.Total, row[2]);
                }
                // First throws if no debtor has an overdue amount, and the detail check below
                // needs one.
                owing = debtors.First(c => store.CustomerAging(c, Store.Today).Overdue != 0);
                debtorCount = debtors.Count;
            }

            // One row a page: Load more brings the rest, then stops.
            var page = Phone.CurrentPage;
            // SearchFilters is read by reflection from the page's binding context on the main
            // thread. Its page size is set to 1 before the search tap reloads the list.
            Phone.MainThread.Invoke(() => ((CustomerAgingReportInputModel)page.BindingContext.GetType().GetProperty("SearchFilters").GetValue(page.BindingContext)).intCountPerPage = 1);
            Assert.Single(Lines(Run("tap {SearchIcon}")), l => l.StartsWith("TTL :"));
            // With one row a page, debtorCount - 1 taps of Load more show every debtor; for
            // example, 3 debtors take 2 taps.
            for (int i = 1; i < debtorCount; i++)
                screen = Run("tap Load more");
            Assert.Equal(debtorCount, Lines(screen).Count(l => l.StartsWith("TTL :")));
            Assert.DoesNotContain("Load more", screen);

            string name = owing.Info.varCustShortNm, rowText = owing.Info.charRef + " - " + name;

            // Searching the short name must leave one row, and tapping its ref - name text opens
            // that customer's own aging page.
            Run("type Search " + name);
            screen = Run("tap {SearchIcon}");
            Assert.Contains(rowText, screen);
            Assert.Single(Lines(screen), l => l.StartsWith("TTL :"));

            screen = Run("tap " + rowText);
            Assert.Contains("== CUSTOMER AGING ==", screen);
            Assert.Contains(name, screen);
            Assert.DoesNotContain("Failed", screen);
            var total = store.CustomerAging(owing, Store.Today);
            // The detail page's Total and Overdue must match the store's figures in N2 with en-US
            // separators.
            Assert.Equal(total.Total.ToString("N2", EnUs), ValueAfter(screen, "Total"));
            Assert.Equal(total.Overdue.ToString("N2", EnUs), ValueAfter(screen, "Overdue"));
        }

        [Fact]
        public void CustomerAgingReportSearchWithNoMatchShowsTheEmptyList()
        {
            OpenReport("Customer Aging");
            Run("type Search NO SUCH CUSTOMER");
            var screen = Run("tap {SearchIcon}");
            Assert.DoesNotContain("TTL :", screen);
            Assert.Contains("No item found", screen);
            Assert.DoesNotContain("Load more", screen);
        }

        [Fact]
        public void CustomerAgingCardNeedsTheAccessRight()
        {
            StartAt(() => new Daltelor.APSMobile.Portable.Views.DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            // The right is switched off for demo before LOGIN is tapped. Daily Sales still being
            // listed shows the menu loaded and only this card is gone.
            lock (TheStore.Lock)
                TheStore.Users.First(u => u.charUserID == "demo").AccessRights["charCustAging"] = false;
            Run("tap LOGIN");
            var screen = Run("tap Reports");
            Assert.Contains("Daily Sales", screen);
            Assert.DoesNotContain("Customer Aging", screen);
        }

        [Fact]
        public void DailySalesShowsTheSalesOfEachOfTheLastSevenDays()
        {
            var screen = OpenReport("Daily Sales");
            Assert.Contains("Daily Sales Report", screen);

            var store = TheStore;
            lock (store.Lock)
            {
                var sales = store.SalesEntries();
                // At least one sale falls in the last week, so the seven checks are not all on
                // zero amounts.
                Assert.Contains(sales, s => s.dtDate > Store.Today.AddDays(-7));
                // Seven days from Store.Today minus 6 up to Store.Today, each labelled by its
                // en-US short day name and shown as MYR with two decimals.
                for (var day = Store.Today.AddDays(-6); day <= Store.Today; day = day.AddDays(1))
                {
                    var amount = sales.Where(s => s.dtDate == day).Sum(s => s.decAmt);
                    Assert.Equal("MYR " + amount.ToString("N", EnUs), ValueAfter(screen, day.ToString("ddd", EnUs)));
                }
            }
        }

        [Fact]
        public void MonthlySalesComparesThisYearsMonthsWithLastYears()
        {
            var screen = OpenReport("Monthly Sales");
            int year = Store.Today.Year;
            Assert.Contains((year - 1) + " vs " + year, screen);

            var store = TheStore;
            lock (store.Lock)
            {
                var sales = store.SalesEntries();
                // Lists this year's twelve months before last year's, each as an upper-case month
                // and N0 total such as JAN: 1,234. Assert.Equal compares in order, so the screen
                // must list them in that order too.
                var expected = new[] { year, year - 1 }
                    .SelectMany(y => Enumerable.Range(1, 12).Select(m =>
                        new DateTime(y, m, 1).ToString("MMM", EnUs).ToUpperInvariant() + ": "
                        + sales.Where(s => s.dtDate.Year == y && s.dtDate.Month == m).Sum(s => s.decAmt).ToString("N0", EnUs)))
                    .ToList();
                // A line passes only when its first three characters are upper case and the fourth
                // is a colon. The year comparison header fails this, because it starts with
                // digits.
                var shown = Lines(screen).Where(l => l.Length > 5 && l[3] == ':' && l.Take(3).All(char.IsUpper)).ToList();
                Assert.Equal(expected, shown);
            }
        }

        [Fact]
        public void YearlySalesShowsTheLastFiveYears()
        {
            var screen = OpenReport("Yearly Sales");
            Assert.Contains("Yearly Sales Report", screen);

            var store = TheStore;
            lock (store.Lock)
            {
                var sales = store.SalesEntries();
                // Five years, from Store.Today.Year minus 4 through this year. Each must be a
                // whole screen line of year, colon and N0 total.
                for (int y = Store.Today.Year - 4; y <= Store.Today.Year; y++)
                {
                    var amount = sales.Where(s => s.dtDate.Year == y).Sum(s => s.decAmt);
                    Assert.Contains(y + ": " + amount.ToString("N0", EnUs), Lines(screen));
                }
            }
        }

        [Theory]
        [InlineData("Daily Sales")]
        [InlineData("Monthly Sales")]
        public void SalesChartWithTheServerDownAlertsWithoutFailing(string card)
        {
            SignInToDemo();
            Run("tap Reports");
            // The server is stopped after Reports is open and before the card is tapped, so only
            // the chart's own load meets the refused connection. GetResult blocks until the stop
            // has finished.
            Server.StopAsync().GetAwaiter().GetResult();
            var screen = Run("tap " + card);
            Assert.DoesNotContain("! ", screen);
            Assert.Contains("(toast) Error: Connection refused", screen);
        }
    }
}
