/*
 * Code-behind for a Xamarin.Forms view whose layout comes from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input;
using Daltelor.APSMobile.Portable.ViewModels;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderDetailsGeneralContentView : ContentView
    {
        public SalesOrderDetailsGeneralContentView()
        {
            // Builds the XAML-declared children; without it the view stays empty.
            InitializeComponent();
        }
    }
}
