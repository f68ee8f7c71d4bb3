/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML.
 */
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class TransactionsContentView : Xamarin.Forms.ContentView
    {
        public TransactionsContentView()
        {
            // Loads the XAML layout; named elements are unavailable until this call completes.
            InitializeComponent();
        }
    }
}
