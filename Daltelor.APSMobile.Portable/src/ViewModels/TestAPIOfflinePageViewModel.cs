/*
 * Demo page that calls one endpoint in two ways: directly through ApiHelper.GetAsync and through
 * ApiHelper.GetWithCacheAsync. The returned date and time is shown in ApiTestResult, and a toast
 * reports the outcome. Both calls create a new CancellationTokenSource with a 10-second limit and
 * store it in a shared field. The cancel command cancels whichever source was stored last.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Interfaces;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ApiDemoPageViewModel : PageViewModelBase
    {
        #region Private Variables
        private DateTime _apiTestResult;
        private ICommand _apiCommand;
        private ICommand _api2Command;
        private ICommand _apiCancelCommand;
        #endregion

        #region Constructor
        public ApiDemoPageViewModel()
        {
            InitCommands();
        }
        #endregion

        #region Public Properties
        public DateTime ApiTestResult
        {
            get { return _apiTestResult; }
            set { SetProperty(ref _apiTestResult, value); }
        }

        public virtual ICommand ApiCommand
        {
            get { return _apiCommand; }
            protected set { SetProperty(ref _apiCommand, value); }
        }

        public virtual ICommand Api2Command
        {
            get { return _api2Command; }
            protected set { SetProperty(ref _api2Command, value); }
        }

        public virtual ICommand ApiCancelCommand
        {
            get { return _apiCancelCommand; }
            protected set { SetProperty(ref _apiCancelCommand, value); }
        }
        #endregion

        /// <summary>
        /// Created up front so the cancel command has a source even before any call. Each call
        /// replaces it.
        /// </summary>
        private CancellationTokenSource _ctsCancel = new CancellationTokenSource();

        #region Private Methods
        private void InitCommands()
        {
            ApiCommand = new Command(OnApiCommand);
            Api2Command = new Command(OnApi2Command);
            ApiCancelCommand = new Command(OnApiCancelCommand);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// async void command handler. The busy flag is cleared in finally whatever the outcome.
        /// </summary>
        protected virtual async void OnApiCommand()
        {
            IToastMessageService toast = DependencyService.Get<IToastMessageService>(DependencyFetchTarget.GlobalInstance);
            try
            {
                IsPageBusy = true;
                _ctsCancel = new CancellationTokenSource();
                // 10000 ms, so the token is cancelled 10 seconds after the call starts.
                _ctsCancel.CancelAfter(10000);
                TestApiModel result = await ApiHelper.GetAsync<TestApiModel>("api/license/getdatetime", _ctsCancel);
                ApiTestResult = result.CurrentDateTime;
                toast.ShortAlert("API called successfully!");
            }
            catch (Exception ex)
            {
                // Timeouts show the exception's own message. Every other failure shows a generic
                // text.
                if (ex is TimeoutException)
                {
                    toast.LongAlert(ex.Message);
                }
                else
                {
                    toast.LongAlert("Failed to call API");
                }
            }
            finally
            {
                IsPageBusy = false;
            }
        }

        protected virtual async void OnApi2Command()
        {
            IToastMessageService toast = DependencyService.Get<IToastMessageService>(DependencyFetchTarget.GlobalInstance);
            try
            {
                IsPageBusy = true;
                _ctsCancel = new CancellationTokenSource();
                _ctsCancel.CancelAfter(10000);
                // Same endpoint and timeout as OnApiCommand, but the request goes through the
                // helper's caching call.
                TestApiModel result = await ApiHelper.GetWithCacheAsync<TestApiModel>("api/license/getdatetime", _ctsCancel, 7, false);
                ApiTestResult = result.CurrentDateTime;
                toast.ShortAlert("API called successfully!");
            }
            catch (Exception ex)
            {
                if (ex is TimeoutException)
                {
                    toast.LongAlert(ex.Message);
                }
                else
                {
                    toast.LongAlert("Failed to call API");
                }
            }
            finally
            {
                IsPageBusy = false;
            }
        }

        /// <summary>
        /// Cancels only the most recent source. A call that started earlier with a replaced source
        /// is not affected.
        /// </summary>
        protected virtual void OnApiCancelCommand()
        {
            _ctsCancel.Cancel();
        }
        #endregion
    }

    /// <summary>
    /// Target type for the endpoint's response. Only CurrentDateTime is read from it.
    /// </summary>
    public class TestApiModel
    {

        public DateTime CurrentDateTime { get; set; }
    }
}
