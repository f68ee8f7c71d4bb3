/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReverseBindingPage : ContentPage
    {
        public ReverseBindingPage()
        {
            // Builds the page's XAML-declared elements and named fields before anything else uses
            // them.
            InitializeComponent();
        }
    }
}
