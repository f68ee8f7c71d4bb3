/*
 * Content view that loads its XAML, then sets the item template used by the lytWarehouseQty
 * bindable layout.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ItemDetailsPriceQtyContentView : ContentView
    {

        public ItemDetailsPriceQtyContentView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates lytWarehouseQty from the XAML.
            BindableLayout.SetItemTemplate(lytWarehouseQty, CreateWarehouseQtyTemplate());
        }
    }
}
