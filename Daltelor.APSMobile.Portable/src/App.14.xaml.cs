/*
 * Starts the app by loading its XAML, turning on App Center analytics and crash reporting, logging
 * a load event, and showing the shell as the main page; the lifecycle hooks do nothing.
 */
using Xamarin.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

using Daltelor.MCore.Services;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // The key string holds one secret per platform, each ending in a semicolon.
            AppCenter.Start("ios=<ios-app-secret>;" + "android=<android-app-secret>;",
                              typeof(Analytics), typeof(Crashes));

            LoggingService.LogEvent("Application Loaded", string.Empty);
            MainPage = new AppShell();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
