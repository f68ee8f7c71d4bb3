/*
 * Drives the inventory screens of the phone app end to end through the PhoneTest harness. Each Run
 * call taps, types or picks on the screen and returns the screen as text. The app talks to the
 * in-process API server, and the tests compare what it renders with that server's store, either as
 * seeded or as changed directly under the store's Lock. Cart results are read back through
 * CartHelper.CurrentCart, and basket lines through the store's PobLines. AddKit seeds extra items
 * straight into the store before the screens that should list them are opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApiServer;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    /// <summary>
    /// Every test starts its own session through SignInToDemo or StartAt. The helpers below only
    /// chain the taps that reach the inventory list or one item.
    /// </summary>
    public class InventoryTests : PhoneTest
    {
        /// <summary>
        /// Resolved from Server on each use. Edits made to it show on the next screen the app
        /// loads, as the refresh test shows.
        /// </summary>
        Store TheStore => ApiServerApp.StoreOf(Server);

        /// <summary>
        /// Counts whole lines equal to line, not substrings, so Count(screen, "TEST KIT") is 60
        /// only when each kit row shows its description line exactly once.
        /// </summary>
        static int Count(string screen, string line) => screen.Split(Environment.NewLine).Count(l => l == line);

        /// <summary>
        /// One warehouse's on-hand figure. AddKit's Stock(1, 7) and Stock(2, 4) add up to the 11.00
        /// On Hand that the details test expects.
        /// </summary>
        static ItemWarehouseQtyOutputModel Stock(long warehouse, decimal qty) =>
            new ItemWarehouseQtyOutputModel { intWarehouseID = warehouse, decQtyOnHand = qty };

        // A kit of an oil filter and two spark plugs that shares an OE number with the seeded oil filters.
        void AddKit(long id, string code)
        {
            // These values feed the assertions. decCost 21.5 shows as Standard Cost 21.50,
            // decSellingPrice1 40 is the 40.00 tapped on a kit row, and the BOM quantity 2 is the
            // RQ: 2.00 line.
            var item = new ItemRecord
            {
                intInvID = id,
                Info = new ItemInfoOutputModel
                {
                    intInvID = id, charItemCode = code, varDesc = "TEST KIT", varLongDesc = "Filter and plugs for the test", varModel = "TEST MODEL",
                    varBrandNm = "TESTBRAND", varOENo = "90915-YZZE1", varItemTypeNm = "ASSEMBLY",
                },
                PriceQty = new ItemAllPriceQtyOutputModel
                {
                    decListPrice = 40, decCost = 21.5m, decAvgCost = 20.25m, decMinimumSP = 30, decMaxSP = 45,
                    decSellingPrice1 = 40, decSP1Qty = 1, decSellingPrice2 = 36, decSP2Qty = 5,
                    WarehouseQty = new List<ItemWarehouseQtyOutputModel> { Stock(1, 7), Stock(2, 4) },
                },
                BOM = new List<ItemBOMOutputModel>
                {
                    new ItemBOMOutputModel { charItemCode = "FLT-OIL-DEN-90915", decOrderQty = 1 },
                    new ItemBOMOutputModel { charItemCode = "SPK-NGK-BKR6E", decOrderQty = 2 },
                },
                Extra = new List<ExtraFieldModel> { new ExtraFieldModel { varDisplay = "Shelf Life", varValue = "24 months" } },
            };
            // The store is read by the server while tests run, so its item list is changed only
            // while holding its Lock.
            lock (TheStore.Lock) TheStore.Items.Add(item);
        }

        /// <summary>
        /// Returns the screen text right after the Inventory tap. With only seeded items, the list
        /// reports 10 found.
        /// </summary>
        string OpenInventory()
        {
            SignInToDemo();
            Run("tap Search");
            return Run("tap Inventory");
        }

        /// <summary>
        /// Narrows the list to the code first, so that the following tap on the code text lands on
        /// that item's row.
        /// </summary>
        string OpenItem(string code)
        {
            OpenInventory();
            Run("type Search " + code);
            return Run("tap " + code);
        }

        // Taps the clear mark (the only tappable label) of the filter popup on top.
        string TapClearInFilter()
        {
            // Runs on the app's main thread because it reads and taps live Xamarin.Forms views.
            // Single throws when the top popup has no visible label with a gesture recognizer, or
            // has more than one.
            Phone.MainThread.Invoke(() =>
            {
                var clear = Descendants(PopupNavigation.Instance.PopupStack.Last()).OfType<Label>().Single(l => l.IsVisible && l.GestureRecognizers.Any());
                ((TapGestureRecognizer)clear.GestureRecognizers[0]).SendTapped(clear);
                // A dummy result that nothing reads.
                return 0;
            });
            // The tap bypasses Run, so show is needed to get the screen text after it.
            return Run("show");
        }


        // ---------------------------------------------------------------- the jobs

        [Fact]
        public void FindItemsByTextAndByFilterAndNothingFoundShowsTheEmptyList()
        {
            // 10 is the number of seeded items before any kit is added.
            Assert.Contains("10 found", OpenInventory());

            // Typing into Search narrows the list without a separate search tap: three seeded
            // items match oil.
            var screen = Run("type Search oil");
            Assert.Contains("3 found", screen);
            Assert.Contains("FLT-OIL-SAK-C1110", screen);
            Assert.DoesNotContain("BRG-6203-NSK", screen);

            // {f0b0} opens the panel that holds the Brand field and the APPLY button. The brand
            // applies on top of the oil search text, leaving 1 row.
            Run("tap {f0b0}");
            Run("type Brand sakura");
            screen = Run("tap APPLY");
            Assert.Contains("1 found", screen);
            Assert.Contains("SAKURA | OE: 90915-YZZE1", screen);
            // FLT-OIL-DEN-90915 is a seeded oil filter, yet it drops out once Brand sakura is
            // applied.
            Assert.DoesNotContain("FLT-OIL-DEN-90915", screen);

            // The Brand filter set above is never cleared, so this search runs with it still
            // applied and must end on the empty-list text.
            screen = Run("type Search bearing");
            Assert.Contains("0 found", screen);
            Assert.Contains("No item found", screen);
        }

        /// <summary>
        /// Sixty kits overflow the first page by ten. One Load more must bring in PAGE-051 to
        /// PAGE-060, and the button must then disappear.
        /// </summary>
        [Fact]
        public void LoadMoreAddsTheNextPageUntilAllAreShown()
        {
            // A page holds 50 rows.
            for (int n = 1; n <= 60; n++)
                AddKit(20000 + n, $"PAGE-{n:000}");
            OpenInventory();
            // An item of the next page already in the cart.
            Run("type Search PAGE-055");
            // After searching PAGE-055 its row is the only one, so tapping the 40.00 price opens
            // Add to Cart for that kit.
            Run("tap 40.00");
            Run("type Order Quantity 4");
            Run("tap ADD");

            // TESTBRAND matches only the added kits, so the count is exactly 60.
            var screen = Run("type Search TESTBRAND");
            Assert.Contains("60 found", screen);
            Assert.Contains("PAGE-050", screen);
            Assert.DoesNotContain("PAGE-051", screen);
            Assert.Contains("Load more", screen);

            screen = Run("tap Load more");
            Assert.Contains("PAGE-060", screen);
            // Exactly sixty TEST KIT lines prove the second page was appended to the first, not
            // repeated or swapped in.
            Assert.Equal(60, Count(screen, "TEST KIT"));
            Assert.DoesNotContain("Load more", screen);
            // PAGE-055 comes from the appended page, yet its row shows the cart quantity 4 under
            // the brand line. Cart quantities are therefore applied to rows loaded later too.
            Assert.Contains(string.Join(Environment.NewLine, "PAGE-055", "TEST KIT", "TEST MODEL", "TESTBRAND | OE: 90915-YZZE1", "4"), screen);
        }

        [Fact]
        public void GridSwitchShowsCardsAndBack()
        {
            OpenInventory();
            Run("type Search sakura");

            // {f009} switches the list to cards, where brand and quantity share one line and the
            // toggle now shows {ListIcon}.
            var screen = Run("tap {f009}");
            Assert.Contains("SAKURA | Qty: 543", screen);
            Assert.Contains("[ {ListIcon} ]", screen);

            // Back in the list, Qty: 543 stands on its own line without the brand.
            screen = Run("tap {ListIcon}");
            Assert.Contains("Qty: 543", screen);
            Assert.DoesNotContain("SAKURA | Qty: 543", screen);
        }

        [Fact]
        public void PullToRefreshReadsTheStoreAgain()
        {
            OpenInventory();
            Run("type Search sakura");
            // Adds 100 to the first warehouse of FLT-OIL-SAK-C1110 in the store. The shown 543
            // must become 643, and it does so only after the refresh reads the store again.
            lock (TheStore.Lock)
                TheStore.FindItemByCode("FLT-OIL-SAK-C1110").PriceQty.WarehouseQty[0].decQtyOnHand += 100;

            Assert.Contains("Qty: 643", Run("tap Pull to refresh"));
        }

        [Fact]
        public void ItemDetailsShowEachTabFromTheStore()
        {
            // Kit id 20001 and code KIT-TEST-01 belong to this test only.
            AddKit(20001, "KIT-TEST-01");
            var screen = OpenItem("KIT-TEST-01");
            Assert.Contains("== Item Details ==", screen);
            Assert.Contains("Filter and plugs for the test", screen);

            // Standard Cost comes from decCost (21.5), not decAvgCost (20.25). On Hand is 7 + 4 =
            // 11 over both warehouses, and warehouse 2's 4 units show under Penang Store.
            screen = Run("tap Price/Qty");
            Assert.Contains("Standard Cost" + Environment.NewLine + "21.50", screen);
            Assert.Contains("On Hand" + Environment.NewLine + "11.00", screen);
            Assert.Contains("Penang Store" + Environment.NewLine + "4.00", screen);

            Assert.Contains("Shelf Life" + Environment.NewLine + "24 months", Run("tap Extra"));

            // Each BOM row shows the needed quantity from decOrderQty, along with the component's
            // own quantity on hand. 2,106.00 is no figure of the kit, which holds 11 in total.
            screen = Run("tap BOM");
            Assert.Contains("SPK-NGK-BKR6E", screen);
            Assert.Contains("RQ: 2.00", screen);
            Assert.Contains("QOH: 2,106.00", screen);

            // Related lists the seeded filters that share the kit's OE number. BRG-6203-NSK
            // carries OE 6203-2Z and must be absent.
            screen = Run("tap Related");
            Assert.Contains("FLT-OIL-DEN-90915", screen);
            Assert.Contains("FLT-OIL-SAK-C1110", screen);
            Assert.DoesNotContain("BRG-6203-NSK", screen);
        }

        /// <summary>
        /// The Sales and Back Order tabs each keep their own customer filter. The JAYA MOTOR filter
        /// applied on Sales does not stop BINTANG AUTO from showing on Back Order.
        /// </summary>
        [Fact]
        public void SalesHistoryAndBackOrderFilterByAPickedCustomer()
        {
            OpenItem("BRK-PAD-BDX-04465");
            var screen = Run("tap Sales");
            Assert.Contains("C-B002 | BINTANG AUTO", screen);

            // With no pick yet the field reads - ALL -, and that text is tapped to open the
            // customer picker. Typing jaya narrows the picker before the pick.
            Run("tap {f0b0}");
            Run("tap - ALL -");
            Run("type Search jaya");
            Run("tap JAYA MOTOR");
            // SELECT only fills the field; the list changes after APPLY.
            Assert.Contains("[ JAYA MOTOR ]", Run("tap SELECT"));
            screen = Run("tap APPLY");
            Assert.Contains("C-J001 | JAYA MOTOR", screen);
            Assert.DoesNotContain("BINTANG AUTO", screen);

            screen = Run("tap Back Order");
            Assert.Contains("C-B002 | BINTANG AUTO", screen);
            Assert.Contains("OS: 4.00", screen);

            Run("tap {f0b0}");
            Run("tap - ALL -");
            Run("tap JAYA MOTOR");
            Run("tap SELECT");
            Assert.Contains("No Sales Back Order found", Run("tap APPLY"));

            // The field now reads JAYA MOTOR, so that text is tapped to reopen the picker before
            // BINTANG AUTO is picked.
            Run("tap {f0b0}");
            Run("tap JAYA MOTOR");
            Run("tap BINTANG AUTO");
            Run("tap SELECT");
            Assert.Contains("OS: 4.00", Run("tap APPLY"));
        }

        /// <summary>
        /// Pacific Auto Parts Co has no purchase history for this item. On Back Order, PO-006009
        /// with 60 outstanding is the order listed for Eastern Bearings Sdn Bhd, while PO-006006 is
        /// not.
        /// </summary>
        [Fact]
        public void PurchaseHistoryAndBackOrderFilterByAPickedSupplier()
        {
            OpenItem("BRG-6203-NSK");
            var screen = Run("tap Purchase");
            Assert.Contains("PO-006009", screen);
            Assert.Contains("PO-006006", screen);

            Run("tap {f0b0}");
            Run("tap - ALL -");
            Run("tap Pacific Auto Parts Co");
            Run("tap SELECT");
            Assert.Contains("No Purchase History found", Run("tap APPLY"));

            // The Back Order tab opens unfiltered even after Purchase was filtered, so - ALL - is
            // tapped again to reach the picker.
            Run("tap Back Order");
            Run("tap {f0b0}");
            Run("tap - ALL -");
            Run("tap Eastern Bearings Sdn Bhd");
            Run("tap SELECT");
            screen = Run("tap APPLY");
            Assert.Contains("PO-006009", screen);
            Assert.Contains("OS: 60.00", screen);
            Assert.DoesNotContain("PO-006006", screen);
        }

        [Fact]
        public void LedgerCardFiltersByDateRangeAndWarehouse()
        {
            OpenItem("BRG-6203-NSK");
            var screen = Run("tap Ledger");
            Assert.Contains("Stock take variance", screen);
            Assert.Contains("Transfer from Main Warehouse", screen);

            Run("tap {f0b0}");
            // From is set 30 days before Store.Today. The stock take and the incoming transfer
            // then drop out of the list, and a B/F line appears.
            Run("pick From " + Store.Today.AddDays(-30).ToString("yyyy-MM-dd"));
            // Picking warehouse Main keeps the outgoing transfer to Penang Store.
            Run("pick Warehouse Main");
            screen = Run("tap APPLY");
            Assert.Contains("B/F", screen);
            Assert.Contains("Transfer to Penang Store", screen);
            Assert.DoesNotContain("Transfer from Main Warehouse", screen);
            Assert.DoesNotContain("Stock take variance", screen);
            // The last balance is the main warehouse's quantity on hand.
            Assert.Equal("Bal.: 515.00", screen.Split(Environment.NewLine).Last(l => l.StartsWith("Bal.: ")));
        }

        /// <summary>
        /// 10001 is the id BRG-6203-NSK has in the store, and demo is the user the basket line is
        /// recorded under after SignInToDemo.
        /// </summary>
        [Fact]
        public void AddToPOBFromARowStoresTheLine()
        {
            OpenInventory();
            Run("type Search NSK");
            Run("tap Add to POB");
            Run("type Quantity 24");
            Run("type Remarks urgent");
            // ADD only opens the confirmation, which echoes the quantity in two decimals. The
            // basket line is stored after Confirm.
            Assert.Contains("Are you sure to add 24.00 x BRG-6203-NSK to POB?", Run("tap ADD"));

            Assert.Contains("(toast) Added to PO Basket successfully.", Run("tap Confirm"));
            var line = TheStore.PobLines.Single();
            Assert.Equal((10001L, 24m, "urgent", "demo"), (line.intInvID, line.decQty, line.varRemarks, line.charUserID));
        }

        [Fact]
        public void AddToCartFromARowCountsAndStaysAfterRestart()
        {
            OpenInventory();
            Run("type Search NSK");
            var screen = Run("tap 12.50");
            Assert.Contains("-- popup: Add to Cart --", screen);
            Run("type Order Quantity 3");
            Run("type Unit Price 12");
            Run("type Discount 1 10");
            // 10.26 equals 12 less 10% (10.80), then less 5%. So the screen applies the two
            // discount percentages one after the other to the unit price.
            Assert.Contains("MYR 10.26", Run("type Discount 2 5"));

            screen = Run("tap ADD");
            Assert.Contains("(toast) Successfully added to cart.", screen);
            // The badge under the cart icon reads 1 for the single line, and the row shows the
            // ordered 3 under its brand line.
            Assert.Contains("[ {ShoppingCartIcon} ]" + Environment.NewLine + "1", screen);
            Assert.Contains("NSK | OE: 6203-2Z" + Environment.NewLine + "3", screen);

            // Going through sign-in and Inventory again must still show the badge. The one cart
            // line keeps every value typed before.
            OpenInventory();
            screen = Run("type Search NSK");
            Assert.Contains("[ {ShoppingCartIcon} ]" + Environment.NewLine + "1", screen);
            var line = CartHelper.CurrentCart.Items.Single();
            Assert.Equal((10001L, 3m, 12m, 10m, 5m), (line.intInvID, line.decOrderQty, line.decUnitPrice, line.decDiscPercent1, line.decDiscPercent2));
        }

        [Fact]
        public void AddToCartFromTheDetailsMenuUpdatesTheSameLine()
        {
            OpenItem("BRG-6203-NSK");
            // {PlusIcon} opens the item menu that holds Add to Cart.
            Run("tap {PlusIcon}");
            Run("tap Add to Cart");
            Run("type Order Quantity 2");
            Assert.Contains("[ {ShoppingCartIcon} ]" + Environment.NewLine + "1", Run("tap ADD"));

            Run("tap {PlusIcon}");
            // The item is already in the cart, so the same menu entry now opens Update Cart Item
            // with the current quantity 2.
            var screen = Run("tap Add to Cart");
            Assert.Contains("-- popup: Update Cart Item --", screen);
            Assert.Contains("[Order Quantity: 2]", screen);
            Run("type Order Quantity 5");
            Run("tap UPDATE");
            // Single proves UPDATE changed the existing line instead of adding a second one.
            Assert.Equal(5m, CartHelper.CurrentCart.Items.Single().decOrderQty);
        }

        // ---------------------------------------------------------------- rules the jobs rest on

        [Fact]
        public void UserWithoutCostRightsSeesNoCostAndCodedPricesAndFewerTabs()
        {
            // Signs in as user sales through the device register page and the demo preview, rather
            // than through SignInToDemo.
            StartAt(() => new Daltelor.APSMobile.Portable.Views.DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            Run("type User ID sales");
            Run("type Password sales");
            Run("tap LOGIN");
            Run("tap Search");
            Run("tap Inventory");
            Run("type Search KIT-SVC-VIOS");
            var screen = Run("tap KIT-SVC-VIOS");
            // The checks run over the whole details page, so none of these words may appear
            // anywhere on it.
            Assert.DoesNotContain("Extra", screen);
            Assert.DoesNotContain("Purchase", screen);
            Assert.DoesNotContain("Ledger", screen);

            screen = Run("tap Price/Qty");
            Assert.Contains("List Price" + Environment.NewLine + "89.00", screen);
            Assert.DoesNotContain("Standard Cost", screen);
            Assert.DoesNotContain("Average Cost", screen);
            Assert.DoesNotContain("Minimum Price", screen);
            // List Price still shows as a figure, but the Retail selling price shows as coded text
            // instead of its number.
            Assert.Contains("1 Retail" + Environment.NewLine + "FI.TT", screen);
        }

        [Fact]
        public void AddToCartTakesTheDefaultPriceAPickedPriceAndNoQuantityBelowOne()
        {
            OpenInventory();
            Run("type Search NSK");
            var screen = Run("tap 12.50");
            // The popup opens with 12.5, the price shown on the row as 12.50.
            Assert.Contains("[Unit Price: 12.5]", screen);

            // Picking Selling Price 2 replaces the unit price with 11.5.
            Assert.Contains("[Unit Price: 11.5]", Run("tap Selling Price 2 (min 10)"));
            // After Minus the quantity still reads 1, so the button never takes it below one.
            Run("tap {MinusIcon}");
            Assert.Contains("[Order Quantity: 1]", Run("show"));

            // A typed 0 is stored as 1 on ADD, while the picked 11.5 price is kept.
            Run("type Order Quantity 0");
            Run("tap ADD");
            var line = CartHelper.CurrentCart.Items.Single();
            Assert.Equal((1m, 11.5m), (line.decOrderQty, line.decUnitPrice));
        }

        [Fact]
        public void POBQuantityBelowOneIsOneAndCancelStoresNothing()
        {
            OpenInventory();
            Run("type Search NSK");
            Run("tap Add to POB");
            // The Quantity field turns a typed 0 into 1 at once, before ADD is tapped.
            Assert.Contains("[Quantity: 1]", Run("type Quantity 0"));
            Assert.Contains("Are you sure to add 1.00 x BRG-6203-NSK to POB?", Run("tap ADD"));

            // Cancel on the confirmation returns to the Add to POB popup, and the store gets no
            // line.
            Assert.Contains("-- popup: Add to POB --", Run("tap Cancel"));
            Assert.Empty(TheStore.PobLines);
        }

        [Fact]
        public void LiteModeHidesTheCartAndAddingToIt()
        {
            StartAt(() => new Daltelor.APSMobile.Portable.Views.DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            Run("tap LOGIN");
            // bitIsPro is cleared after LOGIN and before Inventory opens.
            Daltelor.MCore.Helpers.AppHelper.CurrentApp.bitIsPro = false;
            Run("tap Search");
            Run("tap Inventory");
            var screen = Run("type Search NSK");
            Assert.DoesNotContain("[ {ShoppingCartIcon} ]", screen);

            // Tapping the row price, which opens Add to Cart when bitIsPro is left on, opens no
            // popup at all here.
            Assert.DoesNotContain("-- popup:", Run("tap 12.50"));
        }

        [Fact]
        public void ClearingAPickedSupplierShowsAllAgain()
        {
            OpenItem("BRG-6203-NSK");
            Run("tap Purchase");
            Run("tap {f0b0}");
            Run("tap - ALL -");
            Run("tap Pacific Auto Parts Co");
            Run("tap SELECT");
            // The clear mark resets the field to - ALL - without going through the picker. APPLY
            // then lists PO-006009 again.
            Assert.Contains("[ - ALL - ]", TapClearInFilter());
            Assert.Contains("PO-006009", Run("tap APPLY"));
        }

        [Fact]
        public void ReopenedBackOrderFilterKeepsTheAppliedCustomerOnly()
        {
            OpenItem("BRK-PAD-BDX-04465");
            Run("tap Sales");
            Run("tap Back Order");
            Run("tap {f0b0}");
            Run("tap - ALL -");
            Run("tap JAYA MOTOR");
            Run("tap SELECT");
            Assert.Contains("No Sales Back Order found", Run("tap APPLY"));

            Run("tap {f0b0}");
            Run("tap JAYA MOTOR");
            Run("tap BINTANG AUTO");
            Run("tap SELECT");
            // {f00d} leaves the panel without APPLY. Reopening shows the applied JAYA MOTOR, so
            // the unapplied pick of BINTANG AUTO was dropped.
            Run("tap {f00d}");
            Assert.Contains("[ JAYA MOTOR ]", Run("tap {f0b0}"));
            Assert.Contains("No Sales Back Order found", Run("tap APPLY"));
        }

        [Fact]
        public void FailedLoadMoreAsksForTheSamePageAgain()
        {
            // 120 kits fill three pages, so the retried page must hold 51 to 100 and PAGE-101 must
            // stay unloaded.
            for (int n = 1; n <= 120; n++)
                AddKit(20000 + n, $"PAGE-{n:000}");
            OpenInventory();
            Run("type Search TESTBRAND");

            List<ItemRecord> items;
            // With Items null the next page request fails, as the toast shows. The list is kept
            // aside so it can be put back.
            lock (TheStore.Lock) { items = TheStore.Items; TheStore.Items = null; }
            Assert.Contains("(toast) Failed to load more inventory.", Run("tap Load more"));

            lock (TheStore.Lock) TheStore.Items = items;
            // The retry still brings rows 51 to 100, so the failed call did not move the page
            // forward.
            var screen = Run("tap Load more");
            Assert.Contains("PAGE-051", screen);
            Assert.Contains("PAGE-100", screen);
            Assert.DoesNotContain("PAGE-101", screen);
        }
    }
}
