/*
 * Popup page that asks its filter view model to load data once, when the page first appears.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ItemLedgerCardFilterPage : PopupPage
    {
        public ItemLedgerCardFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
           
            var viewModel = BindingContext as ViewModels.ItemLedgerCardFilterPageViewModel;
            if (viewModel != null && viewModel.IsLoaded == false)
            {
                // Setting the flag before loading makes later appearances of the popup skip
                // LoadData.
                viewModel.IsLoaded = true;
                viewModel.LoadData();
            }
        }
    }
}
