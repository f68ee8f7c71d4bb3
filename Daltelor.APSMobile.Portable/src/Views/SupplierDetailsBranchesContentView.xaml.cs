/*
 * Xamarin.Forms code-behind for a content view whose layout comes from its compiled XAML, adding
 * no behavior beyond building that layout.
 */
using Daltelor.JALDARA.APIModels;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SupplierDetailsBranchesContentView : ContentView
	{
		public SupplierDetailsBranchesContentView()
		{
			// Builds the controls declared in the XAML; its named elements stay unset until this
			// call runs.
			InitializeComponent();
		}
	}
}
