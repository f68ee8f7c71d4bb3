/*
 * Loads the view model's data when the page appears, unless its view model reports being loaded
 * already.
 */
using Daltelor.APSMobile.Portable.ViewModels.OfflineMode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.OfflineMode
{
    [XamlFilePath("Views\\OfflineMode\\OfflineModePage.xaml")]
    public partial class OfflineModePage : ContentPage
	{
		public OfflineModePage()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			var viewModel = BindingContext as OfflineModePageViewModel;
			// A missing or differently typed binding context skips loading.
			if (viewModel != null && !viewModel.IsLoaded)
			{
				// The flag is set before LoadData, so later appearances skip reloading.
				viewModel.IsLoaded = true;
				viewModel.LoadData();
			}
		}
	}
}
