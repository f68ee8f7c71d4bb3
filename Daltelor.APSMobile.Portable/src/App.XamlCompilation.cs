using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {
    }
}
