

/*
 * Code-behind for a page whose layout is defined in compiled XAML; constructing it builds that
 * layout.
 */
using Telerik.XamarinForms.Input;
using Xamarin.Forms;


using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlsDemoPage : ContentPage
    {
        public ControlsDemoPage()
        {
            // Builds the page from its XAML; elements named in the XAML stay null until this runs.
            InitializeComponent();
        }
    }
}
