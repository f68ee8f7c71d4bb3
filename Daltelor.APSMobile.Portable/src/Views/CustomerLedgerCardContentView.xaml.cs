/*
 * Code-behind for a Xamarin.Forms ContentView whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerLedgerCardContentView : ContentView
    {
        public CustomerLedgerCardContentView ()
        {
            // Builds the XAML-declared elements.
            InitializeComponent ();
        }
    }
}
