/*
 * Loads the view's XAML, then gives each of its two phone lists an item template from
 * CreateCallSupplierTemplate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	public partial class SupplierDetailsAddressesContentView : ContentView
    {
        #region Constructors
        public SupplierDetailsAddressesContentView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which assigns these named XAML elements.
            BindableLayout.SetItemTemplate(lstOfficePhone, CreateCallSupplierTemplate());
            BindableLayout.SetItemTemplate(lstShipPhone, CreateCallSupplierTemplate());
        }
        #endregion
    }
}
