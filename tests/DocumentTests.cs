/*
 * Runs the Transactions screens for three document modules through shared helpers. Doc and No read
 * a record by module and stored number from the server's store. OpenListing signs in and opens a
 * module's listing, and Search types into its search box. Each test drives the app with tap and
 * type commands, then checks both the rendered screen and the store's record. The document number
 * is read from the store before the taps so that both kinds of check use the same value.
 */
using System;
using System.Linq;
using ApiServer;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    /// <summary>
    /// Delivery orders (DO), cash sales (CS) and direct invoices (DI): listing, details, add, edit and
    /// delete through the Transactions tab, against the stand-in's store. Seeded documents are named by
    /// their stored numbers (DO 2001-2004, CS 3001-3005, DI 4001-4004); their document numbers move with
    /// the day the store loads, so they are read from the store.
    /// </summary>
    public class DocumentTests : PhoneTest
    {
        /// <summary>
        /// Evaluated on every use, so each read goes to the store the current server holds.
        /// </summary>
        Store Store => ApiServerApp.StoreOf(Server);

        /// <summary>
        /// The lock covers only the lookup; callers read the returned record after the lock is
        /// released, and tests call Doc again after an action to see the stored result.
        /// </summary>
        IDocumentRecord Doc(string module, long docNo)
        {
            lock (Store.Lock)
                return Store.FindDocument(module, docNo);
        }

        /// <summary>
        /// Maps a stored number to the document number that the listing and the dialogs display.
        /// </summary>
        string No(string module, long docNo) => Doc(module, docNo).State.varTrxNo;

        /// <summary>
        /// Matches whole screen lines, not substrings, so a number that is a prefix of another does
        /// not count as shown: "DO-1" would not match a line "DO-10".
        /// </summary>
        static bool Shows(string screen, string line) => screen.Split(Environment.NewLine).Contains(line);

        /// <summary>
        /// Leaves the app on the module's listing and returns the screen shown after the card tap.
        /// </summary>
        string OpenListing(string card)
        {
            SignInToDemo();
            Run("tap Transaction");
            return Run("tap " + card);
        }

        /// <summary>
        /// Typing an empty string clears the search, which tests do before opening the filter
        /// panel.
        /// </summary>
        string Search(string text) => Run("type Search " + text);

        [Theory]
        [InlineData("Delivery Order", "DO", 2002)]
        [InlineData("Cash Sales", "CS", 3002)]
        [InlineData("Direct Invoice", "DI", 4002)]
        public void ListingSearchesFiltersDeletedAndPages(string card, string module, long hidden)
        {
            // Deleting one seeded document first gives the listing a deleted row that the default
            // filter must hide and the Active toggle must bring back.
            lock (Store.Lock)
                Store.DeleteDocument(Store.FindDocument(module, hidden), "Keyed twice", null);
            // Expected rows newest first, in the listing's order; all includes the deleted
            // document, while active holds only the numbers of the rest.
            var all = Store.DocumentsOf(module).OrderByDescending(d => d.DocDate).ToList();
            var active = all.Where(d => !d.IsDeleted).Select(d => d.State.varTrxNo).ToList();

            var screen = OpenListing(card);
            // The count line covers only active documents while the default filter hides deleted
            // ones.
            Assert.Contains(active.Count + " found", screen);
            Assert.All(active, no => Assert.True(Shows(screen, no), no));
            Assert.False(Shows(screen, No(module, hidden)));

            // Searching for the second row's number must narrow the listing to exactly that row
            // and leave the first row out.
            screen = Search(active[1]);
            Assert.Contains("1 found", screen);
            Assert.True(Shows(screen, active[1]));
            Assert.False(Shows(screen, active[0]));
            Search("");

            // The {f0b0} tap opens the panel where Active and APPLY are tapped; turning Active off
            // makes the deleted document appear again.
            Run("tap {f0b0}");
            Run("tap Active");
            screen = Run("tap APPLY");
            Assert.True(Shows(screen, No(module, hidden)));

            // Next page: two rows a page, then Load more brings the rest.
            var page = Phone.CurrentPage;
            // The assignment goes through the phone's main thread and dynamic binding to the bound
            // view model's SearchFilters; it takes effect only at the pull to refresh that
            // follows.
            Phone.MainThread.Invoke(() => ((dynamic)page.BindingContext).SearchFilters.intCountPerPage = 2L);
            screen = Run("tap Pull to refresh");
            // The count still covers every document, including the deleted one, because Active
            // stays off; only the rendered rows are capped, so all[2] is missing until Load more.
            Assert.Contains(all.Count + " found", screen);
            Assert.False(Shows(screen, all[2].State.varTrxNo));
            screen = Run("tap Load more");
            Assert.True(Shows(screen, all[2].State.varTrxNo));
        }

        [Theory]
        [InlineData("Delivery Order", "DO", 2004, "View Delivery Order", "Bulk price approved (request 2)")]
        [InlineData("Cash Sales", "CS", 3002, "View Cash Sales", "Driver: Lim")]
        [InlineData("Direct Invoice", "DI", 4003, "View Direct Invoice", "Deliver to the workshop")]
        public void OpeningShowsWhatWasSaved(string card, string module, long docNo, string title, string text)
        {
            // The expected customer, net amount and item codes come from the store's record rather
            // than fixed values.
            var doc = Doc(module, docNo);
            OpenListing(card);
            Search(doc.State.varTrxNo);
            var screen = Run("tap " + doc.State.varTrxNo);
            Assert.Contains("== " + title + " ==", screen);
            Assert.Contains("[ " + doc.CustShortNm + " ]", screen);
            Assert.Contains(text, screen);
            // N2 gives two decimals with group separators under the current culture, and the
            // amount must fill a whole line.
            Assert.True(Shows(screen, doc.NetAmt.ToString("N2")));
            // No SAVE button means that tapping a listed document opens it for viewing only.
            Assert.DoesNotContain("[ SAVE ]", screen);

            screen = Run("tap Items");
            Assert.All(doc.Lines(), line => Assert.True(Shows(screen, line.charItemCode), line.charItemCode));
        }

        [Theory]
        [InlineData("Delivery Order", "DO")]
        [InlineData("Direct Invoice", "DI")]
        public void NewDocumentWithCustomerAndItemIsStored(string card, string module)
        {
            // Comparing the counts before and after proves that exactly one document was added.
            int before = Store.DocumentsOf(module).Count();
            OpenListing(card);
            Run("tap {PlusIcon}");
            Run("tap Pick a Customer");
            Run("tap JAYA MOTOR");
            Run("tap SELECT");
            Run("tap Items");
            Run("tap {PlusIcon}");
            Run("tap SPK-NGK-BKR6E");
            Run("tap ADD");
            Run("tap SAVE");
            var screen = Run("tap Confirm");

            // The newest document is taken as the last in the store's list for the module.
            var saved = Store.DocumentsOf(module).Last();
            Assert.Equal(before + 1, Store.DocumentsOf(module).Count());
            Assert.Contains("Transaction No. : " + saved.State.varTrxNo, screen);
            // Picking JAYA MOTOR in the app must store customer ID 3001.
            Assert.Equal(3001, saved.CustID);
            Assert.Equal("SPK-NGK-BKR6E", saved.Lines().Single().charItemCode);
            screen = Run("tap OK");
            Assert.True(Shows(screen, saved.State.varTrxNo));
        }

        [Fact]
        public void CashSaleCheckedOutFromTheCartGoesToCashSalesCustomer()
        {
            SignInToDemo();
            Run("tap Search");
            Run("tap Inventory");
            Run("tap 9.90");
            // Tapping the 9.90 price opens the item, and ten units are set before the item goes
            // into the cart.
            Run("type \"Order Quantity\" 10");
            Run("tap ADD");
            Run("tap {ShoppingCartIcon}");
            Run("tap CHECKOUT");
            // Choosing Cash Sales at checkout opens a new cash sale already filled from the cart.
            var screen = Run("tap Cash Sales");
            Assert.Contains("Add New", screen);
            Run("tap SAVE");
            screen = Run("tap Confirm");

            var saved = Store.CashSales.Last();
            Assert.Contains("Transaction No. : " + saved.State.varTrxNo, screen);
            Assert.Equal(0, saved.General.intCustID);
            Assert.Equal("CASH SALES", saved.General.varCustShortNm);
            Assert.Equal("MYR", saved.General.charCurrCode);
            Assert.Equal(10, saved.Items.Single().decOrderQty);
            // After OK the cart shows no items, so a checked-out cart is emptied.
            Assert.Contains("No item found", Run("tap OK"));
        }

        [Theory]
        [InlineData("Delivery Order", "DO", 2002)]
        [InlineData("Cash Sales", "CS", 3004)]
        [InlineData("Direct Invoice", "DI", 4004)]
        public void EditingChangesRemarksAndQuantity(string card, string module, long docNo)
        {
            // The first line and the time stamp are taken before editing, to compare with the
            // record read again afterwards.
            var doc = Doc(module, docNo);
            var line = doc.Lines().First();
            long stamp = doc.TimeStamp;
            OpenListing(card);
            Search(doc.State.varTrxNo);
            Run("tap EDIT");
            Run("type \"E.g. Any remarks\" Changed by phone");
            Run("tap Items");
            // The item row is tapped by its unit price in N2 form, as the items tab shows it.
            Run("tap " + line.decUnitPrice.ToString("N2"));
            // Quantity is raised by one: a line of 5 units is typed as 6.
            Run("type \"Order Quantity\" " + (line.decOrderQty + 1));
            Run("tap UPDATE");
            Run("tap SAVE");
            var screen = Run("tap Confirm");

            Assert.Contains("Updated Order: " + doc.State.varTrxNo, screen);
            // Read again after saving, so the assertions see what the server stored.
            doc = Doc(module, docNo);
            Assert.Contains("Changed by phone", doc.SearchText);
            // The line is matched by intInvID rather than by position.
            Assert.Equal(line.decOrderQty + 1, doc.Lines().First(l => l.intInvID == line.intInvID).decOrderQty);
            // One edit and save raises the time stamp by exactly one.
            Assert.Equal(stamp + 1, doc.TimeStamp);
        }

        [Theory]
        [InlineData("Delivery Order", "DO", 2002)]
        [InlineData("Cash Sales", "CS", 3004)]
        [InlineData("Direct Invoice", "DI", 4004)]
        public void DeletingAsksAndStoresTheReason(string card, string module, long docNo)
        {
            // The number is read before deleting because the confirmation and reason dialogs quote
            // it.
            string no = No(module, docNo);
            OpenListing(card);
            Search(no);
            Assert.Contains("Are you sure you want to delete " + no + "?", Run("tap DELETE"));
            Assert.Contains("Please enter reason of deletion for " + no + ".", Run("tap Yes"));
            Run("type reason Customer cancelled");
            var screen = Run("tap Confirm");

            // With the search still on that number and deleted documents hidden, the listing
            // becomes empty.
            Assert.Contains("0 found", screen);
            var doc = Doc(module, docNo);
            Assert.True(doc.IsDeleted);
            Assert.Equal("Customer cancelled", doc.State.varDeleteReason);
        }

        // ---- rules the jobs rest on

        [Fact]
        public void InvoicedDeliveryOrderIsReadOnlyCannotBeDeletedAndIsLeftOutByUnInvoiced()
        {
            // DO 2001 is already invoiced, so the app refuses the edit and the server refuses the
            // delete.
            string no = No("DO", 2001);
            OpenListing("Delivery Order");
            Search(no);
            Assert.Contains("This transaction is read only.", Run("tap EDIT"));

            Run("tap DELETE");
            Run("tap Yes");
            Run("type reason Wrong customer");
            var screen = Run("tap Confirm");
            // The delete reaches the server, whose refusal shows as an alert, and the record stays
            // undeleted.
            Assert.Contains("-- alert: Failed to delete --", screen);
            Assert.Contains(no + " is already invoiced. It cannot be deleted.", screen);
            Assert.False(Doc("DO", 2001).IsDeleted);
            Run("tap Ok");

            Search("");
            Run("tap {f0b0}");
            Run("tap Un-Invoiced");
            screen = Run("tap APPLY");
            // Un-Invoiced narrows the listing to three delivery orders and leaves out the invoiced
            // one.
            Assert.Contains("3 found", screen);
            Assert.False(Shows(screen, no));
        }

        [Fact]
        public void DeleteNeedsConfirmationAndReasonAndIsRefusedForDeletedDocuments()
        {
            // 3004 is active, while 3003 is already deleted with a stored reason.
            string no = No("CS", 3004), deleted = No("CS", 3003);
            OpenListing("Cash Sales");
            Search(no);
            // Three attempts follow: No at the question, Cancel at the reason prompt, and Confirm
            // with no reason typed; none of them deletes the document.
            Run("tap DELETE");
            Run("tap No");
            Run("tap DELETE");
            Run("tap Yes");
            Run("tap Cancel");
            Run("tap DELETE");
            Run("tap Yes");
            var screen = Run("tap Confirm");
            Assert.Contains("1 found", screen);
            Assert.False(Doc("CS", 3004).IsDeleted);

            // Active is turned off so the deleted document is listed and its DELETE can be tapped.
            Search(deleted);
            Run("tap {f0b0}");
            Run("tap Active");
            Run("tap APPLY");
            screen = Run("tap DELETE");
            Assert.Contains("Not allowed to delete this transaction.", screen);
            // The earlier reason stays as it was stored.
            Assert.Equal("Wrong item keyed in", Doc("CS", 3003).State.varDeleteReason);
        }

        [Fact]
        public void SavingWithoutItemsIsRefused()
        {
            // SAVE with no items must be refused before any confirmation, leaving the store's
            // count unchanged.
            int before = Store.DeliveryOrders.Count;
            OpenListing("Delivery Order");
            Run("tap {PlusIcon}");
            Run("tap Pick a Customer");
            Run("tap JAYA MOTOR");
            Run("tap SELECT");
            var screen = Run("tap SAVE");
            Assert.Contains("You must add at least 1 item.", screen);
            Assert.DoesNotContain("Confirmation", screen);
            Assert.Equal(before, Store.DeliveryOrders.Count);
        }
    }
}
