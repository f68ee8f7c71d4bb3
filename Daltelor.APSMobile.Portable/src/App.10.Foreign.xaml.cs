/*
 * Starts the app either in the signed-in main page or at a login page, and keeps a resume flag in
 * Application.Current.Properties. When the stored login flag is true, the constructor restores the
 * cached customer and branch. It builds the service with LicenseReloadCallback so that a license
 * reload clears the cache and fetches the license again. OnStart and OnSleep write the resume flag
 * and save it, and OnResume reads it to set IsFreshSession.
 */
using Daltelor.APSMobile.Portable.Screens.DataEntry.Pages;
using Daltelor.APSMobile.Portable.Screens.InterestVoucher.Pages;
using Daltelor.APSMobile.Portable.Screens.Master.Pages;
using Daltelor.APSMobile.Portable.Screens.OrderFostering.Pages;
using Daltelor.APSMobile.Portable.Screens.OrderProcessing.Pages;
using Daltelor.APSMobile.Portable.Screens.OrderRenewal.Pages;
using Daltelor.APSMobile.Portable.Screens.StockLedger.Pages;
using Daltelor.APSMobile.Portable.Screens.Subscription.Pages;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Services;
using MonkeyCache.FileStore;
using System;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();
            // Set before Barrel.Current is used below, because MonkeyCache names its cache store
            // from this id.
            Barrel.ApplicationId = Constant.BarrelApplicationId;
            // The key is checked before the cast because a missing key, as on first run, would
            // throw; a missing or false flag leads to the login page.
            if (Application.Current.Properties.ContainsKey(Constant.IsLogIn) && (bool)Application.Current.Properties[Constant.IsLogIn])
            {
                AppBaseViewModel.CurrentCustomer = AppHelpers.GetItemFromCache<Customer>(Constant.UserDetailsKeyName);
                AppBaseViewModel.CurrentBranch = AppHelpers.GetItemFromCache<Branch>(Constant.BranchDetailsKeyName);
                AppHelpers.SetMainPage();
                AppHelpers.ActiveAPSService = new JaldaRaService(LicenseReloadCallback);
                // If the entry for either the license check or the version check has expired, the
                // license is fetched again.
                if (Barrel.Current.IsExpired(key: Constant.LicenseLastCheckKeyName) || Barrel.Current.IsExpired(key: Constant.VersionLastCheckKeyName))
                {
                    AppHelpers.GetLicense();
                }
            }
            else
            {
                // Passing true builds the login page on MockJaldaRaService.
                this.LoadLogin(true);
            }
        }

        private void LoadLogin(bool useMockServices)
        {
            if (useMockServices)
            {
                AppHelpers.ActiveAPSService = new MockJaldaRaService();   
            }
            else
            {
                AppHelpers.ActiveAPSService = new JaldaRaService(LicenseReloadCallback);
            }
            var stkLogin = new NavigationPage(new LoginPage());
            MainPage = stkLogin;
        }

        /// <summary>
        /// Handed to each JaldaRaService as its reload callback; the cleared state is saved to
        /// Properties before the license is fetched again.
        /// </summary>
        private void LicenseReloadCallback()
        {
            AppHelpers.IsFreshSession = true;
            AppHelpers.IsFreshStart = true;
            AppHelpers.ClearCache(false);
            this.SavePropertyState();
            AppHelpers.GetLicense();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            Application.Current.Properties[Constant.ResumeAppKeyName] = false;
            this.SavePropertyState();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            Application.Current.Properties[Constant.ResumeAppKeyName] = true;
            this.SavePropertyState();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            if (Application.Current.Properties.ContainsKey(Constant.ResumeAppKeyName) && (bool)Application.Current.Properties[Constant.ResumeAppKeyName])
            {
                // A true flag, written by OnSleep, means the app is coming back from the
                // background, so the session is kept; a missing or false flag, as after OnStart,
                // marks a fresh session.
                AppHelpers.IsFreshSession = false;
            }
            else
            {
                AppHelpers.IsFreshSession = true;
            }
        }
    }
}
