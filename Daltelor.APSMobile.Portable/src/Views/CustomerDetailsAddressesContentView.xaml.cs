/*
 * Loads the view's XAML layout, then gives the two phone lists different item templates.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls.ListView;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerDetailsAddressesContentView : ContentView
    {
        public CustomerDetailsAddressesContentView()
        {
            // This must run first, because the two lists used below are only set up by it.
            InitializeComponent();
            BindableLayout.SetItemTemplate(lstOfficePhone, FirstCallableValueTemplate);
            BindableLayout.SetItemTemplate(lstShipPhone, SecondCallableValueTemplate);
        }
    }
}
