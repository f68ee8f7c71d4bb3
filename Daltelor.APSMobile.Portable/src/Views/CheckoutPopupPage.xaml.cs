/*
 * Popup page whose only behaviour is to set its bound checkout view model's IsLoaded flag when the
 * page appears.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutPopupPage : PopupPage
    {
        public CheckoutPopupPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The as-cast gives null when no binding context is set or it is another type, and the
            // page then does nothing.
            CheckoutPopupPageViewModel viewModel = this.BindingContext as CheckoutPopupPageViewModel;
            if (viewModel != null && !viewModel.IsLoaded)
            {
                // Set only while false, so later appearances leave the flag as is.
                viewModel.IsLoaded = true;
            }
        }
    }
}
