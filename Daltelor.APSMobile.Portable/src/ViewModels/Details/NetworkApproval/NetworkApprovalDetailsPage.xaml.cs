/*
 * Backs the network approval details page. Setting SelectedRequest fetches that request's details
 * from the API, and the Data setter then copies them into the general and items child view models,
 * which must be assigned before either step runs. Approve and reject follow one shared flow:
 * require a reason on the selected request, ask for confirmation, mark the page busy, post the
 * whole request to the matching endpoint, navigate back, then show the transaction number. In demo
 * mode no API call is made, so details stay empty, while approve and reject still navigate back
 * and report success.
 */
using System;
using System.Windows.Input;
using Telerik.XamarinForms.Primitives;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.APSMobile.Portable.ViewModels.NetworkApproval.Details.Elements;
using Daltelor.APSMobile.Portable.Helper;
using Xamarin.Forms;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using System.Threading.Tasks;

namespace Daltelor.APSMobile.Portable.ViewModels.Details.NetworkApproval
{
    public class NetworkApprovalDetailsPageViewModel : PageViewModelBase
    {
        string _approveReason = string.Empty;

        //Commands
        public ICommand RejectNetworkApprovalRequestCommand { get; private set; }
        public ICommand ApproveNetworkApprovalRequestCommand { get; private set; }

        public NetworkApprovalDetailsGeneralContentViewModel GeneralVM { get; set; }
        public NetworkApprovalDetailsItemsContentViewModel ItemsVM { get; set; }
        public string ApproveReason
        {
            get { return _approveReason; }
            set { SetProperty(ref _approveReason, value); }
        }

        private NetworkApprovalDetailsOutputModel _data;
        public NetworkApprovalDetailsOutputModel Data
        {
            get { return _data; }
            set
            {
                SetProperty(ref _data, value);

                // A null assignment is still stored and raised, but only a non-null value triggers
                // populating the child view models.
                if (value != null)
                {
                    PopulateNADetails();
                }
            }
        }

        private NetworkApprovalListingOutputModel _selectedRequest;
        public NetworkApprovalListingOutputModel SelectedRequest
        {
            get { return _selectedRequest; }
            set
            {
                SetProperty(ref _selectedRequest, value);
                // Every assignment starts a new fetch, including null or the same request. A null
                // request fails inside the fetch's try block and is logged rather than thrown.
                GetNetworkApprovalDetailsData();
            }
        }

        private TabViewItem _selectedTab;
        public TabViewItem SelectedTab
        {
            get { return _selectedTab; }
            set { SetProperty(ref _selectedTab, value); }
        }

        public NetworkApprovalDetailsPageViewModel()
        {
            InitCommands();
        }

        private void InitCommands()
        {
            RejectNetworkApprovalRequestCommand = new Command(OnRejectNetworkApprovalRequestCommand, CanExecute);
            ApproveNetworkApprovalRequestCommand = new Command(OnApproveNetworkApprovalRequestCommand, CanExecute);
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it. The result arrives only through the Data
        /// setter, which in turn fills the child view models.
        /// </summary>
        public async void GetNetworkApprovalDetailsData()
        {
            IToastMessageService toastMessageService = DependencyService.Get<IToastMessageService>();
            try
            {
                if (!AppHelper.IsDemoApp)
                {
                    // Assigning the Data property rather than the field is what triggers
                    // PopulateNADetails. In demo mode this is skipped and Data keeps its previous
                    // value.
                    Data = await ApiHelper.GetAsync<NetworkApprovalDetailsOutputModel>($"api/v1.0/NetworkApproval/GetNetworkApprovalDetails/{SelectedRequest.intNetAppID}"); 
                }

            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load details: " + ex.Message, ex);
            }
            finally
            {
                // Both child views stop their loading indicators whether the fetch succeeded,
                // failed or was skipped in demo mode. This requires GeneralVM and ItemsVM to be
                // set.
                GeneralVM.IsPageSearching = false;
                ItemsVM.IsPageSearching = false;
            }
        }

        /// <summary>
        /// Appends to the child collections without clearing them, so each non-null Data adds its
        /// customer info, permission and item rows to whatever those collections already hold.
        /// </summary>
        private void PopulateNADetails()
        {
            GeneralVM.RequestReason = Data.varRequestReason;
            foreach (var item in Data.NAForAuthorisationDetails.CustomerInfo)
            {
                GeneralVM.CustomerInfoSource.Add(item);
            }

            foreach (var item in Data.NAForAuthorisationDetails.PermissionRequired)
            {
                GeneralVM.PermissionRequiredSource.Add(item);
            }

            foreach (var item in Data.NAItems)
            {
                ItemsVM.Source.Add(item);
            }
        }

        private async void OnApproveNetworkApprovalRequestCommand()
        {
            IHUDService hud = DependencyService.Get<IHUDService>();
            IToastMessageService toastMessageService = DependencyService.Get<IToastMessageService>();

            // The reason is read from the selected request model, which is also the body posted
            // below. A null, empty or whitespace reason stops here with a toast and no
            // confirmation dialog.
            if (string.IsNullOrWhiteSpace(SelectedRequest.varApproveReason))
            {
                toastMessageService.LongAlert("Please provide a reason.");
                return;
            }

            bool choice = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want approve?", "Confirm", "Cancel");
            if (choice)
            {
                try
                {
                    IsPageBusy = true;
                    // Refreshing right after IsPageBusy changes makes the approve, reject and back
                    // commands re-query their CanExecute while the request is in flight.
                    Helper.CommandHelper.RefreshCommandCanExecute(RejectNetworkApprovalRequestCommand, ApproveNetworkApprovalRequestCommand, BackCommand);
                    await Task.Run(() => hud.Show());
                    if (!AppHelper.IsDemoApp)
                    {
                        await ApiHelper.PostAsync<NetworkApprovalListingOutputModel>("api/v1.0/NetworkApproval/ApproveNetworkApproval", SelectedRequest);
                    }
                    // Navigation happens before the success alert, so the alert appears over the
                    // page navigated back to. If the post throws, neither runs and the catch
                    // reports the error instead.
                    await DependencyService.Get<INavigationService>().NavigateBackAsync(true);
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Approval Succeed", SelectedRequest.varTrxNo ?? string.Empty, "OK");
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Approval Failed: " + ex.Message, ex);
                }
                finally
                {
                    // Runs after success or error so the commands re-evaluate and the HUD closes.
                    // A cancelled confirmation never enters this block because busy state was
                    // never set.
                    IsPageBusy = false;
                    Helper.CommandHelper.RefreshCommandCanExecute(RejectNetworkApprovalRequestCommand, ApproveNetworkApprovalRequestCommand, BackCommand);
                    hud.Dismiss();
                }
            }
        }

        /// <summary>
        /// Mirrors the approve flow step for step, differing only in the dialog texts and the
        /// reject endpoint, so the two handlers must be kept in step when either changes.
        /// </summary>
        private async void OnRejectNetworkApprovalRequestCommand()
        {
            IHUDService hud = DependencyService.Get<IHUDService>();
            IToastMessageService toastMessageService = DependencyService.Get<IToastMessageService>();

            if (string.IsNullOrWhiteSpace(SelectedRequest.varApproveReason))
            {
                toastMessageService.LongAlert("Please provide a reason.");
                return;
            }

            bool choice = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want reject?", "Confirm", "Cancel");
            if (choice)
            {
                try
                {
                    IsPageBusy = true;
                    Helper.CommandHelper.RefreshCommandCanExecute(RejectNetworkApprovalRequestCommand, ApproveNetworkApprovalRequestCommand, BackCommand);
                    await Task.Run(() => hud.Show());
                    if (!AppHelper.IsDemoApp)
                    {
                        await ApiHelper.PostAsync<NetworkApprovalListingOutputModel>("api/v1.0/NetworkApproval/RejectNetworkApproval", SelectedRequest);
                    }
                    await DependencyService.Get<INavigationService>().NavigateBackAsync(true);
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Rejection Succeed", SelectedRequest.varTrxNo ?? string.Empty, "OK");
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Rejection Failed: " + ex.Message, ex);
                }
                finally
                {
                    IsPageBusy = false;
                    Helper.CommandHelper.RefreshCommandCanExecute(RejectNetworkApprovalRequestCommand, ApproveNetworkApprovalRequestCommand, BackCommand);
                    hud.Dismiss();
                }
            }
        }
    }
}
