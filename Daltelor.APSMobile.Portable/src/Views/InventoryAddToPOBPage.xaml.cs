/*
 * Popup page that asks its bound view model to load data the first time the page appears.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryAddToPOBPage : PopupPage
    {
        public InventoryAddToPOBPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Nothing loads if the binding context is another type; the view model's flag, not the
            // page, records that loading already happened.
            if (BindingContext is InventoryAddToPOBPageViewModel vm && !vm.IsLoaded)
            {
                // Set before loading, so an appearance while loading is still underway does not
                // start a second load.
                vm.IsLoaded = true;
                vm.LoadData();
            }
        }
    }
}
