/*
 * Builds a footer view in code: a loading row shown while the parent view model is searching, a
 * "No item found" message shown when its items are empty, and fixed bottom spacing. The view is
 * produced through a DataTemplate, so each use builds a fresh copy. Both messages take their
 * visibility from ParentVM properties on whatever binding context the footer is given.
 */
using Daltelor.MCore.ViewModels;
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DirectInvoiceDetailsItemsContentView : ContentView {
		private DirectInvoiceDetailsItemsContentViewModel _viewModel;

		private static View CreateItemsFooterView() {
			var footer = new StackLayout();

			var searchingLayout = new StackLayout {
				Padding = new Thickness(20d)
			};
			searchingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParentVM.IsPageSearching"));

			var loadingLayout = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			loadingLayout.Children.Add(new ActivityIndicator {
				IsRunning = true,
				HeightRequest = 30d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			});
			loadingLayout.Children.Add(new Label {
				Text = "Loading...",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			});
			searchingLayout.Children.Add(loadingLayout);
			footer.Children.Add(searchingLayout);

			var emptyLayout = new StackLayout {
				Padding = new Thickness(20d)
			};
			// This binding is independent of the searching flag, so the loading row and the empty
			// message can both be visible at once.
			emptyLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParentVM.IsItemsEmpty"));
			emptyLayout.Children.Add(new Label {
				Text = "No item found",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			});
			footer.Children.Add(emptyLayout);

			// An empty layout with a fixed 20-unit height adds space at the end of the footer.
			footer.Children.Add(new StackLayout {
				HeightRequest = 20d
			});

			return footer;
		}

		private static DataTemplate CreateItemsFooterTemplate() {
			// The template calls CreateItemsFooterView each time it is instantiated, so every
			// footer gets its own view tree and bindings.
			return new DataTemplate(CreateItemsFooterView);
		}
	}
	
}
