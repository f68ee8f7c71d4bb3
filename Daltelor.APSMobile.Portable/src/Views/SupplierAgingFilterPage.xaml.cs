/*
 * Shows a popup filter page whose view model loads its data only the first time the page appears,
 * not each time it reappears.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupplierAgingFilterPage : PopupPage
    {
        public SupplierAgingFilterPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (this.BindingContext is SupplierAgingFilterPageViewModel viewModel)
            {
                // IsLoaded is set before LoadData runs, so a later OnAppearing skips reloading;
                // any other binding context is never loaded.
                if (viewModel.IsLoaded == false)
                {
                    viewModel.IsLoaded = true;
                    viewModel.LoadData();
                }
            }
        }
    }
}
