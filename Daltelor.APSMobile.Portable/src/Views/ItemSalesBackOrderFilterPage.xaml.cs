/*
 * Popup page that loads its filter view model's data the first time the page appears, using the
 * model's IsLoaded flag so that later appearances skip reloading.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemSalesBackOrderFilterPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ItemSalesBackOrderFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Nothing loads when the binding context is unset or of another type.
            if (BindingContext is ItemSalesBackOrderFilterPageViewModel vm && !vm.IsLoaded)
            {
                vm.IsLoaded = true;
                vm.LoadData();
            }
        }
    }
}
