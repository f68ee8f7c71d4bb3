/*
 * Collects transactions that failed AR validation and submits one network approval request for
 * them. A caller sets ARCheckingResult and NetworkApprovalInfo, then calls LoadItemList to copy
 * the flagged items into Source, which the page shows. The request command copies each Source
 * item's validation message back onto the matching item in NetworkApprovalInfo's module-specific
 * data block (SO, DO, DI or CS). It then posts the request, shows the returned request ID, sets
 * IsNetworkApprovalRequested and closes the popup. IsPageBusy is set, and the command's
 * can-execute state is refreshed, before the call and again after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class NetworkApprovalRequestPageViewModel : PageViewModelBase
    {
        #region Properties

        private string _varHeaderARTitle;
        public string varHeaderARTitle { get => _varHeaderARTitle; set => SetProperty(ref _varHeaderARTitle, value); }

        private string _varHeaderARMessage;
        public string varHeaderARMessage { get => _varHeaderARMessage; set => SetProperty(ref _varHeaderARMessage, value); }

        public ICommand RequestNetworkApprovalCommand { get; private set; }

        private NetworkApprovalTransactionDetailsInputModel _networkApprovalInfo = new NetworkApprovalTransactionDetailsInputModel();
        public NetworkApprovalTransactionDetailsInputModel NetworkApprovalInfo
        {
            get => _networkApprovalInfo;
            set => SetProperty(ref _networkApprovalInfo, value);
        }

        private ObservableCollection<TrxDetailsForARCheckingModel> _source = new ObservableCollection<TrxDetailsForARCheckingModel>();
        public ObservableCollection<TrxDetailsForARCheckingModel> Source
        {
            get => _source;
            set => SetProperty(ref _source, value);
        }

        /// <summary>
        /// Becomes true only after the request has been posted successfully, so whoever opened the
        /// popup can tell a submitted request from a dismissed popup.
        /// </summary>
        private bool _isNetworkApprovalRequested;

        public bool IsNetworkApprovalRequested { get => _isNetworkApprovalRequested; set => SetProperty(ref _isNetworkApprovalRequested, value); }

        /// <summary>
        /// Must be set before LoadItemList is called, because that method enumerates it directly.
        /// </summary>
        private List<TrxDetailsForARCheckingModel> _ARCheckingResult;

        public List<TrxDetailsForARCheckingModel> ARCheckingResult { get => _ARCheckingResult; set => SetProperty(ref _ARCheckingResult, value); }

        #endregion

        #region Commands

        private void InitCommands()
        {
            RequestNetworkApprovalCommand = new Command(OnRequestNetworkApprovalCommand, CanExecute);
        }

        #endregion

        #region Constructors

        public NetworkApprovalRequestPageViewModel()
        {
            InitCommands();
        }

        #endregion

        #region OnCommand Methods
        /// <summary>
        /// Appends to Source without clearing it first, so a second call adds the same items again.
        /// Each message is trimmed, so every item must carry a non-null message; blank or
        /// whitespace-only messages are skipped.
        /// </summary>
        public void LoadItemList()
        {
            foreach (var item in ARCheckingResult)
            {
                if (item.varARValidationMsg.Trim() != "")
                {
                    Source.Add(item);
                }
            }
        }

        private async void OnRequestNetworkApprovalCommand()
        {
            var toast = DependencyService.Get<IToastMessageService>();
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(
                    RequestNetworkApprovalCommand
                );

                // When there is no request model, nothing is posted, the flag stays false and the
                // popup stays open.
                if (NetworkApprovalInfo != null)
                {
                    foreach (var item in Source)
                    {
                        if (item.varARValidationMsg.Trim() != "")
                        {
                            // The module name is trimmed and upper-cased, so " so" selects the SO
                            // block. An unmatched name copies no messages, but the request is
                            // still posted.
                            switch (NetworkApprovalInfo.varModuleShortNm.ToUpper().Trim())
                            {
                                case "SO":
                                    // First throws if no SO item has this intInvID. The catch
                                    // below turns that into a toast, and the post is never
                                    // reached.
                                    NetworkApprovalInfo.SOData.Items.Where(i => i.intInvID == item.intInvID)
                                        .First().varARValidationMsg = item.varARValidationMsg;
                                    break;
                                case "DO":
                                    NetworkApprovalInfo.DOData.Items.Where(i => i.intInvID == item.intInvID)
                                        .First().varARValidationMsg = item.varARValidationMsg;
                                    break;
                                case "DI":
                                    NetworkApprovalInfo.DIData.Items.Where(i => i.intInvID == item.intInvID)
                                        .First().varARValidationMsg = item.varARValidationMsg;
                                    break;
                                case "CS":
                                    NetworkApprovalInfo.CSData.Items.Where(i => i.intInvID == item.intInvID)
                                        .First().varARValidationMsg = item.varARValidationMsg;
                                    break;
                            }
                        }
                    }

                    // The server answers with a numeric request ID, which is shown to the user in
                    // the toast.
                    var result =
                    await ApiHelper.PostAsync<long>("api/v1.0/NetworkApproval/SaveNetworkApproval", NetworkApprovalInfo);
                    toast.LongAlert($"Network approval request created.\nYour request ID: {result}");
                    IsNetworkApprovalRequested = true;
                    await PopupNavigation.Instance.PopAsync();
                }
            }
            catch (Exception e)
            {
                // On failure the popup stays open and IsNetworkApprovalRequested keeps its old
                // value, so the user can retry.
                toast.LongAlert(e.Message);
            }
            finally
            {
                // Runs after success and after failure alike, so the page never stays busy and the
                // command is re-evaluated.
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(
                    RequestNetworkApprovalCommand
                );
            }
        }

        #endregion
    }
}
