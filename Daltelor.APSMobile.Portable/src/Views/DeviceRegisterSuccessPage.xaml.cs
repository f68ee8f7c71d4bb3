/*
 * A page whose appearance marks its bound view model as loaded, doing so only the first time it
 * appears.
 */
using Daltelor.APSMobile.Portable.ViewModels;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceRegisterSuccessPage : ContentPage
    {
        public DeviceRegisterSuccessPage(DeviceRegisterSuccessPageViewModel deviceRegisterSuccessPageViewModel = null)
        {
            InitializeComponent();
        } //end constructor

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The type pattern skips a null or differently typed binding context, and testing
            // IsLoaded first means later appearances leave the flag as it is.
            if (BindingContext is DeviceRegisterSuccessPageViewModel viewModel && !viewModel.IsLoaded)
            {
                viewModel.IsLoaded = true;
            } //end if
        } //end void

    } //end class
} //end namespace
