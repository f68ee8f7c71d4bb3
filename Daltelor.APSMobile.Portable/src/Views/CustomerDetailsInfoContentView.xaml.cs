/*
 * Xamarin.Forms content view whose layout is defined entirely in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerDetailsInfoContentView : ContentView
    {

        public CustomerDetailsInfoContentView()
        {
            // Builds the XAML-declared elements; they are unset before this runs.
            InitializeComponent();
        }
        
    }
}
