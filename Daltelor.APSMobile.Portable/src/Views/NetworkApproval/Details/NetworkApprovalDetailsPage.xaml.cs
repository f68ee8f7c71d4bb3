/*
 * Links the page's view model with the view models of its general and items content views in both
 * directions, then selects the general tab the first time the page appears.
 */
using Daltelor.APSMobile.Portable.ViewModels.Details.NetworkApproval;
using Daltelor.APSMobile.Portable.ViewModels.NetworkApproval.Details.Elements;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkApprovalDetailsPage : ContentPage
    {
        #region CONSTRUCTOR
        public NetworkApprovalDetailsPage()
        {
            // Must run first, because the casts below read binding contexts and the cvGeneral and
            // cvItems elements that the XAML sets up.
            InitializeComponent();

            // The as-cast yields null for any other binding context type, and then no linking
            // happens.
            var pageVM = (this.BindingContext as NetworkApprovalDetailsPageViewModel);
            if (pageVM != null)
            {
                var generalContentVM = (this.cvGeneral.BindingContext as NetworkApprovalDetailsGeneralContentViewModel);
                if (generalContentVM != null)
                {
                    pageVM.GeneralVM = generalContentVM;
                    generalContentVM.ParentVM = pageVM;
                }

                var itemsContentVM = (this.cvItems.BindingContext as NetworkApprovalDetailsItemsContentViewModel);
                if (itemsContentVM != null)
                {
                    pageVM.ItemsVM = itemsContentVM;
                    itemsContentVM.ParentVM = pageVM;
                }
            }
        }
        #endregion

        #region METHODS
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var pageVM = (this.BindingContext as NetworkApprovalDetailsPageViewModel);
            if(pageVM != null)
            {
                // IsLoaded lives on the view model, so later appearances keep whatever tab the
                // user last chose.
                if (!pageVM.IsLoaded)
                {
                    pageVM.IsLoaded = true;
                    pageVM.SelectedTab = this.tabGeneral;
                }
            }
        }
        #endregion
    }
}
