/*
 * Walks the path from device registration to the home page, starting each test either at a chosen
 * page through StartAt or after SignInToDemo, then driving it with tap and type commands.
 * Registration, unregistration and refresh failures are expected outcomes here, checked through
 * error text and toasts while the current page stays in place. The demo path runs from PREVIEW
 * DEMO through the login field and password checks to the footer tabs of the home view.
 */
using System;
using System.IO;
using Daltelor.APSMobile.Portable.Views;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class SignInTests : PhoneTest
    {
        [Fact]
        public void RegisteringIsRefusedByTheLicenceServer()
        {
            var screen = StartAt(() => new DeviceRegisterPage());
            Assert.Contains("GUID", screen);
            // The type command names the field by its label, quoted here because the label has
            // spaces, followed by the value to enter.
            Run("type \"Enter your phone no. here\" 012-345 6789");
            screen = Run("tap SUBMIT");
            Assert.Contains("Failed to register device!", screen);
            // After the refusal the register page must remain the current screen.
            Assert.Contains("== Register ==", screen);
        }

        [Fact]
        public void PendingApprovalPageRefreshesUnregistersAndCallsSupport()
        {
            StartAt(() => new DeviceRegisterSuccessPage(null));

            // CALL SUPPORT is checked in the captured printed output, which must contain a tel:
            // link.
            Assert.Contains("tel:", Printed(() => Run("tap CALL SUPPORT")));

            var screen = Run("tap UNREGISTER");
            Assert.Contains("== Pending Approval ==", screen);
            // UNREGISTER fails here, so the page stays on Pending Approval and shows an error
            // toast.
            Assert.Contains("(toast) Error:", screen);

            screen = Run("tap REFRESH");
            Assert.Contains("Failed to connect to the server!", screen);
        }

        [Fact]
        public void PreviewDemoFillsTheDemoServerAndUser()
        {
            StartAt(() => new DeviceRegisterPage());
            var screen = Run("tap PREVIEW DEMO");
            Assert.Contains("== Login ==", screen);
            Assert.Contains("[ Demo ]", screen);
            Assert.Contains("[User ID: demo]", screen);
        }

        [Fact]
        public void SignInChecksFieldsAndPasswordThenOpensHome()
        {
            StartAt(() => new DeviceRegisterPage());
            Run("tap PREVIEW DEMO");

            // Typing Password with no value leaves the password empty, so LOGIN must first report
            // the missing fields.
            Run("type Password");
            var screen = Run("tap LOGIN");
            Assert.Contains("Please enter all fields", screen);
            Run("tap OK");

            Run("type Password wrong");
            screen = Run("tap LOGIN");
            Assert.Contains("Invalid username or password.", screen);
            // Each error dialog is dismissed with OK before the next attempt, so the following
            // type acts on the login page again.
            Run("tap OK");

            Run("type Password demo");
            screen = Run("tap LOGIN");
            Assert.Contains("Login successfully!", screen);
            Assert.Contains("Settings", screen);
        }

        [Fact]
        public void ServerListShowsTheDemoServerAndConnectReturnsToLogin()
        {
            StartAt(() => new DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            // Tapping the Demo server label on the login page opens the server list.
            var screen = Run("tap Demo");
            Assert.Contains("Online Servers", screen);
            Assert.Contains("Demo", screen);

            screen = Run("tap Connected");
            Assert.Contains("== Login ==", screen);
        }

        [Fact]
        public void FooterTabsSwitchTheHomeViews()
        {
            SignInToDemo();
            Assert.Contains("Details, Ledger, Aging", Run("tap Search"));
            Assert.Contains("Approval for CS/DI/DO/SO", Run("tap Transaction"));
            Assert.Contains("Report on Yearly Sales", Run("tap Reports"));
            Assert.Contains("Switch to another server", Run("tap Settings"));
            // Home is checked by absence: the Settings text must be gone once Home is tapped.
            Assert.DoesNotContain("Switch to another server", Run("tap Home"));
        }
    }
}
