/*
 * Code-behind for a Xamarin.Forms page whose content is defined in its paired XAML.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class BindingModesPage : ContentPage
    {
        public BindingModesPage()
        {
            // Builds the XAML-declared elements, which are null before this call.
            InitializeComponent();
        }
    }
}
