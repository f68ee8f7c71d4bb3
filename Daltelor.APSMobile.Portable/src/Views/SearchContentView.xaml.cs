/*
 * Code-behind for a content view whose layout is defined in XAML compiled at build time; it adds
 * no logic beyond building that layout.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Services;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchContentView : ContentView
    {
        public SearchContentView()
        {
            // Builds the elements declared in XAML; named elements are null until this call runs.
            InitializeComponent();
        }
    }
}
