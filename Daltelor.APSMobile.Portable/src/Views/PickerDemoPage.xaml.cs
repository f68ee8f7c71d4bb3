/*
 * Code-behind for a picker page that asks its view model to load data each time the page appears.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class PickerDemoPage : ContentPage
    {
        public PickerDemoPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loading is skipped when the binding context is null or not this view model type, and
            // it repeats on every appearance.
            if (BindingContext is PickerDemoPageViewModel viewModel)
            {
                viewModel.LoadData();
            }
        }
    }
}
