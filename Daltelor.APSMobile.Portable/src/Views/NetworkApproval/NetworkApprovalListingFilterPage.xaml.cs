using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval
{
    /// <summary>
    /// Page for filtering what best matches for the filters that user defined on Network Approval Listing Page.
    /// </summary>
    public partial class NetworkApprovalListingFilterPage : PopupPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkApprovalListingFilterPage" /> class.
        /// </summary>
        public NetworkApprovalListingFilterPage()
        {
            // Loads the XAML, which also creates the filter view model used as BindingContext, so
            // any code reading BindingContext must run after this call.
            InitializeComponent();
        }
    }
}
