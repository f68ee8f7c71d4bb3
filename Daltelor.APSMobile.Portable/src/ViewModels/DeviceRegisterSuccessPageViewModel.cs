/*
 * Backs the screen shown after a device registers; the register page replaces its Data with a
 * mapped copy of the registration. Outside the demo app, resetting deletes the registration on the
 * license server by the same device unique ID that was used to register, then returns to a fresh
 * registration page. In the demo app, resetting only navigates back to the registration view
 * model. The other commands dial support, switch to the demo server through the login page, or
 * call NewServer. Handlers that do work set IsPageBusy and refresh the affected commands before
 * and after.
 */
using Daltelor.APSLicense.APIModels;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class DeviceRegisterSuccessPageViewModel : PageViewModelBase
    {
        #region Commands

        public ICommand ResetRegistrationCommand { get; private set; }
        public ICommand CallSupportCommand { get; private set; }
        public ICommand PreviewDemoCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        #endregion
        #region Properties

        private CheckRegistrationOutputModel _data = new CheckRegistrationOutputModel();
        /// <summary>
        /// Display data for the page; it starts as an empty model and is replaced as a whole by the
        /// register page after the page is created.
        /// </summary>
        public CheckRegistrationOutputModel Data { get { return _data; } set { SetProperty(ref _data, value); } }

        private bool _isResetSuccessfully = false;
        /// <summary>
        /// Becomes true only after the server delete completes without throwing; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool IsResetSuccessfully { get { return _isResetSuccessfully; } set { SetProperty(ref _isResetSuccessfully, value); } }
        #endregion

        #region Constructor

        public DeviceRegisterSuccessPageViewModel()
        {
            InitCommands();
        }

        #endregion
        #region Init

        private void InitCommands()
        {
            // All four commands share the base CanExecute, but each handler refreshes only a
            // subset of them.
            ResetRegistrationCommand = new Command(OnResetRegistrationCommand, CanExecute);
            CallSupportCommand = new Command(OnCallSupportCommand, CanExecute);
            PreviewDemoCommand = new Command(OnPreviewDemoCommand, CanExecute);
            RefreshCommand = new Command(OnRefreshCommand, CanExecute);
        }

        #endregion
        #region Command Events

        private async void OnResetRegistrationCommand()
        {
            // The demo app makes no server call, so this branch has no busy flag or error handling
            // and just returns to registration through the navigation service.
            if (AppHelper.IsDemoApp)
            {
                await DependencyService.Get<INavigationService>().NavigateToAsync<DeviceRegisterPageViewModel>();
            }
            else
            {
                try
                {
                    IsPageBusy = true;
                    Helper.CommandHelper.RefreshCommandCanExecute(ResetRegistrationCommand);

                    // Same ID source as registration, so the delete targets the record this device
                    // created.
                    string deviceoUniqueNo = DependencyService.Get<IDeviceInfoService>().GetDeviceUniqueID();

                    // The ID is appended as the last segment of the URL path.
                    await ApiHelper.DeleteAsync("api/v1/register/ResetRegistration/" + deviceoUniqueNo, null, AppHelper.LicenseWebServer.Url);
                    // Set before the alert, so it is already true while the alert shows, even
                    // though the page is replaced right after.
                    IsResetSuccessfully = true;

                    await ThisPage.DisplayAlert("Success", "Registration reset successfully!", "OK");

                    // A new registration page becomes the root, discarding this page and its view
                    // model.
                    Application.Current.MainPage = new DeviceRegisterPage();
                }
                catch (Exception ex)
                {
                    // A failure in the delete leaves IsResetSuccessfully unchanged; a failure in
                    // the alert or the page swap comes after the flag is already true.
                    ErrorHelper.LogAndAlert(ex);
                }
                finally
                {
                    IsPageBusy = false;
                    Helper.CommandHelper.RefreshCommandCanExecute(ResetRegistrationCommand);
                }
            }
        }

        private void OnCallSupportCommand()
        {
            // Hands a tel: URI to the platform launcher, which opens the dialer with the support
            // number.
            Launcher.OpenAsync(new Uri("tel:+60300000000"));
        }

        private void OnPreviewDemoCommand()
        {
            try
            {
                IsPageBusy = true;
                // Unlike the register page, this refreshes only RefreshCommand and
                // ResetRegistrationCommand around the switch.
                Helper.CommandHelper.RefreshCommandCanExecute(RefreshCommand, ResetRegistrationCommand);

                // The global flag is set before any of the pages below are created.
                AppHelper.IsDemoServer = true;

                // Redirect to homepage first.
                Application.Current.MainPage = new NavigationPage(new HomePage());

                // Navigate to login page
                var loginPage = new LoginPage();
                // The flags are applied only when the login page's view model has the expected
                // type.
                if (loginPage.BindingContext is LoginPageViewModel viewModel)
                {
                    viewModel.IsSelectLastServer = true;
                    AppHelper.CurrentApp.bitIsPro = true;
                }

                // Replaces the home page set just above, leaving the login page as the root of a
                // new navigation stack.
                Application.Current.MainPage = new NavigationPage(loginPage);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                Helper.CommandHelper.RefreshCommandCanExecute(RefreshCommand, ResetRegistrationCommand);
            }
        }

        private void OnRefreshCommand()
        {
            // Passes a new SplashPage and a default-constructed ServerInfo to NewServer.
            AppHelper.CurrentApp.NewServer(new SplashPage(), new MCore.Helpers.Models.ServerInfo());
        }

        #endregion
    }
}
