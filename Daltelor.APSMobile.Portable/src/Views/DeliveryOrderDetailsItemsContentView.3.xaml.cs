using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Telerik.XamarinForms.Input;
using Daltelor.MCore.Services;
using Daltelor.MCore.Views;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Models;
using Daltelor.MCore.Extensions;
using Daltelor.APSMobile.Portable.Controls;
using Daltelor.APSMobile.Shared.Portable.Controls;
using Daltelor.MCore.Views.Mobile;
using Daltelor.APSMobile.Shared.Portable.Helpers;
using Daltelor.MCore.Interfaces;

namespace Daltelor.APSMobile.Portable.Views
{
	public partial class DeliveryOrderDetailsItemsContentView : ContentView
	{
	}
}
