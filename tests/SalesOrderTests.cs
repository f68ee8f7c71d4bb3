using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ApiServer;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Xamarin.Forms;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class SalesOrderTests : PhoneTest
    {
        /// <summary>
        /// Fetched anew from the running server on each use.
        /// </summary>
        Store TheStore => ApiServerApp.StoreOf(Server);

        /// <summary>
        /// Multiline anchors count only lines made of a transaction number alone. "SO2612/0001"
        /// counts, while "Updated Order: SO2612/0002" does not.
        /// </summary>
        static int Rows(string screen) => Regex.Matches(screen, @"^SO\d{4}/\d{4}$", RegexOptions.Multiline).Count;

        // Signs in, adds BRG-6203-NSK (12.50) and BRK-DSC-BDX-43512 (210.00) from the inventory by
        // their prices and returns the inventory screen.
        string AddTwoItemsToTheCart()
        {
            SignInToDemo();
            Run("tap Search");
            Run("tap Inventory");
            Run("tap 12.50");
            Run("tap ADD");
            Run("tap 210.00");
            return Run("tap ADD");
        }

        string OpenSalesOrders()
        {
            SignInToDemo();
            Run("tap Transaction");
            return Run("tap Sales Order");
        }

        string PickCustomer(string name)
        {
            // Returns the screen after SELECT, with the popup closed if the pick was accepted.
            Run("tap Pick a Customer");
            Run("tap " + name);
            return Run("tap SELECT");
        }

        // A tap on the n-th tick box of the page, as the phone's tap does (the screen names a cart
        // row's tick box after the icon shown before it, so it is found by position).
        void TapCheckBox(int index)
        {
            Phone.MainThread.Invoke(() =>
            {
                // Descendants lists elements depth-first, each element before its children, so the
                // index follows the page's element tree. In the cart, box 0 belongs to
                // BRG-6203-NSK and box 1 to BRK-DSC-BDX-43512. ElementAt throws if the page has
                // fewer boxes.
                var box = Descendants(Phone.CurrentPage).OfType<Telerik.XamarinForms.Primitives.RadCheckBox>().ElementAt(index);
                box.IsToggled = !box.IsToggled;
                return 0;
            });
        }


        SalesOrderRecord Stored(string trxNo)
        {
            // Single fails if no stored order has this number, or more than one does.
            lock (TheStore.Lock)
                return TheStore.SalesOrders.Single(o => o.State.varTrxNo == trxNo);
        }

        int StoredCount()
        {
            lock (TheStore.Lock)
                return TheStore.SalesOrders.Count;
        }

        // ------------------------------------------------------------------ jobs

        [Fact]
        public void AddingToTheCartShowsTheBadgeAndTheCartTotal()
        {
            var screen = AddTwoItemsToTheCart();
            // The badge count is printed on the line after the cart icon.
            Assert.Contains("[ {ShoppingCartIcon} ]" + Environment.NewLine + "2", screen);

            screen = Run("tap {ShoppingCartIcon}");
            Assert.Contains("== My Cart ==", screen);
            Assert.Contains("BRG-6203-NSK", screen);
            Assert.Contains("BRK-DSC-BDX-43512", screen);
            // 12.50 + 210.00 = 222.50.
            Assert.Equal("222.50", ValueAfter(screen, "Total"));
        }

        [Fact]
        public async Task CartItemsChangeQuantityAreDeletedAndClearedOnConfirm()
        {
            AddTwoItemsToTheCart();
            Run("tap {ShoppingCartIcon}");
            // Tapping the price opens that cart line for changing its quantity.
            Run("tap 12.50");
            Run("tap {PlusIcon}");
            Run("tap {PlusIcon}");
            var screen = Run("tap UPDATE");
            // 1 plus two taps on plus gives 3, and 3 × 12.50 + 210.00 = 247.50.
            Assert.Equal("3", ValueAfter(screen, "B: NSK"));
            Assert.Equal("247.50", ValueAfter(screen, "Total"));

            screen = Run("tap DELETE");
            Assert.DoesNotContain("BRG-6203-NSK", screen);
            Assert.Equal("210.00", ValueAfter(screen, "Total"));

            Run("tap CLEAR CART");
            screen = Run("tap No");
            Assert.Contains("BRK-DSC-BDX-43512", screen);
            Run("tap CLEAR CART");
            screen = Run("tap Yes");
            Assert.Contains("No item found", screen);
            Assert.Equal("0.00", ValueAfter(screen, "Total"));
            // Clearing the cart also empties the copy kept in secure storage, not only the screen.
            Assert.Empty(await CartHelper.GetFromSecureStorageAsync());
        }

        [Fact]
        public void CheckoutSavesTheOrderInTheStoreEmptiesTheCartAndListsIt()
        {
            AddTwoItemsToTheCart();
            Run("tap {ShoppingCartIcon}");
            Run("tap CHECKOUT");
            var screen = Run("tap Sales Order");
            Assert.Contains("Add New", screen);
            // The 222.50 goods plus 22.25 tax.
            Assert.Equal("244.75", ValueAfter(screen, "Net Total"));
            PickCustomer("JAYA MOTOR");
            Run("tap SAVE");
            screen = Run("tap Confirm");
            Assert.Contains("Save Successful", screen);
            // The new number is read from the success message, because the store chooses it.
            string trxNo = Regex.Match(screen, @"Transaction No\. : (\S+)").Groups[1].Value;

            var order = Stored(trxNo);
            Assert.Equal("JAYA MOTOR", order.General.varCustShortNm);
            Assert.Equal(new[] { "BRG-6203-NSK", "BRK-DSC-BDX-43512" }, order.Items.Select(i => i.charItemCode));
            Assert.Equal(new[] { 12.50M, 210.00M }, order.Items.Select(i => i.decUnitPrice));
            Assert.All(order.Items, i => Assert.Equal(1M, i.decOrderQty));
            Assert.Equal(222.50M, order.General.decTotalAmt);
            // 22.25 is a tenth of 222.50.
            Assert.Equal(22.25M, order.General.decGSTAmt);

            screen = Run("tap OK");
            Assert.Contains("== My Cart ==", screen);
            Assert.Contains("No item found", screen);
            // OK leads back to an empty cart, both on screen and in the cart helper.
            Assert.Empty(CartHelper.CurrentCart.Items);

            Run("back");
            Run("back");
            Run("tap Transaction");
            screen = Run("tap Sales Order");
            // The new order is listed under its number, followed by the customer line.
            Assert.Contains(trxNo + Environment.NewLine + "C: C-J001 | JAYA MOTOR", screen);
            Run("tap " + trxNo);
            screen = Run("tap Items");
            Assert.Contains("== View Sales Order ==", screen);
            Assert.Contains("BRG-6203-NSK" + Environment.NewLine + "OR: 1.00", screen);
            Assert.Contains("BRK-DSC-BDX-43512" + Environment.NewLine + "OR: 1.00", screen);
            Assert.Equal("244.75", ValueAfter(screen, "Net Total"));
        }

        [Fact]
        public void AnOrderOpensFromTheListingForViewingOnly()
        {
            var screen = OpenSalesOrders();
            Assert.Contains("4 found", screen);
            Assert.Equal(4, Rows(screen));

            screen = Run("tap SO2612/0001");
            Assert.Contains("== View Sales Order ==", screen);
            Assert.Contains("[ SELATAN FLEET ]", screen);
            Assert.Equal("3,020.38", ValueAfter(screen, "Net Total"));
            // Opened from the listing, the order has no SAVE button, and its Items tab has no
            // DUPLICATE button.
            Assert.DoesNotContain("[ SAVE ]", screen);
            screen = Run("tap Items");
            Assert.Contains("KIT-BRK-HILUX" + Environment.NewLine + "OR: 5.00", screen);
            Assert.DoesNotContain("DUPLICATE", screen);

            screen = Run("back");
            Assert.Contains("== Sales Order ==", screen);
        }

        [Fact]
        public void EditingAnItemAndSavingUpdatesTheStoredOrder()
        {
            OpenSalesOrders();
            // The first EDIT button on the listing belongs to SO2612/0002.
            var screen = Run("tap EDIT");
            Assert.Contains("== Update Sales Order ==", screen);
            Assert.Contains("SO2612/0002", screen);
            Run("tap Items");
            screen = Run("tap 14.90");
            Assert.Contains("-- popup: Update item --", screen);
            Run("type Order Quantity 30");
            screen = Run("tap UPDATE");
            // The 30 units at 14.90 make 447.00, so the order's other lines come to 350.00.
            Assert.Equal("797.00", ValueAfter(screen, "Total"));
            Run("tap SAVE");
            screen = Run("tap Confirm");
            Assert.Contains("Updated Order: SO2612/0002", screen);

            var order = Stored("SO2612/0002");
            Assert.Equal(30M, order.Items.Single(i => i.charItemCode == "BRG-6203-SKF").decOrderQty);
            Assert.Equal(797.00M, order.General.decTotalAmt);
            screen = Run("tap OK");
            // The listing shows the total with tax: 797.00 + 79.70 = 876.70.
            Assert.Contains("MYR 876.70", screen);
        }

        [Fact]
        public void DuplicatingAnItemKeepsItsTaxAndDeletingAsksFirst()
        {
            OpenSalesOrders();
            Run("tap EDIT");
            Run("tap Items");
            var screen = Run("tap DUPLICATE");
            Assert.Contains("-- popup: Duplicate item --", screen);
            Run("type Order Quantity 5");
            screen = Run("tap DUPLICATE");
            // The order's two lines plus the copy.
            Assert.Equal(3, Regex.Matches(screen, "^BRG-6203-SKF$|^FLT-AIR-DEN-17801$", RegexOptions.Multiline).Count);
            // Before the copy, the order held FLT-AIR-DEN-17801 at 350.00 and 24 × 14.90 = 357.60
            // of BRG-6203-SKF, 707.60 in all. The 5-unit copy adds 74.50, giving 782.10, and its
            // tax of 78.21 is a tenth of that.
            Assert.Equal("782.10", ValueAfter(screen, "Total"));
            Assert.Equal("78.21", ValueAfter(screen, "Tax"));

            screen = Run("tap DELETE");
            Assert.Contains("Proceed to delete item?", screen);
            screen = Run("tap Cancel");
            Assert.Equal("782.10", ValueAfter(screen, "Total"));
            Run("tap DELETE");
            screen = Run("tap OK");
            // The first DELETE removes the original 357.60 line, leaving 350.00 + 74.50.
            Assert.Equal("424.50", ValueAfter(screen, "Total"));

            Run("tap SAVE");
            Run("tap Confirm");
            var order = Stored("SO2612/0002");
            Assert.Equal(new[] { "FLT-AIR-DEN-17801", "BRG-6203-SKF" }, order.Items.Select(i => i.charItemCode));
            Assert.Equal(5M, order.Items[1].decOrderQty);
            // A tenth of 424.50, so the copy kept the same tax as the line it came from.
            Assert.Equal(42.45M, order.General.decGSTAmt);
        }

        [Fact]
        public void AnItemIsAddedFromTheItemsTab()
        {
            OpenSalesOrders();
            Run("tap {PlusIcon}");
            Run("tap Items");
            var screen = Run("tap {PlusIcon}");
            Assert.Contains("-- popup: Add Item --", screen);
            screen = Run("type Search spark");
            // Typing into Search narrows the popup's item list.
            Assert.Contains("2 found", screen);
            Run("tap SPARK PLUG");
            screen = Run("tap ADD");
            // ADD closes the popup and puts the item on the order.
            Assert.DoesNotContain("-- popup:", screen);
            Assert.Contains("SPK-NGK-BKR6E" + Environment.NewLine + "D: SPARK PLUG BKR6E", screen);
            Assert.Equal("9.90", ValueAfter(screen, "Total"));
            // One unit at 9.90, taxed at a tenth.
            Assert.Equal("0.99", ValueAfter(screen, "Tax"));
        }

        [Fact]
        public void PickingACustomerRefusesNoneAndSuspendedOnes()
        {
            OpenSalesOrders();
            Run("tap {PlusIcon}");
            var screen = Run("tap Pick a Customer");
            Assert.Contains("-- popup: Select Customer --", screen);
            // The number of customers offered in the popup.
            Assert.Contains("5 found", screen);

            screen = Run("tap SELECT");
            Assert.Contains("(toast) Please select a customer.", screen);
            screen = Run("tap HARMONI CAR CARE");
            Assert.Contains("(toast) Customer Suspended!", screen);
            screen = Run("tap SELECT");
            // A suspended customer is not kept as the pick, so SELECT still refuses.
            Assert.Contains("(toast) Please select a customer.", screen);

            screen = Run("type Search bintang");
            Assert.Contains("1 found", screen);
            Run("tap BINTANG AUTO");
            screen = Run("tap SELECT");
            Assert.DoesNotContain("-- popup:", screen);
            Assert.Contains("[ BINTANG AUTO ]", screen);
            // Choosing the customer also sets the order's currency.
            Assert.Contains("[Currency Code: MYR]", screen);
        }

        [Fact]
        public void TheListingSearchesFiltersAndLoadsTheNextPage()
        {
            // Seeds 50 more orders into the store under its lock before the app starts, so the
            // listing opens with 54 orders.
            lock (TheStore.Lock)
                for (int n = 0; n < 50; n++)
                    TheStore.SaveDocument(new SalesOrderRecord
                    {
                        General = new SalesOrderGeneralOutputModel { intCustID = 3002, dtSODate = DateTime.Today.AddDays(-60), charCurrCode = "MYR" },
                        Items = new ObservableCollection<SalesOrderItemOutputModel>
                        {
                            new SalesOrderItemOutputModel { intInvID = 1, charItemCode = "BRG-6203-NSK", decOrderQty = 1, decUnitPrice = 12.50M },
                        },
                    }, null);

            var screen = OpenSalesOrders();
            // The 4 starting orders plus the 50 seeded ones.
            Assert.Contains("54 found", screen);
            // The first page lists 50 orders, and Load more brings in the remaining 4 before the
            // button goes away.
            Assert.Equal(50, Rows(screen));
            screen = Run("tap Load more");
            Assert.Equal(54, Rows(screen));
            Assert.DoesNotContain("Load more", screen);

            Run("tap {f0b0}");
            Run("tap Non-Delivered");
            screen = Run("tap APPLY");
            // One of the 54 orders is delivered, and the Non-Delivered filter removes it.
            Assert.Contains("53 found", screen);
            Assert.DoesNotContain("DELIVERED", screen);

            screen = Run("type Search selatan");
            // The search applies on top of the filter, matching the customer name.
            Assert.Contains("1 found", screen);
            Assert.Contains("SO2612/0001", screen);
        }

        // ------------------------------------------------------------------ rules

        [Fact]
        public void SaveNeedsACustomerAndAnItemAndQuantitiesStayAtLeastOne()
        {
            OpenSalesOrders();
            // Taken before the new order is started, so the final check proves nothing was stored.
            int before = StoredCount();
            Run("tap {PlusIcon}");
            var screen = Run("tap SAVE");
            Assert.Contains("(toast) You must select a customer.", screen);

            PickCustomer("JAYA MOTOR");
            screen = Run("tap SAVE");
            Assert.Contains("(toast) You must add at least 1 item.", screen);

            Run("tap Items");
            Run("tap {PlusIcon}");
            Run("type Search spark");
            Run("tap SPARK PLUG");
            Run("tap ADD");
            Run("tap 9.90");
            screen = Run("tap {MinusIcon}");
            // Minus at quantity 1 leaves the quantity at 1.
            Assert.Contains("[Order Quantity: 1]", screen);
            Run("type Order Quantity 0");
            screen = Run("tap UPDATE");
            // Typing 0 and updating still leaves the line at 1.
            Assert.Equal("1", ValueAfter(screen, "B: NGK"));
            Assert.Equal("9.90", ValueAfter(screen, "Total"));

            screen = Run("tap SAVE");
            Assert.Contains("Are you sure you want save this Sales Order?", screen);
            Run("tap Cancel");
            // Cancel at the save prompt stores nothing.
            Assert.Equal(before, StoredCount());
        }

        [Fact]
        public void LeavingAnUnsavedOrderAsksFirst()
        {
            OpenSalesOrders();
            Run("tap {PlusIcon}");
            var screen = Run("back");
            Assert.Contains("Your order will not be saved if you leave now.", screen);
            screen = Run("tap Cancel");
            Assert.Contains("Add New", screen);
            Run("back");
            screen = Run("tap Confirm");
            // Confirm leaves without saving, and the listing still shows the starting 4 orders.
            Assert.Contains("4 found", screen);
        }

        [Fact]
        public void ADeliveredOrderCannotBeEditedOrDeleted()
        {
            OpenSalesOrders();
            // The search narrows the listing to the delivered order, so the EDIT and DELETE taps
            // that follow act on it.
            Run("type Search SO2611/0001");
            var screen = Run("tap EDIT");
            Assert.Contains("(toast) This transaction is read only.", screen);
            Assert.DoesNotContain("Update Sales Order", screen);

            Run("tap DELETE");
            Run("tap Yes");
            Run("type Reason mistake");
            screen = Run("tap Confirm");
            Assert.Contains("SO2611/0001 is already (partly) delivered. It cannot be deleted.", screen);
            // The delete flag is stored as the text "False" or "True".
            Assert.Equal("False", Stored("SO2611/0001").General.blnIsDelete);
        }

        [Fact]
        public void DeletingAnOrderNeedsAConfirmAndAReason()
        {
            OpenSalesOrders();
            Run("tap DELETE");
            var screen = Run("tap No");
            Assert.Contains("4 found", screen);

            Run("tap DELETE");
            Run("tap Yes");
            // Confirm with no reason typed deletes nothing.
            screen = Run("tap Confirm");
            Assert.Contains("4 found", screen);

            Run("tap DELETE");
            screen = Run("tap Yes");
            Assert.Contains("Please enter reason of deletion for SO2612/0002.", screen);
            Run("type Reason customer cancelled");
            screen = Run("tap Confirm");
            // The order leaves the listing but stays in the store, flagged as deleted and holding
            // the reason.
            Assert.Contains("3 found", screen);
            var order = Stored("SO2612/0002");
            Assert.Equal("True", order.General.blnIsDelete);
            Assert.Equal("customer cancelled", order.State.varDeleteReason);
        }

        [Fact]
        public void OnlyTickedCartItemsCountAndCheckOut()
        {
            AddTwoItemsToTheCart();
            Run("tap {ShoppingCartIcon}");
            TapCheckBox(0);
            var screen = Run("show");
            // Unticking box 0 leaves only the 210.00 line in the total.
            Assert.Equal("210.00", ValueAfter(screen, "Total"));
            TapCheckBox(1);
            screen = Run("tap CHECKOUT");
            // With no line ticked, CHECKOUT is disabled, and the phone reports the refused tap on
            // the first line of its output.
            Assert.StartsWith("! \"CHECKOUT\" is disabled", screen);

            TapCheckBox(1);
            Run("tap CHECKOUT");
            Run("tap Sales Order");
            screen = Run("tap Items");
            // Only the ticked line is carried into the new order.
            Assert.Contains("BRK-DSC-BDX-43512", screen);
            Assert.DoesNotContain("BRG-6203-NSK", screen);
            Assert.Equal("210.00", ValueAfter(screen, "Total"));
        }

        [Fact]
        public void AnOrderOverTheCreditLimitIsNotSavedButGoesToApproval()
        {
            lock (TheStore.Lock)
                TheStore.Customers.Single(c => c.Info.varCustShortNm == "JAYA MOTOR").Info.decCreditLimit = 1;
            AddTwoItemsToTheCart();
            Run("tap {ShoppingCartIcon}");
            Run("tap CHECKOUT");
            Run("tap Sales Order");
            PickCustomer("JAYA MOTOR");
            int before = StoredCount();
            Run("tap SAVE");
            var screen = Run("tap Confirm");
            Assert.DoesNotContain("Save Successful", screen);
            Assert.Contains("Permission Required", screen);
            Assert.Contains("Credit Limit Exceeded", screen);
            // The order goes to approval instead, and the store keeps the same number of orders.
            Assert.Equal(before, StoredCount());
        }
    }
}
