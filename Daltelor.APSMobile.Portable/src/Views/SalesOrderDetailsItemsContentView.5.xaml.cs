using Daltelor.APSMobile.Portable.Misc;
using Daltelor.APSMobile.Portable.Resources;
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Converters;
using Daltelor.MCore.Enumerations;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SalesOrderDetailsItemsContentView : ContentView
    {
    }
}
