/*
 * A Xamarin.Forms content view whose layout comes entirely from its XAML, which is compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Daltelor.APSMobile.Portable.ViewModels;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailsRelatedContentView : ContentView
    {
        public ItemDetailsRelatedContentView()
        {
            // Builds the elements declared in the XAML; without this call the view has no content.
            InitializeComponent();
        }
    }
}
