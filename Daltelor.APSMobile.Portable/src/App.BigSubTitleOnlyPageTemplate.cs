/*
 * Builds the page template in code: a root grid whose first row is a colored header bar and whose
 * second row is a ContentPresenter that shows the page's own content. The header's left side holds
 * a back button or a spacer, then a large subtitle. The right side holds optional view, new,
 * filter, cart and save controls. The visibility and command of each control come from bindings
 * that resolve against the header bar's BindingContext, which is taken from the templated page.
 * Every style and converter key read from this.Resources must exist, because a missing key makes
 * the dictionary indexer throw.
 */
namespace Daltelor.APSMobile.Portable
{
    using Telerik.XamarinForms.Input;
    using Telerik.XamarinForms.Primitives;
    using Xamarin.Forms;
    public partial class App : Application
    {

        private View LoadPageTemplateContent()
        {
            // Row 0 is Auto, so the header takes its measured height. Row 1 keeps the default star
            // height and fills the rest of the page.
            var root = new Grid { RowSpacing = 0 };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition());

            var header = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = (Color)this.Resources["PrimaryColor"]
            };
            Grid.SetRow(header, 0);
            // The fixed 56-unit bar row matches the spacer's height of 56. The second, Auto row
            // stays empty here.
            header.RowDefinitions.Add(new RowDefinition { Height = 56 });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var headerBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerBar, 0);
            // The TemplateBinding copies the templated page's BindingContext onto the bar, so the
            // plain paths below, such as "SubTitle", resolve against the object the page is bound
            // to.
            headerBar.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

            var leftSide = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Through the inverted converter, the spacer shows only when IsBackVisible is false.
            // This keeps the title 20 units from the edge when there is no back button. The
            // fallback of false hides the spacer if the binding cannot be resolved.
            var backSpacer = new Label { HeightRequest = 56, WidthRequest = 20 };
            backSpacer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBackVisible", converter: (IValueConverter)this.Resources["InvertedBooleanConverter"]) { FallbackValue = false });
            leftSide.Children.Add(backSpacer);

            // This button shows when IsBackVisible is true, so it and the spacer replace each
            // other.
            leftSide.Children.Add(this.CreateHeaderButton("PageBackButtonStyle", "IsBackVisible", "BackCommand"));

            var titleStack = new StackLayout { Spacing = 0 };
            var titleLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)this.Resources["HeaderTitleStyle"],
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White
            };
            // The title shows SubTitle, not the page Title, and a long subtitle is cut off at the
            // end.
            titleLabel.SetBinding(Label.TextProperty, new Binding("SubTitle"));
            titleStack.Children.Add(titleLabel);
            leftSide.Children.Add(titleStack);
            headerBar.Children.Add(leftSide);

            // EndAndExpand pushes this group to the far end of the horizontal bar, with a 10-unit
            // gap on the right.
            var rightSide = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };

            // Children are laid out left to right in the order they are added here.
            rightSide.Children.Add(this.CreateHeaderButton("PageLinearViewButton", "IsLinearViewVisible", "LinearViewCommand"));
            rightSide.Children.Add(this.CreateHeaderButton("PageGridViewButton", "IsGridViewVisible", "GridViewCommand"));
            rightSide.Children.Add(this.CreateHeaderButton("PageNewButtonStyle", "IsNewVisible", "NewCommand"));

            var filterLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
            filterLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterVisible") { FallbackValue = false });

            var filterButton = new RadButton
            {
                Style = (Style)this.Resources["PageFilterButtonStyle"],
                TextColor = Color.White
            };
            // Bounds of (0,0,1,1) with All flags make the button fill the whole AbsoluteLayout, so
            // the marker added next can sit on top of it.
            AbsoluteLayout.SetLayoutBounds(filterButton, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(filterButton, AbsoluteLayoutFlags.All);
            filterButton.SetBinding(Button.CommandProperty, new Binding("FilterCommand"));
            filterLayout.Children.Add(filterButton);

            var filterAppliedLabel = new Label { Style = (Style)this.Resources["FilterAppliedLabelStyle"] };
            // With PositionProportional, 0.7 and 0.3 place the auto-sized marker right of center
            // and toward the top of the filter button.
            AbsoluteLayout.SetLayoutBounds(filterAppliedLabel, new Rectangle(0.7, 0.3, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(filterAppliedLabel, AbsoluteLayoutFlags.PositionProportional);
            filterAppliedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilterApplied") { FallbackValue = false });
            filterLayout.Children.Add(filterAppliedLabel);
            rightSide.Children.Add(filterLayout);

            var cartLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.CenterAndExpand };
            cartLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCartVisible") { FallbackValue = false });

            var cartButton = new RadButton
            {
                Style = (Style)this.Resources["PageCartButtonStyle"],
                TextColor = Color.White
            };
            AbsoluteLayout.SetLayoutBounds(cartButton, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(cartButton, AbsoluteLayoutFlags.All);
            cartButton.SetBinding(Button.CommandProperty, new Binding("CartCommand"));
            cartLayout.Children.Add(cartButton);

            var cartBadge = new RadBorder { Style = (Style)this.Resources["CartCountBadgeStyle"] };
            AbsoluteLayout.SetLayoutBounds(cartBadge, new Rectangle(0.8, 0.2, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(cartBadge, AbsoluteLayoutFlags.PositionProportional);
            // The badge shows when Cart.IsItemsEmpty is false. Its fallback is true, unlike the
            // other visibility bindings, so it stays visible if the path cannot be resolved. The
            // count label then falls back to "0".
            cartBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("Cart.IsItemsEmpty", converter: (IValueConverter)this.Resources["InvertedBooleanConverter"]) { FallbackValue = true });

            var cartCountLabel = new Label { Style = (Style)this.Resources["CartCountBadgeLabelStyle"] };
            cartCountLabel.SetBinding(Label.TextProperty, new Binding("Cart.ItemCount") { FallbackValue = "0" });
            cartBadge.Content = cartCountLabel;
            cartLayout.Children.Add(cartBadge);
            rightSide.Children.Add(cartLayout);

            rightSide.Children.Add(this.CreateHeaderButton("PageSaveButtonStyle", "IsSaveVisible", "SaveCommand"));

            headerBar.Children.Add(rightSide);
            header.Children.Add(headerBar);
            root.Children.Add(header);

            // The ContentPresenter in row 1 receives the content of the page that uses this
            // template.
            var content = new ContentPresenter { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(content, 1);
            root.Children.Add(content);

            return root;
        }

        /// <summary>
        /// Looks up the style by key. IsVisible is bound to visiblePath with a fallback of false,
        /// so a bound object without that property hides the button. Command is bound to
        /// commandPath.
        /// </summary>
        private RadButton CreateHeaderButton(string styleKey, string visiblePath, string commandPath)
        {
            var button = new RadButton { Style = (Style)this.Resources[styleKey] };
            button.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath) { FallbackValue = false });
            button.SetBinding(Button.CommandProperty, new Binding(commandPath));
            button.TextColor = Color.White;
            return button;
        }
    }
}
