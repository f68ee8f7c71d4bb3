/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in XAML compiled at build
 * time.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailsExtraContentView : ContentView
    {
        public ItemDetailsExtraContentView()
        {
            // Builds the child elements declared in XAML; any named element stays null until this
            // runs.
            InitializeComponent();
        }
    }
}
