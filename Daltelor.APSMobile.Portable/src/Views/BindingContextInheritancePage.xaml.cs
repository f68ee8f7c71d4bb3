/*
 * Code-behind for a Xamarin.Forms page; constructing it only builds the controls its XAML
 * declares.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class BindingContextInheritancePage : ContentPage
    {
        public BindingContextInheritancePage()
        {
            InitializeComponent();
        }
    }
}
