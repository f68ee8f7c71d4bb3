/*
 * Tests offline mode end to end. A download page fetches a versioned offline database from the
 * test server in the background, and the app can then switch to or start on that offline server,
 * sign in, browse and save sales orders locally. The helpers run in a fixed order:
 * OpenDownloadPage signs in as a non-demo server, DownloadOfflineData taps download and polls with
 * WaitFor until it finishes, and SignInOffline switches to the offline server. Assertions read
 * back the device side through OfflineDataHelper and LocalDataHelper, and the server's records of
 * downloads and versions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Xunit;

namespace Daltelor.APSMobile.Tests
{
    public class OfflineTests : PhoneTest
    {
        public OfflineTests()
        {
            // The download goes by WebClient, whose proxy is taken once per process: this test's server.
#pragma warning disable SYSLIB0014
            WebRequest.DefaultWebProxy = HttpClient.DefaultProxy;
#pragma warning restore SYSLIB0014
        }

        // ---------------------------------------------------------------- the jobs

        [Fact]
        public void DownloadShowsProgressThenSavesTheOfflineServer()
        {
            // Before any download, the page offers a newer version to fetch.
            var screen = OpenDownloadPage();
            Assert.Contains("Update available!", screen);
            Assert.Contains("Latest version: v", screen);

            // The tap returns while the download is still running, so the progress text and the
            // Cancel button show.
            screen = Run("tap Download Offline Data");
            Assert.Contains("Downloading", screen);
            Assert.Contains("[ Cancel ]", screen);

            // Polls until the finishing text appears, since completion comes after the tap's
            // screen.
            screen = WaitFor("All set!");
            // The server's latest version string becomes both the page's current version and the
            // offline server's Url.
            string version = LatestVersion().varVersion;
            Assert.Contains("Current version: v" + version, screen);
            Assert.Contains("Last updated just now.", screen);

            // Exactly one offline server is saved, its database file exists, and the server logged
            // the download as a success.
            var offline = OfflineDataHelper.GetOfflineServerListAsync().GetAwaiter().GetResult().Single();
            Assert.True(offline.IsOfflineServer);
            Assert.Equal(version, offline.Url);
            Assert.True(File.Exists(OfflineDataHelper.GetOfflineDataDbFileName(offline)));
            Assert.Equal(OfflineDataDownloadStatus.Success, Store.OfflineDownloads.Single().Status);
        }

        [Fact]
        public void CancelStopsTheDownload()
        {
            OpenDownloadPage();
            Run("tap Download Offline Data");
            // Cancel returns the page to its update-available state.
            var screen = Run("tap Cancel");
            Assert.Contains("Update available!", screen);

            // The 1.5 second pause lets the cancelled download wind down before the checks that
            // nothing was saved.
            Thread.Sleep(1500);
            screen = Run("show");
            Assert.Contains("[ Download Offline Data ]", screen);
            // A cancelled download leaves no server list at all (null), whereas deleting
            // downloaded data leaves an empty list.
            Assert.Null(OfflineDataHelper.GetOfflineServerListAsync().GetAwaiter().GetResult());
            Assert.Equal(OfflineDataDownloadStatus.Cancelled, Store.OfflineDownloads.Single().Status);
        }

        [Fact]
        public void DeleteLocalDataAsksThenRemovesTheDatabase()
        {
            DownloadOfflineData();
            var offline = OfflineDataHelper.GetOfflineServerListAsync().GetAwaiter().GetResult().Single();

            // Delete asks first, and No keeps the database file.
            var screen = Run("tap Delete Local Data");
            Assert.Contains("Are you sure you want to delete the downloaded offline data of current server?", screen);
            Run("tap No");
            Assert.True(File.Exists(OfflineDataHelper.GetOfflineDataDbFileName(offline)));

            Run("tap Delete Local Data");
            screen = Run("tap Yes");
            Assert.Contains("Update available!", screen);
            Assert.False(File.Exists(OfflineDataHelper.GetOfflineDataDbFileName(offline)));
            // After deletion the list exists but holds no server.
            Assert.Empty(OfflineDataHelper.GetOfflineServerListAsync().GetAwaiter().GetResult());
        }

        [Fact]
        public void SignInToTheOfflineServerChecksThePassword()
        {
            DownloadOfflineData();
            var screen = SwitchToOfflineServer();
            Assert.Contains("[ Demo ]", screen);

            Run("type User ID demo");
            Run("type Password wrong");
            // A wrong password is refused with an alert, and OK dismisses it before the retry.
            screen = Run("tap LOGIN");
            Assert.Contains("Invalid username or password.", screen);
            Run("tap OK");

            Run("type Password demo");
            screen = Run("tap LOGIN");
            Assert.Contains("Login successfully!", screen);
            Assert.Contains("Dashboard is not available in Offline Mode", screen);
            // An offline sign-in stores a login token with the OFFLINETOKEN_ prefix.
            Assert.StartsWith("OFFLINETOKEN_", AppHelper.CurrentApp.CurrentServer.LoginToken);
        }

        [Fact]
        public void CustomersSuppliersAndItemsAreBrowsedOffline()
        {
            DownloadOfflineData();
            SignInOffline("demo", "demo");
            Run("tap Search");

            var screen = Run("tap Customer");
            // The counts are those of the downloaded data: 5 customers, 3 suppliers and 10 items.
            Assert.Contains("5 found", screen);
            screen = Run("tap BINTANG AUTO");
            Assert.Contains("BINTANG AUTO PARTS SDN BHD", screen);
            Assert.Contains("TAN | Tan Mei Ling", screen);
            screen = Run("tap BRANCHES");
            Assert.Contains("BINTANG AUTO - SUNGAI PETANI", screen);
            // Two back steps leave the branches tab and the customer before Supplier is tapped.
            Run("back");
            Run("back");

            screen = Run("tap Supplier");
            Assert.Contains("3 found", screen);
            screen = Run("tap Union Filters Trading");
            Assert.Contains("UNION FILTERS", screen);
            Run("back");
            Run("back");

            screen = Run("tap Inventory");
            Assert.Contains("10 found", screen);
            Run("tap FRONT BRAKE KIT HILUX");
            screen = Run("tap BOM");
            Assert.Contains("BRK-DSC-BDX-43512", screen);
            // The required quantity of the kit's component comes from the offline database.
            Assert.Contains("RQ: 2.00", screen);
            Run("back");

            Run("tap BRAKE PAD");
            Run("tap Sales");
            screen = Run("tap Back Order");
            Assert.Contains("OS: 4.00", screen);
            Assert.DoesNotContain("No Sales Back Order found", screen);
            Run("tap Purchase");
            screen = Run("tap Back Order");
            Assert.Contains("OS: 14.00", screen);
            Assert.DoesNotContain("No Purchase Back Order found", screen);
        }

        [Fact]
        public void SalesOrderSavedOfflineLandsInTheLocalDatabase()
        {
            DownloadOfflineData();
            SignInOffline("demo", "demo");
            // Server order count taken first, to show that the offline save sends nothing to the
            // server.
            int ordersOnServer = Store.SalesOrders.Count;

            Run("tap Transaction");
            var listing = Run("tap Sales Order");
            // A server order that is not deleted must appear in the offline listing by its date;
            // blnIsDelete is a string, compared with "True" ignoring case.
            var fromServer = Store.SalesOrders.First(o => !string.Equals(o.General.blnIsDelete, "True", StringComparison.OrdinalIgnoreCase));
            Assert.Contains(fromServer.General.dtSODate.ToString("dd MMM yyyy"), listing);
            Run("tap {PlusIcon}");
            Run("tap Pick a Customer");
            Run("tap JAYA MOTOR");
            Run("tap SELECT");
            Run("tap Items");
            Run("tap {PlusIcon}");
            // The two-word search, typed with a double space, still finds two items.
            Assert.Contains("2 found", Run("type Search spark  ngk"));
            Run("tap SPK-NGK-BKR6E");
            Run("tap ADD");
            Run("tap SAVE");
            var screen = Run("tap Confirm");
            // Offline numbers carry the OF-SO-1- prefix.
            Assert.Contains("Offline Transaction No. : OF-SO-1-", screen);
            screen = Run("tap OK");
            Assert.Contains("OF-SO-1-", screen);
            Assert.Contains("C: C-J001 | JAYA MOTOR", screen);

            // The saved order is read straight from the local database, and Single requires
            // exactly one local order.
            var saved = LocalDataHelper.SharedOfflineQueryAsync<LocalSalesOrderGeneralModel>("SELECT * FROM LocalSalesOrderGeneralModel").GetAwaiter().GetResult().Single();
            Assert.Equal(3001, saved.intCustID);
            // Net amount of 9.90 for the one line added.
            Assert.Equal(9.90m, saved.decNetAmt);
            // Lines are fetched by the order's intSONo, bound to the ? parameter.
            var lines = LocalDataHelper.SharedOfflineQueryAsync<LocalSalesOrderItemModel>("SELECT * FROM LocalSalesOrderItemModel WHERE intSONo = ?", saved.intSONo).GetAwaiter().GetResult();
            Assert.Equal("SPK-NGK-BKR6E", lines.Single().charItemCode);
            Assert.Equal(ordersOnServer, Store.SalesOrders.Count);
        }

        [Fact]
        public void TheStartWithoutServerOpensTheOfflineServerAndSignsIn()
        {
            DownloadOfflineData();
            // With the server stopped, the next start falls back to the downloaded offline server.
            Server.StopAsync().GetAwaiter().GetResult();

            var screen = StartApp();
            Assert.Contains("== Login ==", screen);
            Assert.Contains("[ Demo ]", screen);
            Assert.True(AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer);

            Run("type User ID demo");
            Run("type Password demo");
            screen = Run("tap LOGIN");
            Assert.Contains("Login successfully!", screen);
            // An offline sign-in shows both the Lite Mode and the Offline Mode labels.
            Assert.Contains("Lite Mode", screen);
            Assert.Contains("Offline Mode", screen);
            Assert.Contains("Dashboard is not available in Offline Mode", screen);
        }

        // ---------------------------------------------------------------- rules the jobs rest on

        [Fact]
        public void CheckForUpdateFindsANewVersionOnlyWhenTheStoreChanged()
        {
            DownloadOfflineData();
            // Version taken before any change to the store.
            string first = LatestVersion().varVersion;

            // With nothing changed on the server, a check keeps the same version and shows no
            // update.
            var screen = Run("tap Check For Update");
            Assert.Contains("All set!", screen);
            Assert.Contains("Current version: v" + first, screen);
            Assert.DoesNotContain("Update available!", screen);

            lock (Store.Lock)
                Store.FindCustomer(3001).Info.decCreditLimit = 25000;
            screen = Run("tap Check For Update");
            Assert.Contains("Update available!", screen);
            Assert.Contains("Current version: v" + first, screen);
            Assert.Contains("Latest version: v" + LatestVersion().varVersion, screen);
            // The current version stays the old one until the new one is downloaded.
            Assert.NotEqual(first, LatestVersion().varVersion);
        }

        [Fact]
        public void APartThatDoesNotMatchItsChecksumFailsTheDownload()
        {
            OpenDownloadPage();
            // Under the lock, the first file of the newest version is replaced by its bytes in
            // reverse order, so the download meets content that differs from the original.
            lock (Store.Lock)
            {
                var files = Store.OfflineVersions.Last().Files;
                string first = files.Keys.First();
                files[first] = files[first].Reverse().ToArray();
            }

            Run("tap Download Offline Data");
            WaitFor("Failed to download the offline Data. Please try again later.");
            // The server records the failed download, and OK returns the page to its start state.
            Assert.Equal(OfflineDataDownloadStatus.Failed, Store.OfflineDownloads.Single().Status);
            Assert.Contains("[ Download Offline Data ]", Run("tap OK"));
        }

        [Fact]
        public void OfflineRightsAreTheSignedInUsersOwn()
        {
            DownloadOfflineData();
            // Signing in offline as sales applies that user's rights: customers are reachable and
            // suppliers are not.
            SignInOffline("sales", "sales");
            var screen = Run("tap Search");
            Assert.Contains("Customer", screen);
            Assert.DoesNotContain("Supplier", screen);
            Assert.False(AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSuppDialog"));
            Assert.True(AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSOAllowAccess"));
        }

        [Fact]
        public void OfflineServerWithoutItsDatabaseCannotSignIn()
        {
            DownloadOfflineData();
            var offline = OfflineDataHelper.GetOfflineServerListAsync().GetAwaiter().GetResult().Single();
            // Only the database file is deleted, and the offline server stays in the list.
            File.Delete(OfflineDataHelper.GetOfflineDataDbFileName(offline));

            // A fresh start lands on the offline server's login page; the login then fails for the
            // missing file and stays on that page.
            StartApp();
            Run("type User ID demo");
            Run("type Password demo");
            var screen = Run("tap LOGIN");
            Assert.Contains("Cannot find offline server", screen);
            Assert.Contains("== Login ==", screen);
        }

        // ---------------------------------------------------------------- steps

        ApiServer.Store Store => ApiServer.ApiServerApp.StoreOf(Server);

        /// <summary>
        /// The newest version entry on the server; its Info carries the version string.
        /// </summary>
        OfflineDataInfoOutputModel LatestVersion() => Store.OfflineVersions.Last().Info;

        /// <summary>
        /// Signs in to the demo server as a registered company server: the Download card is only for
        /// those (PREVIEW DEMO marks the demo server, and the card stays hidden for it).
        /// </summary>
        string OpenDownloadPage()
        {
            StartAt(() => new DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            // Clearing the demo flag on the main thread between PREVIEW DEMO and LOGIN makes the
            // app treat the demo server as a company server.
            Phone.MainThread.Invoke(() => AppHelper.IsDemoServer = false);
            Run("tap LOGIN");
            Run("tap Settings");
            return Run("tap Download");
        }

        void DownloadOfflineData()
        {
            OpenDownloadPage();
            Run("tap Download Offline Data");
            // Returns only after the download finishes, so callers can read the offline server
            // list at once.
            WaitFor("All set!");
        }

        /// <summary>The screen once it shows the text (a download goes on after the tap's screen).</summary>
        string WaitFor(string text)
        {
            // Polls every 200 ms for up to 30 seconds; the final Contains fails the test if the
            // text never appears.
            var waited = Stopwatch.StartNew();
            string screen = Run("show");
            while (!screen.Contains(text) && waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(200);
                screen = Run("show");
            }
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>Settings, Switch Server, the offline server of the list: its login page.</summary>
        string SwitchToOfflineServer()
        {
            // Starts from the Download page: back reaches Settings, and the pull to refresh lists
            // the offline server so that Connect can be tapped.
            Run("back");
            Run("tap Switch Server");
            Run("tap Pull to refresh");
            return Run("tap Connect");
        }

        void SignInOffline(string user, string password)
        {
            SwitchToOfflineServer();
            Run("type User ID " + user);
            Run("type Password " + password);
            // Fails the calling test at once if the sign-in does not succeed.
            Assert.Contains("Login successfully!", Run("tap LOGIN"));
        }
    }
}
