/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupplierAgingContentView : ContentView
	{
		public SupplierAgingContentView ()
		{
			// Builds the controls declared in the XAML, without which the view stays empty.
			InitializeComponent ();
		}
	}
}
