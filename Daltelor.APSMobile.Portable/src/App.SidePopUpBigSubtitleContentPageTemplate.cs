/*
 * Builds in code the visual tree for a templated page: a two-row grid whose top row is a colored
 * header and whose bottom row shows the page's own content through a ContentPresenter. The header
 * holds a title and subtitle stack, a row of action buttons (new, filter, cart, save, back) and an
 * optional second subtitle line. Template bindings copy the templated page's BindingContext onto
 * the header parts, so the plain bindings inside them resolve against the page's view model, which
 * should expose names such as Title, NewCommand or Cart.ItemCount. Styles, colors, a converter and
 * padding are read by key from Application.Current.Resources, so those keys must be registered
 * before this runs, or the indexer throws.
 */
using System;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable
{
    // DataTemplates
    public partial class App : Application
    {
        /// <summary>
        /// Each call creates new controls, so one returned tree cannot be shared by two pages; the
        /// result is typed as object and callers must cast or wrap it.
        /// </summary>
        internal object LoadSidePopUpBigSubtitleTemplate()
        {
            var titleLabel = new Label
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)Application.Current.Resources["SubTitleLabelStyle"],
                FontSize = 12,
                TextColor = Color.White
            };
            // Resolves against the header's BindingContext, which is set from the templated page
            // further down, not against the template's own context.
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));

            var subTitleLabel = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Style = (Style)Application.Current.Resources["HeaderTitleStyle"],
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 20,
                TextColor = Color.White
            };
            subTitleLabel.SetBinding(Label.TextProperty, new Binding("SubTitle"));

            var newButton = new RadButton
            {
                Style = (Style)Application.Current.Resources["PageNewButtonStyle"],
                TextColor = Color.White
            };
            // The fallback keeps the button hidden when IsNewVisible cannot be resolved, for
            // example when the view model lacks that property.
            newButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNewVisible") { FallbackValue = "False" });
            newButton.SetBinding(Button.CommandProperty, new Binding("NewCommand"));

            var filterButton = new RadButton
            {
                Style = (Style)Application.Current.Resources["PageFilterButtonStyle"],
                TextColor = Color.White
            };
            // Bounds of 0,0,1,1 with all-proportional flags make the button fill its
            // AbsoluteLayout, so the indicator label added next can sit on top of it.
            AbsoluteLayout.SetLayoutBounds(filterButton, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(filterButton, AbsoluteLayoutFlags.All);
            filterButton.SetBinding(Button.CommandProperty, new Binding("FilterCommand"));

            var filterAppliedLabel = new Label
            {
                Style = (Style)Application.Current.Resources["FilterAppliedLabelStyle"]
            };
            // Size -1,-1 means the label sizes itself; the proportional position is applied to the
            // free space, so in a 48-wide layout with an 8-wide label x is (48 - 8) * 0.7 = 28.
            AbsoluteLayout.SetLayoutBounds(filterAppliedLabel, new Rectangle(0.7, 0.3, -1, -1));
            AbsoluteLayout.SetLayoutFlags(filterAppliedLabel, AbsoluteLayoutFlags.PositionProportional);
            filterAppliedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterApplied") { FallbackValue = "False" });

            var filterLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    filterButton,
                    filterAppliedLabel
                }
            };
            // Hides the whole filter group, button and indicator together, unless IsFilterVisible
            // is true.
            filterLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterVisible") { FallbackValue = "False" });

            var cartButton = new RadButton
            {
                Style = (Style)Application.Current.Resources["PageCartButtonStyle"],
                TextColor = Color.White
            };
            AbsoluteLayout.SetLayoutBounds(cartButton, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(cartButton, AbsoluteLayoutFlags.All);
            cartButton.SetBinding(Button.CommandProperty, new Binding("CartCommand"));

            var cartCountLabel = new Label
            {
                Style = (Style)Application.Current.Resources["CartCountBadgeLabelStyle"]
            };
            // Shows "0" when the Cart.ItemCount path cannot be resolved, such as when Cart is
            // null.
            cartCountLabel.SetBinding(Label.TextProperty, new Binding("Cart.ItemCount") { FallbackValue = "0" });

            var cartCountBadge = new RadBorder
            {
                Style = (Style)Application.Current.Resources["CartCountBadgeStyle"],
                Content = cartCountLabel
            };
            AbsoluteLayout.SetLayoutBounds(cartCountBadge, new Rectangle(0.8, 0.2, -1, -1));
            AbsoluteLayout.SetLayoutFlags(cartCountBadge, AbsoluteLayoutFlags.PositionProportional);
            // Visibility is the inverse of Cart.IsItemsEmpty; unlike the other visibility bindings
            // the fallback here is True, so an unresolved Cart leaves the badge shown with the
            // label's fallback text of 0.
            cartCountBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("Cart.IsItemsEmpty", converter: (IValueConverter)Application.Current.Resources["InvertedBooleanConverter"]) { FallbackValue = "True" });

            var cartLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    cartButton,
                    cartCountBadge
                }
            };
            cartLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCartVisible") { FallbackValue = "False" });

            var saveButton = new RadButton
            {
                Style = (Style)Application.Current.Resources["PageSaveButtonStyle"],
                TextColor = Color.White
            };
            saveButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSaveVisible") { FallbackValue = "False" });
            saveButton.SetBinding(Button.CommandProperty, new Binding("SaveCommand"));

            // Visible with no binding on IsVisible, so every page using this template gets a back
            // button.
            var backButton = new RadButton
            {
                Style = (Style)Application.Current.Resources["PageRightBackButtonStyle"],
                IsVisible = true,
                TextColor = Color.White
            };
            backButton.SetBinding(Button.CommandProperty, new Binding("BackCommand"));

            // Children order sets the left-to-right order of the actions; EndAndExpand pushes the
            // group to the right edge, and the 10-unit right margin keeps it off that edge.
            var actionsLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 10, 0),
                Children =
                {
                    newButton,
                    filterLayout,
                    cartLayout,
                    saveButton,
                    backButton
                }
            };

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        // An empty label used as a 20-wide left spacer; its height matches the
                        // 56-unit header row.
                        HeightRequest = 56,
                        WidthRequest = 20
                    },
                    new StackLayout
                    {
                        Spacing = 0,
                        Children =
                        {
                            titleLabel,
                            subTitleLabel
                        }
                    },
                    actionsLayout
                }
            };
            Grid.SetRow(headerLayout, 0);
            // Without this the bindings on the title labels and buttons would look for their paths
            // on the template's own context instead of the page's view model.
            headerLayout.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

            var subTitleBarLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)Application.Current.Resources["DefaultTextLabelStyle"],
                TextColor = Color.White,
                FontSize = 17
            };
            // Binds the same SubTitle that the header's subtitle label shows, as a separate
            // smaller line that appears only when IsSubTitleVisible is true.
            subTitleBarLabel.SetBinding(Label.TextProperty, new TemplateBinding("BindingContext.SubTitle"));
            subTitleBarLabel.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("BindingContext.IsSubTitleVisible"));

            var subTitleBar = new StackLayout
            {
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = (Thickness)Application.Current.Resources["SafeAreaSidePadding"],
                Children =
                {
                    subTitleBarLabel
                }
            };
            Grid.SetRow(subTitleBar, 1);
            // The label inside already uses template bindings, so this context matters only for
            // anything added to this bar with plain bindings.
            subTitleBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

            var headerGrid = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        // Fixed header row height; the spacer label above is 56 tall to match.
                        Height = 56
                    },
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    }
                },
                Children =
                {
                    headerLayout,
                    subTitleBar
                }
            };
            Grid.SetRow(headerGrid, 0);

            // Shows the Content of the page that uses this template; FillAndExpand lets it take
            // all of the lower row.
            var contentPresenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentPresenter, 1);

            return new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        // The header row sizes to its content, 56 plus the subtitle bar when
                        // visible, and the default star row below takes the remaining height.
                        Height = GridLength.Auto
                    },
                    new RowDefinition()
                },
                Children =
                {
                    headerGrid,
                    contentPresenter
                }
            };
        }
    }
}
