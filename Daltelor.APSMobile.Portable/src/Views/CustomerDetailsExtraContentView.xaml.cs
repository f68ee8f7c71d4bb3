/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerDetailsExtraContentView : ContentView
    {
        public CustomerDetailsExtraContentView()
        {
            // Builds the XAML-defined children; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
