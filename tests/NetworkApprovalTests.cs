/*
 * Drives network approval from both ends through helpers. SaveBlockedDeliveryOrder edits and
 * resaves DO 2004 until the request popup shows, and OpenApprovals goes back and opens the Network
 * Approval listing. Tests that create request 4 call them in that order. Assertions read requests
 * and documents back from the server's store by ID, and compare document time stamps to show
 * whether a save happened.
 */
using System;
using System.Linq;
using ApiServer;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    /// <summary>
    /// Network approval: the request popup after a save the customer's rules block, and the approver's
    /// listing, details, approve and reject, against the stand-in's store. Seed: request 1 pending (a new
    /// SO for SELATAN FLEET over its credit limit), 2 approved, 3 rejected; DO 2004 of BINTANG AUTO has
    /// oil filters priced below the minimum, so saving it again needs approval.
    /// </summary>
    public class NetworkApprovalTests : PhoneTest
    {
        Store Store => ApiServerApp.StoreOf(Server);

        /// <summary>
        /// Single throws unless exactly one request carries the ID, so a missing or duplicated
        /// request fails the test.
        /// </summary>
        NetworkApprovalRecord Request(long id) => Store.NetworkApprovals.Single(r => r.intNetAppID == id);

        /// <summary>
        /// Looked up on each use rather than fixed, since the store sets the number.
        /// </summary>
        string DeliveryOrderNo => Store.FindDocument("DO", 2004).State.varTrxNo;

        /// <summary>
        /// Signs in and opens a card from the Transactions tab; Network Approval is opened the same
        /// way.
        /// </summary>
        void SignInAndTap(string card)
        {
            SignInToDemo();
            Run("tap Transaction");
            Run("tap " + card);
        }

        /// <summary>Saves DO 2004 again: the save is blocked and the request popup opens.</summary>
        string SaveBlockedDeliveryOrder()
        {
            SignInAndTap("Delivery Order");
            Run("type Search " + DeliveryOrderNo);
            Run("tap EDIT");
            Run("tap SAVE");
            // The returned screen is the popup's, and the following type and REQUEST commands act
            // on it.
            return Run("tap Confirm");
        }

        string OpenApprovals()
        {
            // Goes back one screen from where the request left the app, then taps the Network
            // Approval card.
            Run("back");
            return Run("tap Network Approval");
        }

        [Fact]
        public void BlockedSaveShowsMessagesAndSendsTheRequestWithItsAuthorisers()
        {
            // Time stamp taken first, to show at the end that requesting approval did not save the
            // document.
            long stamp = Store.FindDocument("DO", 2004).TimeStamp;
            var screen = SaveBlockedDeliveryOrder();
            Assert.Contains("-- popup: NetworkApprovalRequestPage --", screen);
            Assert.Contains("Selling Price Below Minimum", screen);
            Assert.Contains("1 item(s) are priced below the minimum selling price.", screen);
            Assert.Contains("Item FLT-OIL-SAK-C1110", screen);
            Assert.Contains("Net unit price 9.30 is below the minimum selling price", screen);

            // REQUEST with an empty reason is refused and creates nothing: the store still holds
            // only the three seeded requests.
            screen = Run("tap REQUEST");
            Assert.Contains("Please enter the reason of the request.", screen);
            Assert.Equal(3, Store.NetworkApprovals.Count);

            Run("type \"e.g. Request for approval\" Bulk price again");
            screen = Run("tap REQUEST");
            Assert.Contains("Network approval request created.", screen);
            // The new request gets ID 4, next after the seeded 1 to 3.
            Assert.Contains("Your request ID: 4", screen);
            Assert.Contains("== Delivery Order ==", screen);

            var request = Request(4);
            Assert.True(request.IsPending);
            // The tuple comparison checks module, document ID and creator in a single assertion.
            Assert.Equal(("DO", 2004L, "demo"), (request.varModuleShortNm, request.intTrxID, request.varCreatedBy));
            Assert.Equal("Bulk price again", request.Request.varRequestReason);
            // The request lists both a permission entry for the price and a customer entry for the
            // credit limit.
            Assert.Contains(request.Request.AuthorizationDetails, a => a.varType == "PERMISSION" && a.varTitle == "Selling Price Below Minimum");
            Assert.Contains(request.Request.AuthorizationDetails, a => a.varType == "CUSTOMER" && a.varTitle == "Credit Limit");
            // The per-item validation message is kept on the order data carried inside the
            // request.
            Assert.Contains("below the minimum", request.Request.DOData.Items.Single(i => i.charItemCode == "FLT-OIL-SAK-C1110").varARValidationMsg);
            // An unchanged time stamp shows the request holds the changes without saving the
            // document.
            Assert.Equal(stamp, Store.FindDocument("DO", 2004).TimeStamp);
        }

        [Fact]
        public void ListingShowsPendingRequestsUnlessTheFilterIsOff()
        {
            // Only pending requests are listed at first: of the three seeded, just request 1.
            SignInAndTap("Network Approval");
            var screen = Run("show");
            Assert.Contains("1 found", screen);
            Assert.Contains("Pending", screen);
            Assert.DoesNotContain("Approved", screen);

            // Turning off Pending Approval Only lists all three requests.
            Run("tap {f0b0}");
            Run("tap Pending Approval Only");
            screen = Run("tap APPLY");
            Assert.Contains("3 found", screen);
            Assert.Contains("Approved", screen);
            Assert.Contains("Rejected", screen);

            // The search narrows the listing by customer name.
            screen = Run("type Search BINTANG");
            Assert.Contains("1 found", screen);
            Assert.Contains("BINTANG AUTO PARTS SDN BHD", screen);
        }

        [Fact]
        public void PendingRequestOpensWithAuthorisationItemsAndTheirIssues()
        {
            // Request 4 is created first, so the listing has a row with the delivery order's
            // number to tap.
            SaveBlockedDeliveryOrder();
            Run("type \"e.g. Request for approval\" Bulk price again");
            Run("tap REQUEST");
            OpenApprovals();
            var screen = Run("tap " + DeliveryOrderNo);
            Assert.Contains("Authorisation", screen);
            Assert.Contains("Selling Price Below Minimum", screen);
            Assert.Contains("C-B002 | BINTANG AUTO PARTS SDN BHD", screen);
            Assert.Contains("Credit Limit", screen);
            Assert.Contains("Bulk price again", screen);

            screen = Run("tap Items");
            Assert.Contains("FLT-OIL-SAK-C1110", screen);
            Assert.Contains("FLT-OIL-DEN-90915", screen);
            // Tapping the exclamation icon shows the flagged item's validation message in an
            // alert.
            screen = Run("tap {ExclamationIcon}");
            Assert.Contains("-- alert: Permission Required --", screen);
            Assert.Contains("Net unit price 9.30 is below the minimum selling price", screen);
        }

        [Fact]
        public void ApproveNeedsAReasonAndSavesTheDocument()
        {
            // Approving request 1 must create the sales order it holds, so the order count is
            // taken first.
            int orders = Store.SalesOrders.Count;
            SignInAndTap("Network Approval");
            Run("tap Pending");
            // Approve with no reason is refused, and the request stays pending.
            Assert.Contains("Please provide a reason.", Run("tap Approve"));
            Assert.True(Request(1).IsPending);

            Run("type Reason Customer paid today");
            Assert.Contains("Are you sure you want approve?", Run("tap Approve"));
            var screen = Run("tap Confirm");
            Assert.Contains("-- alert: Approval Succeed --", screen);
            // With request 1 decided and only pending requests listed, the listing is empty.
            Assert.Contains("No Data Found", screen);

            var request = Request(1);
            // Status, reason and deciding user are checked together.
            Assert.Equal((NetworkApprovalRecord.Approved, "Customer paid today", "demo"), (request.varStatus, request.varApproveReason, request.varDecidedBy));
            Assert.Equal(orders + 1, Store.SalesOrders.Count);
            var saved = Store.SalesOrders.Last();
            // The new order belongs to customer 3003, and its number is written back onto the
            // request.
            Assert.Equal(3003, saved.General.intCustID);
            Assert.Equal(saved.State.varTrxNo, request.varTrxNo);
        }

        [Fact]
        public void RejectNeedsAReasonAndConfirmationAndSavesNothing()
        {
            int orders = Store.SalesOrders.Count;
            SignInAndTap("Network Approval");
            Run("tap Pending");
            // Reject also needs a reason first.
            Assert.Contains("Please provide a reason.", Run("tap Reject"));

            Run("type Reason Pay the overdue invoices first");
            Run("tap Reject");
            // Cancel at the confirmation leaves the request pending; only Confirm rejects it.
            Run("tap Cancel");
            Assert.True(Request(1).IsPending);

            Run("tap Reject");
            var screen = Run("tap Confirm");
            Assert.Contains("-- alert: Rejection Succeed --", screen);
            var request = Request(1);
            // The rejection reason is stored in the same varApproveReason field that approvals
            // use.
            Assert.Equal((NetworkApprovalRecord.Rejected, "Pay the overdue invoices first"), (request.varStatus, request.varApproveReason));
            // Rejecting creates no order.
            Assert.Equal(orders, Store.SalesOrders.Count);
        }

        [Fact]
        public void DecidedRequestShowsItsReasonInsteadOfOpening()
        {
            SignInAndTap("Network Approval");
            // The pending filter is turned off so that decided requests are listed.
            Run("tap {f0b0}");
            Run("tap Pending Approval Only");
            Run("tap APPLY");

            // Tapping a decided row shows an alert with its stored reason rather than opening the
            // request.
            var screen = Run("tap Approved");
            Assert.Contains("-- alert: Approved --", screen);
            Assert.Contains(Request(2).varApproveReason, screen);
            Run("tap Ok");
            screen = Run("tap Rejected");
            Assert.Contains("-- alert: Rejected --", screen);
            Assert.Contains(Request(3).varApproveReason, screen);
            Assert.DoesNotContain("Authorisation", screen);
        }

        // ---- rules the jobs rest on

        [Fact]
        public void DocumentWaitingForApprovalCannotBeEditedOrDeleted()
        {
            // Request 4 on DO 2004 leaves the delivery order waiting for approval, and both edit
            // and delete are then refused.
            SaveBlockedDeliveryOrder();
            Run("type \"e.g. Request for approval\" Bulk price again");
            Run("tap REQUEST");
            Run("type Search " + DeliveryOrderNo);
            Assert.Contains("This transaction is read only.", Run("tap EDIT"));

            Run("tap DELETE");
            Run("tap Yes");
            Run("type reason Not needed");
            var screen = Run("tap Confirm");
            // The delete failure names the blocking request by its ID.
            Assert.Contains("is waiting for network approval (request 4). It cannot be deleted.", screen);
            Assert.False(Store.FindDocument("DO", 2004).IsDeleted);
        }

        [Fact]
        public void ApprovalOfADocumentChangedMeanwhileFailsAndStaysPending()
        {
            SaveBlockedDeliveryOrder();
            Run("type \"e.g. Request for approval\" Bulk price again");
            Run("tap REQUEST");
            // Raising the stored time stamp after the request acts as another user's save, so the
            // approval below meets a changed document.
            lock (Store.Lock)
                Store.FindDocument("DO", 2004).TimeStamp++;

            OpenApprovals();
            Run("tap " + DeliveryOrderNo);
            Run("type Reason Fine");
            Run("tap Approve");
            var screen = Run("tap Confirm");
            Assert.Contains("Approval Failed:", screen);
            Assert.Contains("was changed by someone else", screen);
            // A failed approval leaves the request pending.
            Assert.True(Request(4).IsPending);
        }
    }
}
