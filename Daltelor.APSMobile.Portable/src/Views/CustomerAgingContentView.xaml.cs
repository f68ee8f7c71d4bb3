/*
 * Xamarin.Forms content view whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerAgingContentView : ContentView
    {
        public CustomerAgingContentView()
        {
            InitializeComponent();
        }
    }
}
