/*
 * Code-behind for a page whose pull-to-refresh handler reruns the inventory view model's search,
 * then ends the list's refresh.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.Inventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestLoadOnDemandPage : ContentPage
    {
        public TestLoadOnDemandPage()
        {
            this.InitializeComponent();
        }

        async void RefreshInventoryList(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (this.BindingContext is ViewModels.InventoryListingPageViewModel pgVM)
            {
                await pgVM.Search();
            }
            // This runs even when the binding context is another type, so the list's refresh still
            // ends when no search ran.
            this.lstStock.EndRefresh(false);
        }
    }
}
