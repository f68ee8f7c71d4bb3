/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval.Details.Elements
{
    public partial class NetworkApprovalDetailsItemsContentView : ContentView
    {
        public NetworkApprovalDetailsItemsContentView()
        {
            // Loads the XAML-declared elements; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
