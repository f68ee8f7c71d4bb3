/*
 * Builds the swipe-reveal delete row for the item list: a white panel whose right-hand 70-unit
 * column shows "DELETE" above a trash icon. Tapping that column runs DeleteItemCommand from the
 * list's binding context, passing the row's own item. Fonts, icon text and padding come from
 * resources, looked up first on this view and then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval.Details.Elements
{
    public partial class NetworkApprovalDetailsItemsContentView : ContentView
    {
        /// <summary>
        /// A key missing from both dictionaries is not caught here, so the application indexer's
        /// lookup failure surfaces to the caller.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        private DataTemplate CreateDeleteSwipeTemplate()
        {
            // The factory runs each time a row is created, so every row gets its own recognizer
            // and labels.
            return new DataTemplate(() =>
            {
                var deleteTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // Sourcing from lvItem reaches the list's view model; the row's own context is
                // just the item.
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.DeleteItemCommand", source: lvItem));
                // "." passes the row's item itself as the command parameter.
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var deleteLabel = new Label
                {
                    Text = "DELETE",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.Crimson,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End
                };
                // With two equal star rows, the bottom-aligned text and top-aligned icon meet at
                // the middle.
                Grid.SetRow(deleteLabel, 0);

                var trashLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    FontFamily = (string)FindStaticResource("FAProSolidFont"),
                    BackgroundColor = Color.White,
                    Text = (string)FindStaticResource("TrashIcon"),
                    TextColor = Color.Crimson,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(trashLabel, 1);

                var deleteGrid = new Grid();
                deleteGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                deleteGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                deleteGrid.Children.Add(deleteLabel);
                deleteGrid.Children.Add(trashLabel);

                var deleteStack = new StackLayout();
                // Column 1 is the fixed 70-unit column; the empty star column 0 pushes it to the
                // right edge.
                Grid.SetColumn(deleteStack, 1);
                // Placing the tap on the stack makes the whole column tappable, not just the
                // labels.
                deleteStack.GestureRecognizers.Add(deleteTap);
                deleteStack.Children.Add(deleteGrid);

                var swipeGrid = new Grid
                {
                    Padding = new Thickness(10d, 0d),
                    ColumnSpacing = 0d,
                    RowSpacing = 0d,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                swipeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                swipeGrid.Children.Add(deleteStack);

                var root = new StackLayout
                {
                    Padding = (Thickness)FindStaticResource("SafeAreaSidePadding"),
                    BackgroundColor = Color.White
                };
                root.Children.Add(swipeGrid);

                return root;
            });
        }
    }
}
