/*
 * Builds in code the panel revealed when an item row is swiped: a white strip with a three-column
 * grid whose two fixed 90-unit columns hold duplicate and delete actions, so they sit at the right
 * edge. Each action is a coloured tap target with a caption above an icon glyph. A tap runs a
 * command on the item list's binding context and passes the row's binding context as the
 * parameter.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SalesOrderDetailsItemsContentView : ContentView
    {
        private View CreateItemSwipeContent()
        {
            // The named list is the binding source, so the command paths resolve against the
            // list's context rather than the row item.
            var itemList = FindByName("lvItem");

            var grid = new Grid
            {
                ColumnSpacing = 0d,
                RowSpacing = 0d,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The star column takes the leftover width. On a 360-wide row, the actions take 180
            // and the empty column takes the other 180.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });

            grid.Children.Add(CreateSwipeAction(1, Color.Orange, "BindingContext.DuplicateItemCommand", itemList, "DUPLICATE", "PlusCircleIcon"));
            grid.Children.Add(CreateSwipeAction(2, Color.Crimson, "BindingContext.DeleteItemCommand", itemList, "DELETE", "TrashIcon"));

            var content = new StackLayout { BackgroundColor = Color.White };
            content.Children.Add(grid);
            return content;
        }

        private View CreateSwipeAction(int column, Color backgroundColor, string commandPath, object commandSource, string caption, string iconKey)
        {
            var action = new StackLayout
            {
                BackgroundColor = backgroundColor,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(action, column);

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: commandSource));
            // The "." path binds to the action's inherited binding context, which is the row item.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            action.GestureRecognizers.Add(tap);

            var layout = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
            // There are two equal rows. The caption sits at the bottom of the top row and the icon
            // at the top of the bottom row, so they meet at the centre.
            layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var captionLabel = new Label
            {
                Text = caption,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(captionLabel, 0);
            layout.Children.Add(captionLabel);

            var iconLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontFamily = (string)GetStaticResource("FAProSolidFont"),
                Text = (string)GetStaticResource(iconKey),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(iconLabel, 1);
            layout.Children.Add(iconLabel);

            action.Children.Add(layout);
            return action;
        }

        private object GetStaticResource(string key)
        {
            // Resources local to this view win. The application-wide indexer throws if the key is
            // missing there too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
