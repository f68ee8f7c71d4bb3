/*
 * Code-behind for a ContentView whose XAML layout is compiled at build time and loaded when the
 * view is constructed.
 */
using System.CodeDom.Compiler;

using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupplierLedgerCardContentView : ContentView
    {
        public SupplierLedgerCardContentView()
        {
            // Without this call the view's XAML-declared content is never created.
            InitializeComponent();
        }
    }
}
