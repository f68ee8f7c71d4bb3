/*
 * Code-behind for a XAML content view whose constructor only loads its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemDetailsBOMContentView : ContentView
	{
		public ItemDetailsBOMContentView ()
		{
			InitializeComponent ();
		}
	}
}
