/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectInvoiceDetailsGeneralContentView : ContentView
    {
        public DirectInvoiceDetailsGeneralContentView()
        {
            // Builds the XAML-declared elements; named children are null until this returns.
            InitializeComponent();
        }
    }
}
