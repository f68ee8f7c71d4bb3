/*
 * Drives device registration. LoadData fills Data with the device's unique ID, model and name;
 * varPhoneNo is not set in this class and must already hold a value. The register command posts
 * Data to the license server, then replaces the app's main page with a success page that carries a
 * mapped copy of Data. The preview-demo command skips registration, sets the demo-server flag and
 * makes a login page the root. Both commands share CanExecute and IsPageBusy, so each handler sets
 * the flag and refreshes both commands on entry and again in finally.
 */
using Daltelor.APSLicense.APIModels;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Plugin.DeviceInfo;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class DeviceRegisterPageViewModel : PageViewModelBase
    {
        #region Commands

        public ICommand RegisterDeviceCommand { get; private set; }
        public ICommand PreviewDemoCommand { get; private set; }


        #endregion
        #region Properties

        private RegisterDeviceModel _data = new RegisterDeviceModel();
        /// <summary>
        /// Shared payload: LoadData writes the device fields into it, and the register command
        /// normalises and posts it.
        /// </summary>
        public RegisterDeviceModel Data { get { return _data; } set { SetProperty(ref _data, value); } }

        #endregion


        #region Constructor

        public DeviceRegisterPageViewModel()
        {
            InitCommands();
        }

        #endregion
        #region Method

        /// <summary>
        /// Must run before registering, because this is the only place in this class where the
        /// device ID, model and name are put into Data.
        /// </summary>
        public void LoadData()
        {
            Data.varUniqueNo = DependencyService.Get<IDeviceInfoService>().GetDeviceUniqueID();
            Data.varModel = CrossDeviceInfo.Current.Model;
            Data.varDeviceNm = CrossDeviceInfo.Current.DeviceName;
        }

        #endregion
        #region Init

        private void InitCommands()
        {
            // Both commands use the same base CanExecute, so every busy-state change refreshes
            // both of them together.
            RegisterDeviceCommand = new Command(OnRegisterDeviceCommand, CanExecute);
            PreviewDemoCommand = new Command(OnPreviewDemoCommand, CanExecute);
        }

        #endregion
        #region Command Events

        private async void OnRegisterDeviceCommand()
        {
            try
            {
                IsPageBusy = true;
                // Re-queries CanExecute after the busy flag changes, so bound buttons re-read
                // their enabled state while the request awaits.
                Helper.CommandHelper.RefreshCommandCanExecute(RegisterDeviceCommand, PreviewDemoCommand);

                // Strips spaces, dashes and dots before posting, e.g. "012-345 67.89" becomes
                // "0123456789".
                Data.varPhoneNo = Data.varPhoneNo.Replace(" ", "").Replace("-", "").Replace(".", "");
                // In the demo app nothing is sent, but the same success alert and navigation still
                // follow, so the demo walks through the full flow.
                if (AppHelper.IsDemoApp == false)
                    await ApiHelper.PostAsync<RegisterDeviceModel>("api/v1/register/RegisterDevice", Data, null, AppHelper.LicenseWebServer.Url);

                // Awaited so the success page replaces this one only after the alert is dismissed.
                await ThisPage.DisplayAlert("Success", "Device is registered successfully!", "Ok");

                NavigateToSuccessPage(Data);
            }
            catch (Exception ex)
            {
                // A failure in normalising, posting or navigating lands here and leaves this page
                // in place for another attempt.
                ErrorHelper.LogAndAlert("Failed to register device!, " + ex.Message, ex);
            }
            finally
            {
                // Runs on success and failure alike, so the buttons are enabled again even after
                // an error.
                IsPageBusy = false;
                Helper.CommandHelper.RefreshCommandCanExecute(RegisterDeviceCommand, PreviewDemoCommand);
            }
        }

        private void OnPreviewDemoCommand()
        {
            try
            {
                IsPageBusy = true;
                Helper.CommandHelper.RefreshCommandCanExecute(RegisterDeviceCommand, PreviewDemoCommand);

                // The global flag is set before any of the pages below are created.
                AppHelper.IsDemoServer = true;

                // Redirect to homepage first.
                Application.Current.MainPage = new NavigationPage(new HomePage());

                // Navigate to login page
                var loginPage = new LoginPage();
                // The flags are set only when the login page's binding context is a
                // LoginPageViewModel; otherwise the page is still shown without them.
                if (loginPage.BindingContext is LoginPageViewModel viewModel)
                {
                    viewModel.IsSelectLastServer = true;
                    AppHelper.CurrentApp.bitIsPro = true;
                }

                // Replaces the home page set above, so the login page ends up as the root of a new
                // navigation stack.
                Application.Current.MainPage = new NavigationPage(loginPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally 
            {
                IsPageBusy = false;
                Helper.CommandHelper.RefreshCommandCanExecute(RegisterDeviceCommand, PreviewDemoCommand);
            }
        }

        #endregion
        #region Method

        /// <summary>
        /// Maps the registration payload onto the output model that the success page displays, then
        /// makes that page the root without a NavigationPage wrapper.
        /// </summary>
        private void NavigateToSuccessPage(RegisterDeviceModel data)
        {
            var registerSuccessPage = new DeviceRegisterSuccessPage(null);

            // If the binding context is not that view model, the page shows its default empty
            // Data.
            if (registerSuccessPage.BindingContext is DeviceRegisterSuccessPageViewModel viewModel)
            {
                viewModel.Data =  ModelHelper.MapToObject<RegisterDeviceModel, CheckRegistrationOutputModel>(data);
            }

            Application.Current.MainPage = registerSuccessPage;
        }

        #endregion
    }
}
