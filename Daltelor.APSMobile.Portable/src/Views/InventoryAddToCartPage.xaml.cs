/*
 * Popup page that loads its view model's data once its opening animation finishes, and reloads it
 * when the user pulls to refresh the suggested price list.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryAddToCartPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public InventoryAddToCartPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearingAnimationEnd()
        {
            base.OnAppearingAnimationEnd();

            if (BindingContext is InventoryAddToCartPageViewModel vm)
            {
                // IsLoaded is set before LoadData, so later appearances with the same view model
                // skip the load.
                if (vm.IsLoaded == false)
                {
                    vm.IsLoaded = true;
                    vm.LoadData();
                }
            }
        }

        private void lstSuggestedPrice_RefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (BindingContext is InventoryAddToCartPageViewModel vm)
            {
                // LoadData is not awaited, so the indicator is switched off as soon as the call
                // returns.
                lstSuggestedPrice.IsPullToRefreshActive = true;
                vm.LoadData();
                lstSuggestedPrice.IsPullToRefreshActive = false;
            }
        }
    }
}
