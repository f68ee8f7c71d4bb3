/*
 * Builds, in code, a vertical stack that shows either a spinning loading row or a "No item found"
 * message, followed by a fixed spacer. Each message block's visibility comes from a binding on
 * flags under ParentVM of whatever binding context the returned view inherits.
 */
namespace Daltelor.APSMobile.Portable.Views;

using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Threading.Tasks;
using global::Xamarin.Forms;
using global::Xamarin.Forms.Xaml;

public partial class DeliveryOrderDetailsItemsContentView : ContentView
{
	private sealed class ItemsStatusTemplate
	{
		/// <summary>
		/// Creates a fresh view tree on every call and returns it typed as object.
		/// </summary>
		internal object LoadDataTemplate()
		{
			var container = new StackLayout();

			var searchingLayout = new StackLayout
			{
				Padding = new Thickness(20.0)
			};
			// The two visibility bindings are independent, so both blocks show at once if both
			// flags are true, and neither shows if both are false.
			searchingLayout.SetBinding(VisualElement.IsVisibleProperty, "ParentVM.IsPageSearching");

			var loadingRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			loadingRow.Children.Add(new ActivityIndicator
			{
				IsRunning = true,
				HeightRequest = 30.0,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			});
			loadingRow.Children.Add(new Label
			{
				Text = "Loading...",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			});
			searchingLayout.Children.Add(loadingRow);
			container.Children.Add(searchingLayout);

			var emptyLayout = new StackLayout
			{
				Padding = new Thickness(20.0)
			};
			emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "ParentVM.IsItemsEmpty");
			emptyLayout.Children.Add(new Label
			{
				Text = "No item found",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			});
			container.Children.Add(emptyLayout);

			// Empty 20-unit-high layout that pads space below the message blocks.
			container.Children.Add(new StackLayout
			{
				HeightRequest = 20.0
			});

			return container;
		}
	}
}
