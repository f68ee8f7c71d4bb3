/*
 * A Xamarin.Forms page whose only logic is loading its XAML layout.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ViewStockImagePage : ContentPage
    {
        public ViewStockImagePage()
        {
            InitializeComponent();
        }
    }
}
