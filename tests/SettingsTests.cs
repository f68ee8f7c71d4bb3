/*
 * Drives the Settings screen after signing in to the demo server, checking each option by the
 * screen text that Run returns. Each test issues its commands in order, so every tap acts on
 * whatever screen the previous command left. The cache test also reads the shared MonkeyCache
 * barrel directly to see what the Clear Cache dialog did.
 */
using System;
using System.IO;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class SettingsTests : PhoneTest
    {
        [Fact]
        public void SettingsShowsTheSignedInUser()
        {
            SignInToDemo();
            var screen = Run("tap Settings");
            // The user name and its caption must sit on consecutive lines, so the expected text
            // joins them with Environment.NewLine to match on any platform.
            Assert.Contains("demo" + Environment.NewLine + "Currently logged in", screen);
        }

        [Fact]
        public void SwitchServerListsServersAndSignsInAgain()
        {
            SignInToDemo();
            Run("tap Settings");
            var screen = Run("tap Switch Server");
            Assert.Contains("== Server List ==", screen);
            screen = Run("tap Connected");
            Assert.Contains("== Login ==", screen);
            screen = Run("tap LOGIN");
            Assert.Contains("Login successfully!", screen);
        }

        [Fact]
        public void ClearCacheEmptiesTheBarrelOnlyWhenConfirmed()
        {
            SignInToDemo();
            Run("tap Settings");
            var barrel = MonkeyCache.FileStore.Barrel.Current;
            // The probe entry goes straight into the current barrel with a one-hour expiry so it
            // cannot lapse mid-test; whether it is still there shows whether clearing happened.
            barrel.Add("probe", "cached", TimeSpan.FromHours(1));

            Run("tap Clear Cache");
            Run("tap Cancel");
            // Cancel must leave the entry in place; only the second pass, confirmed with Clear,
            // may remove it.
            Assert.Equal("cached", barrel.Get<string>("probe"));

            Run("tap Clear Cache");
            Run("tap Clear");
            Assert.Null(barrel.Get<string>("probe"));
        }

        [Fact]
        public void AboutShowsTheVersionAndCallsClientCare()
        {
            SignInToDemo();
            Run("tap Settings");
            var screen = Run("tap About");
            Assert.Contains("Version 1.0.0", screen);

            // Client care is checked in the output captured by Printed, where the dial action must
            // show up as a [PhoneDialer] line.
            Assert.Contains("[PhoneDialer] dial", Printed(() => Run("tap Client care")));
        }

        [Fact]
        public void LogOutAsksThenShowsTheLoginPage()
        {
            SignInToDemo();
            Run("tap Settings");
            var screen = Run("tap Log Out");
            Assert.Contains("Are you sure you want to log out?", screen);
            screen = Run("tap Yes");
            Assert.Contains("== Login ==", screen);
            // Reaching the login screen is not enough; the app's current server must also report
            // that it is no longer logged in.
            Assert.False(Daltelor.MCore.Helpers.AppHelper.CurrentApp.CurrentServer.IsLoggedIn);
        }
    }
}
