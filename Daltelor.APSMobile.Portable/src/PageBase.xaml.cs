/*
 * Code-behind that loads the page's XAML through InitializeComponent.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable
{
    public partial class PageBase : ContentPage
    {
        public PageBase()
        {
            this.InitializeComponent();
        }
    }
}
