/*
 * Builds a page control template in code. The result is a two-row grid: the top row is a
 * horizontal toolbar, and the bottom row shows the page's own content. The grid takes the
 * templated page's BindingContext, so every toolbar element binds to that page's view model: the
 * title, the Is…Visible flags and the matching commands. Styles and converters are looked up by
 * key in the application-wide resources, so those resources must be loaded before LoadDataTemplate
 * runs. Each call creates a new, independent element tree.
 */
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {
        private sealed partial class FrontPageTemplateLoader
        {
            /// <summary>
            /// Reads a resource by key from Application.Current.Resources and casts it to T. A
            /// missing key, or a resource of a different type, makes the call throw rather than
            /// return null.
            /// </summary>
            private static T FindResource<T>(string key)
            {
                return (T)Application.Current.Resources[key];
            }

            /// <summary>
            /// Builds and returns the root grid as object. Each call constructs every element
            /// again, so no view is shared between pages that use the template.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Grid grid = new Grid { RowSpacing = 0 };
                // Forwards the templated parent's BindingContext to the grid. The plain Bindings
                // below inherit it, so paths like "Title" resolve against the page's view model
                // instead of the template's own empty context.
                grid.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));
                // Row 0 sizes to the toolbar's height. Row 1 keeps the default star height and
                // fills all remaining space.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition());

                StackLayout toolbar = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(toolbar, 0);
                // The view model sets the toolbar height through ToolbarHeight. The FillAndExpand
                // option lets the toolbar stretch vertically within that height.
                toolbar.SetBinding(VisualElement.HeightRequestProperty, new Binding("ToolbarHeight"));

                // A fixed 20-wide spacer. Through the inverted converter it is visible exactly
                // when IsBackVisible is false, so the title keeps a left inset whenever the back
                // button is hidden.
                Label backSpacer = new Label { HeightRequest = 56, WidthRequest = 20 };
                backSpacer.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBackVisible", converter: FindResource<IValueConverter>("InvertedBooleanConverter")) { FallbackValue = "False" });
                toolbar.Children.Add(backSpacer);

                RadButton backButton = new RadButton
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Style = FindResource<Style>("PageBackButtonStyle")
                };
                // Shows the back button under the opposite condition to the spacer above, so at
                // most one of them takes space beside the title.
                backButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBackVisible") { FallbackValue = "False" });
                backButton.SetBinding(Button.CommandProperty, new Binding("BackCommand"));
                toolbar.Children.Add(backButton);

                StackLayout titleContainer = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                StackLayout titleRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // The optional title icon. Its source goes through ImageSourceConverter, so
                // TitleIcon can be a value that converter understands rather than an ImageSource.
                Image titleIcon = new Image { VerticalOptions = LayoutOptions.Center };
                titleIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTitleIconVisible") { FallbackValue = "False" });
                titleIcon.SetBinding(Image.SourceProperty,
                    new Binding("TitleIcon", converter: FindResource<IValueConverter>("ImageSourceConverter")));
                titleRow.Children.Add(titleIcon);

                Label titleLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = FindResource<Style>("HeaderTitleStyle")
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                titleLabel.SetBinding(Label.FontSizeProperty, new Binding("TitleFontSize"));
                // Keeps the title on a single line instead of letting a long title grow the
                // toolbar's height.
                titleLabel.LineBreakMode = LineBreakMode.NoWrap;
                titleRow.Children.Add(titleLabel);

                titleContainer.Children.Add(titleRow);
                toolbar.Children.Add(titleContainer);

                // EndAndExpand pushes this button group to the right edge. The 10-unit right
                // margin keeps the last button off the screen edge.
                StackLayout actions = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 10, 0)
                };

                RadButton linearViewButton = new RadButton { Style = FindResource<Style>("PageLinearViewButton") };
                linearViewButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinearViewVisible") { FallbackValue = "False" });
                linearViewButton.SetBinding(Button.CommandProperty, new Binding("LinearViewCommand"));
                actions.Children.Add(linearViewButton);

                RadButton gridViewButton = new RadButton { Style = FindResource<Style>("PageGridViewButton") };
                gridViewButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGridViewVisible") { FallbackValue = "False" });
                gridViewButton.SetBinding(Button.CommandProperty, new Binding("GridViewCommand"));
                actions.Children.Add(gridViewButton);

                RadButton newButton = new RadButton { Style = FindResource<Style>("PageNewButtonStyle") };
                newButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewVisible") { FallbackValue = "False" });
                newButton.SetBinding(Button.CommandProperty, new Binding("NewCommand"));
                actions.Children.Add(newButton);

                // An AbsoluteLayout is used so the applied-filter indicator can sit on top of the
                // filter button. The whole group is hidden when IsFilterVisible is false.
                AbsoluteLayout filterLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                filterLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterVisible") { FallbackValue = "False" });

                RadButton filterButton = new RadButton { Style = FindResource<Style>("PageFilterButtonStyle") };
                // Bounds (0,0,1,1) with the All flag treat every value as a proportion, so the
                // button fills the whole layout.
                AbsoluteLayout.SetLayoutBounds(filterButton, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(filterButton, AbsoluteLayoutFlags.All);
                filterButton.SetBinding(Button.CommandProperty, new Binding("FilterCommand"));
                filterLayout.Children.Add(filterButton);

                Label filterAppliedLabel = new Label { Style = FindResource<Style>("FilterAppliedLabelStyle") };
                // With PositionProportional, the indicator is placed at 70% across and 30% down.
                // The width and height of -1 let it size itself.
                AbsoluteLayout.SetLayoutBounds(filterAppliedLabel, new Rectangle(0.7, 0.3, -1, -1));
                AbsoluteLayout.SetLayoutFlags(filterAppliedLabel, AbsoluteLayoutFlags.PositionProportional);
                filterAppliedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterApplied") { FallbackValue = "False" });
                filterLayout.Children.Add(filterAppliedLabel);

                actions.Children.Add(filterLayout);

                AbsoluteLayout cartLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                cartLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCartVisible") { FallbackValue = "False" });

                RadButton cartButton = new RadButton { Style = FindResource<Style>("PageCartButtonStyle") };
                AbsoluteLayout.SetLayoutBounds(cartButton, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(cartButton, AbsoluteLayoutFlags.All);
                cartButton.SetBinding(Button.CommandProperty, new Binding("CartCommand"));
                cartLayout.Children.Add(cartButton);

                RadBorder cartBadge = new RadBorder { Style = FindResource<Style>("CartCountBadgeStyle") };
                // The badge overlays the cart button near its upper-right corner: 80% across and
                // 20% down, sized to its content.
                AbsoluteLayout.SetLayoutBounds(cartBadge, new Rectangle(0.8, 0.2, -1, -1));
                AbsoluteLayout.SetLayoutFlags(cartBadge, AbsoluteLayoutFlags.PositionProportional);
                // The badge shows only when Cart.IsItemsEmpty is false, so an empty cart shows no
                // count.
                cartBadge.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Cart.IsItemsEmpty", converter: FindResource<IValueConverter>("InvertedBooleanConverter")) { FallbackValue = "True" });

                Label cartCountLabel = new Label { Style = FindResource<Style>("CartCountBadgeLabelStyle") };
                // Shows the cart's item count. The badge label falls back to "0" when the
                // Cart.ItemCount path cannot be resolved.
                cartCountLabel.SetBinding(Label.TextProperty, new Binding("Cart.ItemCount") { FallbackValue = "0" });
                cartBadge.Content = cartCountLabel;
                cartLayout.Children.Add(cartBadge);

                actions.Children.Add(cartLayout);

                RadButton saveButton = new RadButton { Style = FindResource<Style>("PageSaveButtonStyle") };
                saveButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSaveVisible") { FallbackValue = "False" });
                saveButton.SetBinding(Button.CommandProperty, new Binding("SaveCommand"));
                actions.Children.Add(saveButton);

                toolbar.Children.Add(actions);
                grid.Children.Add(toolbar);

                // The ContentPresenter in row 1 renders the templated page's Content. Without it,
                // the page would show only the toolbar.
                ContentPresenter contentPresenter = new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand };
                Grid.SetRow(contentPresenter, 1);
                grid.Children.Add(contentPresenter);

                return grid;
            }
        }
    }
}
