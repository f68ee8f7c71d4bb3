/*
 * Defines a Xamarin.Forms page whose content comes from its paired XAML markup.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class APIDemoPage : Xamarin.Forms.ContentPage
    {
        public APIDemoPage()
        {
            // Builds the XAML-declared elements; they are null until this runs.
            InitializeComponent();
        }
    }
}
