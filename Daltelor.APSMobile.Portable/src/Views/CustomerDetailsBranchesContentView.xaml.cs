/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerDetailsBranchesContentView : ContentView
    {

        public CustomerDetailsBranchesContentView()
        {
            // Loads the XAML layout, and named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
