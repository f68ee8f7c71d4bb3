/*
 * Holds the items tab of a network approval details page. It keeps an item list that the parent
 * details view model appends fetched rows to, a column width chosen from the screen width, and a
 * command that shows one item's validation message in a dialog. While the dialog runs the view
 * model is marked busy and the command state is refreshed; both are reset afterwards, even on
 * error.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.ViewModels.Details.NetworkApproval;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels.NetworkApproval.Details.Elements
{
    public partial class NetworkApprovalDetailsItemsContentViewModel : PageViewModelBase
    {
        /// <summary>
        /// Compared with MainDisplayInfo.Width, which Xamarin.Essentials reports in physical
        /// pixels.
        /// </summary>
        private const int TABLET_WIDTH = 1200;

        //Commands
        public ICommand ViewItemIssueCommand { get; private set; } //Will trigger a dialog message

        /// <summary>
        /// Recomputed on every read but never raised as changed, so a width change only shows once
        /// the binding reads it again. For example, a 1080-pixel-wide display gives 120 and a
        /// 1600-pixel one gives 170.
        /// </summary>
        public int ListView2ndColumnWidth
        {
            get
            {
                if (DeviceDisplay.MainDisplayInfo.Width >= TABLET_WIDTH)
                {
                    return 170;
                }
                return 120;
            }
        }

        private ObservableCollection<NetworkApprovalDetailsItemsOutputModel> _source = new ObservableCollection<NetworkApprovalDetailsItemsOutputModel>();
        public ObservableCollection<NetworkApprovalDetailsItemsOutputModel> Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }

        public NetworkApprovalDetailsPageViewModel ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }
        private NetworkApprovalDetailsPageViewModel _parentVM;

        public NetworkApprovalDetailsItemsContentViewModel()
        {
            InitCommands();
        }

        protected override void InitCommands()
        {
            ViewItemIssueCommand = new Command<NetworkApprovalDetailsItemsOutputModel>(OnViewItemIssueCommand, CanExecute);
        }

        /// <summary>
        /// A null row throws when its message is read, and the catch logs it. In demo mode no
        /// dialog appears.
        /// </summary>
        private async void OnViewItemIssueCommand(NetworkApprovalDetailsItemsOutputModel mdl)
        {
            try
            {
                IsPageBusy = true;
                Helper.CommandHelper.RefreshCommandCanExecute(ViewItemIssueCommand);

                if (!AppHelper.IsDemoApp)
                {
                    await Application.Current.MainPage.DisplayAlert("Permission Required", mdl.varARValidationMsg , "OK");
                }
                
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                Helper.CommandHelper.RefreshCommandCanExecute(ViewItemIssueCommand);
            }
        }
    }
}
