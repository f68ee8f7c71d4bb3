/*
 * Popup filter page that, on appearing, has its view model load data only the first time, using
 * the view model's IsLoaded flag.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPurchaseBackOrderFilterPage : PopupPage
    {
        public ItemPurchaseBackOrderFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var vm = BindingContext as ItemPurchaseBackOrderFilterPageViewModel;
            if (vm != null && !vm.IsLoaded)
            {
                // Set before LoadData, so a later appearance skips loading even if LoadData is
                // still running.
                vm.IsLoaded = true;
                vm.LoadData();
            }
        }
    }
}
