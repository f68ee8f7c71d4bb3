/*
 * A popup page that loads its filter view model's data once, the first time it appears, using the
 * model's IsLoaded flag so later showings keep the data already loaded.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerListingFilterPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public CustomerListingFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // No load happens when BindingContext is null or is not a
            // CustomerListingFilterPageViewModel.
            if (BindingContext is CustomerListingFilterPageViewModel c && !c.IsLoaded)
            {
                // The flag is set before LoadData runs, so a later appearance will not call
                // LoadData again even if this call fails.
                c.IsLoaded = true;
                c.LoadData();
            }
        }
    }
}
