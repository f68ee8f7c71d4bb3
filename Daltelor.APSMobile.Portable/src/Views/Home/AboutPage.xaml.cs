/*
 * Xamarin.Forms page whose constructor builds its layout from the page's XAML markup.
 */
using Daltelor.APSMobile.Portable.ViewModels.MainPage;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views.Home
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            // Creates the XAML-declared controls; named elements are null before this call.
            InitializeComponent();
        }
    }
}
