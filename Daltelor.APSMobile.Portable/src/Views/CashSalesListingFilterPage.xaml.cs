/*
 * Code-behind for a popup page whose XAML layout is compiled at build time and loaded by the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.Input;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Converters;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashSalesListingFilterPage : PopupPage
    {
        #region Constructors

        public CashSalesListingFilterPage()
		{
            // Builds the controls declared in the XAML; it must run before any of them is used.
            InitializeComponent();
        }

        #endregion
    }
}
