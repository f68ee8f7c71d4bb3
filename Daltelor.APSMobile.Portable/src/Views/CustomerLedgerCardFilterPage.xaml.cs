/*
 * Popup page that, when it appears, asks its bound filter view model to load its data, guarded by
 * the model's IsLoaded flag.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerLedgerCardFilterPage : PopupPage
    {
        public CustomerLedgerCardFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is CustomerLedgerCardFilterPageViewModel vm && !vm.IsLoaded)
            {
                // The flag is set before loading, so later appearances skip reloading while it
                // stays true; a null or other binding context loads nothing.
                vm.IsLoaded = true;
                vm.LoadData();
            }
        }
    }
}
