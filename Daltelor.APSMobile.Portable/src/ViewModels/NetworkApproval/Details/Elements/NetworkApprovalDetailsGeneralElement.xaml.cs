/*
 * Holds the general tab state of a network approval details page: the request reason and two lists
 * of authorization info entries. The parent details view model fills these after it fetches a
 * request. The constructor creates both lists empty so the parent can add to them straight away,
 * and replacing a list through its setter raises a change so the view rebinds.
 */
using System.Collections.ObjectModel;
using Daltelor.APSMobile.Portable.ViewModels.Details.NetworkApproval;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels.NetworkApproval.Details.Elements
{
    public class NetworkApprovalDetailsGeneralContentViewModel : PageViewModelBase
    {
        private ObservableCollection<NetworkApprovalAuthorizationInfoModel> _customerInfoSource;
        public ObservableCollection<NetworkApprovalAuthorizationInfoModel> CustomerInfoSource
        {
            get { return _customerInfoSource; }
            set { SetProperty(ref _customerInfoSource, value); }
        }
        private ObservableCollection<NetworkApprovalAuthorizationInfoModel> _permissionRequiredSource;
        public ObservableCollection<NetworkApprovalAuthorizationInfoModel> PermissionRequiredSource
        {
            get { return _permissionRequiredSource; }
            set { SetProperty(ref _permissionRequiredSource, value); }
        }
        /// <summary>
        /// Starts as an empty string rather than null; the parent overwrites it with the fetched
        /// request's reason on each load that returns data.
        /// </summary>
        private string _requestReason = string.Empty;
        public string RequestReason
        {
            get { return _requestReason; }
            set { SetProperty(ref _requestReason, value); }
        }

        public NetworkApprovalDetailsPageViewModel ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }
        private NetworkApprovalDetailsPageViewModel _parentVM;

        public NetworkApprovalDetailsGeneralContentViewModel()
        {
            CustomerInfoSource = new ObservableCollection<NetworkApprovalAuthorizationInfoModel>();
            PermissionRequiredSource = new ObservableCollection<NetworkApprovalAuthorizationInfoModel>();
        }
    }
}
