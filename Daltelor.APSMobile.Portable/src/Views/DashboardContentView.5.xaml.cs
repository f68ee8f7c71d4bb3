using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Daltelor.MCore.Controls;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DashboardContentView : ContentView
    {
    }
}
