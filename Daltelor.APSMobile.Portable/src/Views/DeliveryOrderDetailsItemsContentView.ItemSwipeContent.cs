/*
 * Builds the panel that a swipe reveals behind an item row. A white root holds a three-column grid
 * whose star column stays empty and whose two 90-unit columns hold an orange duplicate tile and a
 * crimson delete tile. Each tile reacts to a single tap by running a command found on lvItem's
 * binding context, and it shows a caption above an icon glyph read from resources.
 */
namespace Daltelor.APSMobile.Portable.Views
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class DeliveryOrderDetailsItemsContentView : ContentView
	{
		private View LoadItemSwipeContent()
		{
			var actionsGrid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			// The star column takes the leftover width, which pushes both fixed tiles to the right
			// edge; on a 300-wide row it gets 120.
			actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
			actionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });

			actionsGrid.Children.Add(CreateSwipeAction(1, Color.Orange, "BindingContext.DuplicateItemCommand", "DUPLICATE", "PlusCircleIcon"));
			actionsGrid.Children.Add(CreateSwipeAction(2, Color.Crimson, "BindingContext.DeleteItemCommand", "DELETE", "TrashIcon"));

			var root = new StackLayout { BackgroundColor = Color.White };
			root.Children.Add(actionsGrid);
			return root;
		}

		private View CreateSwipeAction(int column, Color backgroundColor, string commandPath, string caption, string iconKey)
		{
			var action = new StackLayout
			{
				BackgroundColor = backgroundColor,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetColumn(action, column);

			var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			// The command path is resolved against lvItem, so the command comes from the list's
			// binding context and not from the row item.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: lvItem));
			// The "." path binds the parameter to the tile's inherited binding context, which is
			// the row's item.
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			action.GestureRecognizers.Add(tap);

			var content = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
			content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var captionLabel = new Label
			{
				Text = caption,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.White,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.End
			};
			Grid.SetRow(captionLabel, 0);
			content.Children.Add(captionLabel);

			var iconLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				FontFamily = GetResourceString("FAProSolidFont"),
				Text = GetResourceString(iconKey),
				TextColor = Color.White,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start
			};
			Grid.SetRow(iconLabel, 1);
			content.Children.Add(iconLabel);

			action.Children.Add(content);
			return action;
		}

		private string GetResourceString(string key)
		{
			// Resources on this view are checked first, and application-wide resources are used
			// only when the key is not found here.
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return (string)value;
			}

			return (string)Application.Current.Resources[key];
		}
	}
}
