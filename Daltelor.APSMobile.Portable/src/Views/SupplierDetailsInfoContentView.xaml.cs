/*
 * Content view whose layout comes entirely from its XAML markup, loaded at construction.
 */
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SupplierDetailsInfoContentView : Xamarin.Forms.ContentView
    {
        public SupplierDetailsInfoContentView ()
        {
            InitializeComponent ();
        }
    }
}
