/*
 * Checks the dashboard by driving the app with text commands and reading back the rendered screen.
 * Signing in to the demo shows the dashboard cards with a nonzero monthly sales figure. Clearing
 * the store's sales records and pulling to refresh drops that figure to zero. Turning off the pro
 * flag before login shows the Lite Mode notice in place of the figures.
 */
using System;
using System.Linq;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class DashboardTests : PhoneTest
    {
        [Fact]
        public void DashboardShowsTheStoresFiguresAndReloadsOnPull()
        {
            var screen = SignInToDemo();
            Assert.Contains("Financial Info", screen);
            Assert.Contains("Comparison", screen);
            Assert.Contains("Gauge", screen);
            Assert.NotEqual("MYR 0.00", ValueAfter(screen, "Sales This Month"));

            // Emptying these three lists is enough to bring Sales This Month to zero after the
            // refresh.
            var store = ApiServer.ApiServerApp.StoreOf(Server);
            lock (store.Lock)
            {
                store.CashSales.Clear();
                store.DirectInvoices.Clear();
                store.SalesInvoices.Clear();
            }
            screen = Run("tap Pull to refresh");
            Assert.Equal("MYR 0.00", ValueAfter(screen, "Sales This Month"));
        }

        [Fact]
        public void LiteModeShowsTheLiteCardInstead()
        {
            StartAt(() => new Daltelor.APSMobile.Portable.Views.DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            // The flag is cleared after PREVIEW DEMO and before LOGIN, so the login lands on the
            // Lite Mode dashboard.
            Daltelor.MCore.Helpers.AppHelper.CurrentApp.bitIsPro = false;
            var screen = Run("tap LOGIN");
            Assert.Contains("This feature is not supported in Lite Mode", screen);
            Assert.DoesNotContain("Financial Info", screen);
        }
    }
}
