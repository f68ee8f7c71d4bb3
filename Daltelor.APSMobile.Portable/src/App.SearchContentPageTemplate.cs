/*
 * Builds in code the visual tree of a page template: a coloured header above a ContentPresenter
 * that shows the page's own content. The header has three rows: a top bar with back button, title
 * and action buttons, an optional subtitle, and a search box with scan, clear and search actions.
 * LoadDataTemplate builds the whole tree and calls CreateHeaderButton, VisibleBinding and
 * FindResource for each button, each visibility flag and each resource lookup. Styles, colours,
 * paddings, converters, fonts and icon text all come from the application's resources by key. The
 * top and subtitle bars take their BindingContext from the templated parent, so the plain Bindings
 * inside them resolve against the page's context.
 */
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {
        private sealed partial class HeaderTemplateLoader
        {
            /// <summary>
            /// Returns the root Grid. Row 0 is the auto-sized header and row 1 is a star row filled
            /// by the ContentPresenter. Casts to value types such as Color and Thickness throw if
            /// FindResource returns null for a missing key; casts to reference types such as Style
            /// only yield null.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var root = new Grid { RowSpacing = 0 };
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // The header's background comes from the PrimaryColor resource. Its rows are a
                // fixed 56-unit top bar, then an auto-sized subtitle row and an auto-sized search
                // row.
                var header = new Grid
                {
                    BackgroundColor = (Color)FindResource("PrimaryColor"),
                    RowSpacing = 0
                };
                Grid.SetRow(header, 0);
                header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(56) });
                header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var topBar = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(topBar, 0);
                // A TemplateBinding on BindingContext hands the templated parent's context to this
                // bar. This is what lets "Title", "BackCommand" and the visibility flags below
                // resolve as plain Bindings.
                topBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

                var leftStack = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };

                // Keeps a 20-unit gap before the title when there is no back button. The inverted
                // converter shows it only when IsBackVisible is false. The "False" fallback hides
                // it when the path cannot be resolved.
                var backSpacer = new Label { HeightRequest = 56, WidthRequest = 20 };
                backSpacer.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsBackVisible", converter: (IValueConverter)FindResource("InvertedBooleanConverter")) { FallbackValue = "False" });
                leftStack.Children.Add(backSpacer);

                // The back button takes the place of the spacer. It is shown by IsBackVisible and
                // runs BackCommand.
                leftStack.Children.Add(CreateHeaderButton("PageBackButtonStyle", "IsBackVisible", "BackCommand"));

                var title = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("HeaderTitleStyle"),
                    TextColor = Color.White
                };
                title.SetBinding(Label.TextProperty, new Binding("Title"));
                leftStack.Children.Add(title);
                topBar.Children.Add(leftStack);

                // EndAndExpand pushes this group to the right edge of the top bar. The 10-unit
                // right margin keeps the last button off the edge.
                var rightStack = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 10, 0)
                };

                // Buttons are laid out left to right in the order they are added. Each one is
                // hidden when its flag is false or cannot be resolved.
                rightStack.Children.Add(CreateHeaderButton("PageUploadButton", "IsUploadVisible", "UploadCommand"));
                rightStack.Children.Add(CreateHeaderButton("PageLinearViewButton", "IsLinearViewVisible", "LinearViewCommand"));
                rightStack.Children.Add(CreateHeaderButton("PageGridViewButton", "IsGridViewVisible", "GridViewCommand"));
                rightStack.Children.Add(CreateHeaderButton("PageNewButtonStyle", "IsNewVisible", "NewCommand"));

                // This wrapper carries the filter's visibility. The button inside is created with
                // a null visibility path, so it has no binding of its own and disappears with the
                // wrapper.
                var filterLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                filterLayout.SetBinding(VisualElement.IsVisibleProperty, VisibleBinding("IsFilterVisible"));

                var filterButton = CreateHeaderButton("PageFilterButtonStyle", null, "FilterCommand");
                // Bounds of (0,0,1,1) with all-proportional flags make the button fill the
                // wrapper. The indicator below is drawn over it at 70% across and 30% down, at its
                // natural size.
                AbsoluteLayout.SetLayoutBounds(filterButton, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(filterButton, AbsoluteLayoutFlags.All);
                filterLayout.Children.Add(filterButton);

                var filterApplied = new Label { Style = (Style)FindResource("FilterAppliedLabelStyle") };
                AbsoluteLayout.SetLayoutBounds(filterApplied, new Rectangle(0.7, 0.3, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(filterApplied, AbsoluteLayoutFlags.PositionProportional);
                filterApplied.SetBinding(VisualElement.IsVisibleProperty, VisibleBinding("IsFilterApplied"));
                filterLayout.Children.Add(filterApplied);
                rightStack.Children.Add(filterLayout);

                var cartLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
                cartLayout.SetBinding(VisualElement.IsVisibleProperty, VisibleBinding("IsCartVisible"));

                // Built like the filter group: the wrapper's IsCartVisible controls both the
                // button and the badge laid over it.
                var cartButton = CreateHeaderButton("PageCartButtonStyle", null, "CartCommand");
                AbsoluteLayout.SetLayoutBounds(cartButton, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(cartButton, AbsoluteLayoutFlags.All);
                cartLayout.Children.Add(cartButton);

                // The inverted converter shows the badge only when Cart.IsItemsEmpty is false. The
                // fallback "True" shows it when Cart cannot be resolved, and the count label then
                // falls back to "0".
                var cartBadge = new RadBorder { Style = (Style)FindResource("CartCountBadgeStyle") };
                AbsoluteLayout.SetLayoutBounds(cartBadge, new Rectangle(0.8, 0.2, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(cartBadge, AbsoluteLayoutFlags.PositionProportional);
                cartBadge.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Cart.IsItemsEmpty", converter: (IValueConverter)FindResource("InvertedBooleanConverter")) { FallbackValue = "True" });

                var cartCount = new Label { Style = (Style)FindResource("CartCountBadgeLabelStyle") };
                cartCount.SetBinding(Label.TextProperty, new Binding("Cart.ItemCount") { FallbackValue = "0" });
                cartBadge.Content = cartCount;
                cartLayout.Children.Add(cartBadge);
                rightStack.Children.Add(cartLayout);

                // Added last, so the Save button sits at the far right of the group.
                rightStack.Children.Add(CreateHeaderButton("PageSaveButtonStyle", "IsSaveVisible", "SaveCommand"));
                topBar.Children.Add(rightStack);
                header.Children.Add(topBar);

                // Side padding comes from the SafeAreaSidePadding resource and is cast to
                // Thickness. It also receives the templated parent's context.
                var subTitleBar = new StackLayout
                {
                    Spacing = 10,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = (Thickness)FindResource("SafeAreaSidePadding")
                };
                Grid.SetRow(subTitleBar, 1);
                subTitleBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

                var subTitle = new Label
                {
                    Margin = new Thickness(0, 10, 0, 10),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("DefaultTextLabelStyle"),
                    TextColor = Color.White
                };
                // Both text and visibility bind through the templated parent's BindingContext,
                // read from SubTitle and IsSubTitleVisible.
                subTitle.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.SubTitle"));
                subTitle.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.IsSubTitleVisible"));
                subTitleBar.Children.Add(subTitle);
                header.Children.Add(subTitleBar);

                var searchBar = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(20, 0, 20, 10),
                    Orientation = StackOrientation.Horizontal
                };
                // This row does not get a BindingContext binding. Every binding inside it
                // therefore uses a TemplateBinding with a "BindingContext." prefix to reach the
                // page's context.
                Grid.SetRow(searchBar, 2);

                var searchBorder = new RadBorder
                {
                    Style = (Style)FindResource("EntryBorderStyle"),
                    IsVisible = true,
                    BorderThickness = new Thickness(1),
                    BorderColor = Color.FromHex("#EBEBEB"),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var searchContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };

                // The scan action is a 40-unit-wide StackLayout made tappable by a gesture
                // recognizer. It is shown by IsScanBarcodeVisible and runs ScanBarcodeCommand.
                var scanButton = new StackLayout
                {
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0
                };
                scanButton.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.IsScanBarcodeVisible"));
                var scanTap = new TapGestureRecognizer();
                scanTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.ScanBarcodeCommand"));
                scanButton.GestureRecognizers.Add(scanTap);

                var scanIcon = new Label
                {
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 18,
                    FontFamily = (string)FindResource("FAProLightFont"),
                    Text = (string)FindResource("BarcodeReadIcon")
                };
                scanButton.Children.Add(scanIcon);

                var scanText = new Label
                {
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 10,
                    Text = "Scan"
                };
                scanButton.Children.Add(scanText);
                searchContent.Children.Add(scanButton);

                var searchEntry = new RadEntry
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = (Style)FindResource("EntryStyle"),
                    WatermarkText = "Search"
                };
                // There are two ways to start a search: finishing input in the entry runs
                // SearchbarCompletedCommand, and tapping the search label further along runs
                // SearchCommand.
                searchEntry.SetBinding(RadEntry.TextProperty, new TemplateBinding("BindingContext.SearchText"));
                searchEntry.SetBinding(RadEntry.CompletedCommandProperty, new TemplateBinding("BindingContext.SearchbarCompletedCommand"));
                searchContent.Children.Add(searchEntry);

                var clearLabel = new Label { Style = (Style)FindResource("WhiteBoxClearLabelStyle") };
                // Visibility is SearchText passed through the NotNullToTrueConverter resource. A
                // tap runs ClearSearchCommand.
                clearLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new TemplateBinding("BindingContext.SearchText", converter: (IValueConverter)FindResource("NotNullToTrueConverter")));
                var clearTap = new TapGestureRecognizer();
                clearTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.ClearSearchCommand"));
                clearLabel.GestureRecognizers.Add(clearTap);
                searchContent.Children.Add(clearLabel);

                var searchLabel = new Label { Style = (Style)FindResource("WhiteBoxSearchLabelStyle") };
                var searchTap = new TapGestureRecognizer();
                searchTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("BindingContext.SearchCommand"));
                searchLabel.GestureRecognizers.Add(searchTap);
                searchContent.Children.Add(searchLabel);

                searchBorder.Content = searchContent;
                searchBar.Children.Add(searchBorder);
                header.Children.Add(searchBar);
                root.Children.Add(header);

                // Fills root row 1 under the header and hosts the content of the page that uses
                // this template.
                var presenter = new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand };
                Grid.SetRow(presenter, 1);
                root.Children.Add(presenter);

                return root;
            }

            /// <summary>
            /// Creates a styled white-text button. A null visibilityPath leaves IsVisible
            /// untouched, so an enclosing layout decides. The command is a plain Binding, so it
            /// resolves against the BindingContext inherited from the top bar. TextColor is set
            /// after Style, so it overrides any text colour the style sets.
            /// </summary>
            private static RadButton CreateHeaderButton(string styleKey, string visibilityPath, string commandPath)
            {
                var button = new RadButton { Style = (Style)FindResource(styleKey) };
                if (visibilityPath != null)
                {
                    button.SetBinding(VisualElement.IsVisibleProperty, VisibleBinding(visibilityPath));
                }
                button.SetBinding(Button.CommandProperty, new Binding(commandPath));
                button.TextColor = Color.White;
                return button;
            }

            /// <summary>
            /// The fallback is the string "False", which the binding converts to a bool. It hides
            /// the element whenever the path cannot be resolved, for example a flag missing from
            /// the page's context.
            /// </summary>
            private static Binding VisibleBinding(string path)
            {
                return new Binding(path) { FallbackValue = "False" };
            }

            /// <summary>
            /// Returns null when there is no current Application, when it has no Resources, or when
            /// the key is absent. In each case value keeps its initial null.
            /// </summary>
            private static object FindResource(string key)
            {
                object value = null;
                Application.Current?.Resources?.TryGetValue(key, out value);
                return value;
            }
        }
    }
}
