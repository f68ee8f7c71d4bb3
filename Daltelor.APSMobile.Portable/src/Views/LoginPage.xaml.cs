using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The server list and the last login are loaded once, on first appearance, after the
            // opener has set IsSelectLastServer.
            if (BindingContext is LoginPageViewModel pageViewModel && !pageViewModel.IsLoaded)
            {
                pageViewModel.IsLoaded = true;
                pageViewModel.LoadData();
            }
        }
    }
}
