using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable
{
    [XamlFilePath("App.xaml")]
    public partial class App : Application
    {
    }
}
