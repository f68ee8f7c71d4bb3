/*
 * Xamarin.Forms content view that adds no logic; its constructor only loads its declared layout.
 */
using Xamarin.Forms;

using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SupplierDetailsExtraContentView : ContentView
    {
        public SupplierDetailsExtraContentView()
        {
            // Creates the view's child elements, so any added code that uses them must come after
            // this call.
            InitializeComponent();
        }
    }
}
