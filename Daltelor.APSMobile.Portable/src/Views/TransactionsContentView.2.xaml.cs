/*
 * Builds a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransactionsContentView : ContentView
	{
		public TransactionsContentView ()
		{
			// Creates the XAML-declared elements; they cannot be used before this call.
			InitializeComponent ();
		}
	}
}
