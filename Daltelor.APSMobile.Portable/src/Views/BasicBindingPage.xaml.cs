/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads the layout declared in its
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class BasicBindingPage : ContentPage
    {
        public BasicBindingPage()
        {
            InitializeComponent();
        }
    }
}
