/*
 * Code-behind for a XAML view compiled at build time; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval.Details.Elements
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NetworkApprovalDetailsGeneralContentView : ContentView
	{
		public NetworkApprovalDetailsGeneralContentView()
		{
			// Named XAML elements stay null until this runs.
			InitializeComponent();
		}
	}
}
