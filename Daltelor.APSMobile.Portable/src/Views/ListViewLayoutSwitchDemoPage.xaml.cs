/*
 * Page code-behind that builds its XAML layout and asks its bound view model to load data each
 * time the page appears.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewLayoutSwitchDemoPage : ContentPage
    {
        public ListViewLayoutSwitchDemoPage()
        {
            this.InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var viewModel = BindingContext as ListViewLayoutSwitchDemoPageViewModel;
            // Loading is skipped when BindingContext is unset or is not that view model type.
            viewModel?.LoadData();
        }
    }
}
