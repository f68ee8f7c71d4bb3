/*
 * When the page appears, it loops until it can choose the app's starting page. It first asks the
 * license server for its time, using a default DateTime to mean the server was not reached. If the
 * server was not reached, it needs a cached offline server list, restores the saved pro flag and
 * opens the login page. Otherwise it looks up this device's registration: none leads to
 * registration, approval leads to login, and anything else leads to the registration success page.
 * Any exception shows a Retry alert and starts another attempt.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Daltelor.APSMobile.Portable.ViewModels;

using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Helpers.Models;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SplashPage : ContentPage
    {
        public SplashPage()
        {
            // The handler is attached before InitializeComponent, so property changes raised
            // during XAML setup also reach it.
            this.PropertyChanged += SplashPage_PropertyChanged;

            InitializeComponent();
        }

        private void SplashPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SafeAreaInsets")
            {
                var inset = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<Xamarin.Forms.PlatformConfiguration.iOS>());
                // Storing the insets in application-wide resources under this key lets other pages
                // read the current iOS safe-area value.
                Xamarin.Forms.Application.Current.Resources["SafeAreaInsets"] = inset;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
          
            // OnAppearing is async void, and the awaited loop can repeat many times before it
            // replaces MainPage.
            await CheckDeviceRegistrationStatus();

        }

        private async System.Threading.Tasks.Task CheckDeviceRegistrationStatus()
        {
            bool blnIsContinue = true;

            while (blnIsContinue == true)
            {
                // A default DateTime stays here when the request throws, because the empty catch
                // swallows the failure.
                var serverTime = new DateTime();

                try
                {
                    serverTime = await ApiHelper.GetAsync<DateTime>("api/v1/server/GetServerDateTime", null, AppHelper.LicenseWebServer.Url, 3);
                }
                catch (Exception)
                {

                }

                try
                {
                    if (serverTime == new DateTime())
                    {
                        //Server cannot be connected
                        List<ServerInfo> offlineServerInfos = await OfflineDataHelper.GetOfflineServerListAsync();
                        var bitIsPro = await Xamarin.Essentials.SecureStorage.GetAsync(nameof(AppHelper.CurrentApp.bitIsPro));

                        // Throwing when no offline servers are cached lands in the catch below,
                        // which shows the Retry alert and loops again.
                        if (offlineServerInfos != null && offlineServerInfos.Count > 0)
                        {
                            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage());

                        }
                        else
                        {
                            throw new Exception("Failed to find any offline servers.");
                        }

                        // The flag exists only if an earlier online approval saved it, and the
                        // comparison ignores case and spaces, so " true " becomes true.
                        if(bitIsPro != null)
                        {
                            AppHelper.CurrentApp.bitIsPro = bitIsPro.Trim().ToUpper() == "TRUE";
                        }

                        blnIsContinue = false;
                    }
                    else
                    {
                        var _deviceInfoService = DependencyService.Get<IDeviceInfoService>();
                        // The device's unique ID is the key the license server uses to find this
                        // device's registration.
                        string varUniqueNo = _deviceInfoService.GetDeviceUniqueID();

                        var data = await ApiHelper.GetAsync<Daltelor.APSLicense.APIModels.CheckRegistrationOutputModel>($"api/v1/register/CheckRegistration?varUniqueNo={varUniqueNo}", null, AppHelper.LicenseWebServer.Url, 300);

                        // A null result means the device has no registration, so the user is sent
                        // to the registration page.
                        if (data == null)
                            Application.Current.MainPage = new DeviceRegisterPage();
                        else if (data.bitApproveStatus == true)
                        {
                            LoginPage loginPg = new LoginPage();
                            var loginPgViewModel = loginPg.BindingContext as LoginPageViewModel;

                            // If the binding context is not a LoginPageViewModel, the last-server
                            // selection and pro-flag saving are skipped, but navigation still
                            // happens.
                            if (loginPgViewModel != null)
                            {
                                loginPgViewModel.IsSelectLastServer = true;
                                AppHelper.CurrentApp.bitIsPro = data.bitIsPro;

                                if (data.bitIsPro == true)
                                {
                                    // The flag is stored as the strings "TRUE" or "FALSE", which
                                    // the offline branch reads back.
                                    await Xamarin.Essentials.SecureStorage.SetAsync(nameof(AppHelper.CurrentApp.bitIsPro), "TRUE");
                                }
                                else
                                {
                                    await Xamarin.Essentials.SecureStorage.SetAsync(nameof(AppHelper.CurrentApp.bitIsPro), "FALSE");
                                }
                            }

                            Application.Current.MainPage = new NavigationPage(loginPg);
                        }
                        else
                        {
                            // Data that exists but is not approved is passed to the success page's
                            // view model for display.
                            var devRegSuccessPg = new DeviceRegisterSuccessPage(null);
                            var devRegSuccessPgViewModel = devRegSuccessPg.BindingContext as DeviceRegisterSuccessPageViewModel;

                            if (devRegSuccessPgViewModel != null)
                            {
                                devRegSuccessPgViewModel.Data = data;
                            }

                            Application.Current.MainPage = devRegSuccessPg;
                        }

                        // The loop ends only after MainPage is replaced, and an exception before
                        // this point leaves blnIsContinue true.
                        blnIsContinue = false;
                    }
                }
                catch (Exception ex)
                {
                    // Awaiting the alert means the next attempt starts only after the user presses
                    // Retry.
                    await this.DisplayAlert("Error", $"{ex.Message} Failed to connect to the server! Please check your internet connection, or contact Galrelio.", "Retry");
                }
            }
        }
    }
}
