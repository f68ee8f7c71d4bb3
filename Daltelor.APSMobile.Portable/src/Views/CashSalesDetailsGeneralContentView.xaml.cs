/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared entirely in XAML.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Controls;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Daltelor.APSMobile.Portable.Views {
    public partial class CashSalesDetailsGeneralContentView : global::Xamarin.Forms.ContentView {

        public CashSalesDetailsGeneralContentView() {
            // Builds the XAML-declared elements; named child elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
