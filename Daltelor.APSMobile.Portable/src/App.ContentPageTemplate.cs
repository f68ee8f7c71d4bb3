/*
 * Builds in code the shared page template: a two-row grid with a colored header on top and a
 * ContentPresenter below that shows the page's own content. LoadDataTemplate puts the tree
 * together. CreateHeaderButton makes each white header button and binds its visibility and command
 * by path. FindResource pulls styles, colors, paddings and converters from the running
 * application's resources, so those keys must exist before a template is built. The header rows
 * take the templated page's BindingContext, so their bindings resolve against the page's view
 * model.
 */
using FFImageLoading.Forms;
using MonkeyCache.FileStore;
using System;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {
        /// <summary>
        /// Holds no state, so each LoadDataTemplate call returns a new, independent visual tree.
        /// </summary>
        private sealed class PageHeaderTemplateLoader
        {
            /// <summary>
            /// Returns the root grid typed as object, which matches the Func&lt;object&gt; factory
            /// that Xamarin.Forms templates accept.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new Grid { RowSpacing = 0 };
                // Row 0 sizes to the header. Row 1 is a star row that gives all remaining height
                // to the page content.
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                root.RowDefinitions.Add(new RowDefinition());

                var header = new Grid
                {
                    RowSpacing = 0,
                    BackgroundColor = (Color)FindResource("PrimaryColor")
                };
                Grid.SetRow(header, 0);
                // The action bar gets a fixed 56-unit row. The subtitle row is Auto, so it shrinks
                // when the subtitle is hidden.
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
                header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var bar = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(bar, 0);
                // Copies the templated page's BindingContext onto the bar, so the plain Bindings
                // inside it, such as Title and the commands, resolve against the page's view
                // model.
                bar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

                var left = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var backSpacer = new Label { HeightRequest = 56, WidthRequest = 20 };
                // The inverted converter shows this 20-unit spacer only when IsBackVisible is
                // false. This keeps the title indented when no back button takes the leading slot.
                backSpacer.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBackVisible", converter: (IValueConverter)FindResource("InvertedBooleanConverter")) { FallbackValue = "False" });
                left.Children.Add(backSpacer);

                // Shares the leading slot with the spacer. When IsBackVisible resolves, only one
                // of the two is visible.
                left.Children.Add(CreateHeaderButton("PageBackButtonStyle", "IsBackVisible", "BackCommand"));

                var title = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("HeaderTitleStyle"),
                    TextColor = Color.White
                };
                title.SetBinding(Label.TextProperty, new Binding("Title"));
                left.Children.Add(title);

                bar.Children.Add(left);

                // EndAndExpand pushes this group to the far end of the bar, after the left group
                // has taken its own width.
                var right = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 10, 0)
                };

                // The order of addition sets the left-to-right order: linear view, grid view, new,
                // filter, cart, save.
                right.Children.Add(CreateHeaderButton("PageLinearViewButton", "IsLinearViewVisible", "LinearViewCommand"));
                right.Children.Add(CreateHeaderButton("PageGridViewButton", "IsGridViewVisible", "GridViewCommand"));
                right.Children.Add(CreateHeaderButton("PageNewButtonStyle", "IsNewVisible", "NewCommand"));

                // An AbsoluteLayout lets the filter-applied marker sit on top of the filter
                // button.
                var filter = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                filter.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterVisible") { FallbackValue = "False" });

                var filterButton = new RadButton
                {
                    Style = (Style)FindResource("PageFilterButtonStyle"),
                    TextColor = Color.White
                };
                // Bounds (0,0,1,1) with the All flag stretch the button over the whole layout.
                AbsoluteLayout.SetLayoutBounds(filterButton, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(filterButton, AbsoluteLayoutFlags.All);
                filterButton.SetBinding(Button.CommandProperty, new Binding("FilterCommand"));
                filter.Children.Add(filterButton);

                var filterApplied = new Label { Style = (Style)FindResource("FilterAppliedLabelStyle") };
                // With proportional positioning, x = (layout width − label width) × 0.7. For
                // example, a 48-unit layout and an 8-unit label give (48 − 8) × 0.7 = 28. The
                // marker therefore sits toward the button's upper right.
                AbsoluteLayout.SetLayoutBounds(filterApplied, new Rectangle(0.7, 0.3, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(filterApplied, AbsoluteLayoutFlags.PositionProportional);
                filterApplied.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterApplied") { FallbackValue = "False" });
                filter.Children.Add(filterApplied);

                right.Children.Add(filter);

                var cart = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                cart.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCartVisible") { FallbackValue = "False" });

                var cartButton = new RadButton
                {
                    Style = (Style)FindResource("PageCartButtonStyle"),
                    TextColor = Color.White
                };
                AbsoluteLayout.SetLayoutBounds(cartButton, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(cartButton, AbsoluteLayoutFlags.All);
                cartButton.SetBinding(Button.CommandProperty, new Binding("CartCommand"));
                cart.Children.Add(cartButton);

                var cartBadge = new RadBorder { Style = (Style)FindResource("CartCountBadgeStyle") };
                AbsoluteLayout.SetLayoutBounds(cartBadge, new Rectangle(0.8, 0.2, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(cartBadge, AbsoluteLayoutFlags.PositionProportional);
                // The path goes through the context's Cart object. The inverted converter shows
                // the badge only when the cart is not empty.
                cartBadge.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Cart.IsItemsEmpty", converter: (IValueConverter)FindResource("InvertedBooleanConverter")) { FallbackValue = "False" });

                var cartCount = new Label { Style = (Style)FindResource("CartCountBadgeLabelStyle") };
                // Shows the cart's ItemCount inside the badge. If Cart or ItemCount can't be
                // resolved, the fallback shows 0.
                cartCount.SetBinding(Label.TextProperty, new Binding("Cart.ItemCount") { FallbackValue = "0" });
                cartBadge.Content = cartCount;
                cart.Children.Add(cartBadge);

                right.Children.Add(cart);

                right.Children.Add(CreateHeaderButton("PageSaveButtonStyle", "IsSaveVisible", "SaveCommand"));

                bar.Children.Add(right);
                header.Children.Add(bar);

                var subTitleBar = new StackLayout
                {
                    Spacing = 10,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = (Thickness)FindResource("SafeAreaSidePadding")
                };
                Grid.SetRow(subTitleBar, 1);
                // Copies the page's BindingContext onto the subtitle row, the same way as the top
                // bar.
                subTitleBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

                var subTitle = new Label
                {
                    Margin = new Thickness(0, 0, 0, 10),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("SubTitleLabelStyle"),
                    TextColor = Color.White
                };
                // A TemplateBinding resolves against the templated page itself, so the path first
                // steps into its BindingContext and then reads SubTitle.
                subTitle.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.SubTitle"));
                subTitle.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.IsSubTitleVisible"));
                subTitleBar.Children.Add(subTitle);

                header.Children.Add(subTitleBar);
                root.Children.Add(header);

                // Placed in root row 1, where the page's own Content is shown below the header.
                var presenter = new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand };
                Grid.SetRow(presenter, 1);
                root.Children.Add(presenter);

                return root;
            }

            /// <summary>
            /// Every header button built here is white. It binds IsVisible to visiblePath and
            /// Command to commandPath on the inherited binding context.
            /// </summary>
            private static RadButton CreateHeaderButton(string styleKey, string visiblePath, string commandPath)
            {
                var button = new RadButton
                {
                    Style = (Style)FindResource(styleKey),
                    TextColor = Color.White
                };
                // The binding is given a fallback for when visiblePath can't be resolved on the
                // context.
                button.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath) { FallbackValue = "False" });
                button.SetBinding(Button.CommandProperty, new Binding(commandPath));
                return button;
            }

            private static object FindResource(string key)
            {
                // Needs Application.Current to be set. The ResourceDictionary indexer throws
                // KeyNotFoundException for a missing key, and the callers' casts throw if the
                // value has another type.
                return Application.Current.Resources[key];
            }
        }
    }
}
