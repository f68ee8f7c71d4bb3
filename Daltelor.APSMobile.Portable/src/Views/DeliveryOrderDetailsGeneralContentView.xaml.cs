/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryOrderDetailsGeneralContentView : ContentView
	{
		public DeliveryOrderDetailsGeneralContentView ()
		{
			// Builds the XAML-declared children; named elements are null before this call.
			InitializeComponent ();
		}
	}
}
