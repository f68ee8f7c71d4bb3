/*
 * Builds the grid-mode inventory item cell in code rather than markup: each call to
 * LoadDataTemplate returns a new ListViewTemplateCell whose view tree shows an item image, code
 * and three text lines, a tappable cart row with a count badge and price, and a promo overlay.
 * Styles, fonts and glyphs are fetched by key through FindResource. Elements used as binding
 * sources are located by name through FindReference. Both lookups walk parentValues in order, so
 * it must be filled before LoadDataTemplate runs. Every other binding resolves against the list
 * item that becomes the cell's BindingContext.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Daltelor.MCore.Controls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Daltelor.APSMobile.Portable.Views {
    public partial class InventoryListingPage : ContentPage {
        private sealed partial class GridItemTemplateLoader {
            /// <summary>
            /// Searched front to back by both lookups, and the first match wins, so earlier entries
            /// shadow later ones. FindResource skips entries that are not VisualElements, and
            /// FindReference skips entries that are not BindableObjects.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Every view here is created per call, so cells never share view instances. A missing
            /// resource key or element name throws KeyNotFoundException and aborts building the
            /// whole cell.
            /// </summary>
            internal object LoadDataTemplate() {
                var cell = new ListViewTemplateCell();
                // Gives the cell its own empty name scope, separate from the scopes that
                // FindReference searches.
                NameScope.SetNameScope(cell, new NameScope());

                var itemBorder = new RadBorder {
                    BorderThickness = new Thickness(1),
                    BorderColor = Color.LightGray,
                    BackgroundColor = Color.FromHex("#F5F5F8"),
                    Margin = new Thickness(2)
                };

                // The per-platform value is chosen at runtime when this is assigned to
                // MinimumHeightRequest below: 225 on Android, 500 on iOS.
                var minimumHeight = new OnPlatform<double>();
                minimumHeight.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = 225d });
                minimumHeight.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = 500d });

                var itemLayout = new StackLayout {
                    Spacing = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    MinimumHeightRequest = minimumHeight
                };

                // CacheType.None with a zero duration keeps images out of the FFImageLoading
                // caches, so each image is loaded fresh.
                var itemImage = new CachedImage {
                    Aspect = Aspect.Fill,
                    HeightRequest = 180,
                    CacheType = CacheType.None,
                    CacheDuration = TimeSpan.Zero
                };
                itemImage.SetBinding(CachedImage.SourceProperty, new Binding("ImageSource"));
                // Decodes the image at the rendered size (180 high) instead of full resolution,
                // which limits memory per cell.
                itemImage.DownsampleToViewSize = true;
                itemLayout.Children.Add(itemImage);

                var detailsLayout = new StackLayout { Spacing = 0 };

                var textLayout = new StackLayout {
                    Padding = new Thickness(10, 10, 10, 0),
                    Spacing = 0
                };

                var itemCodeLabel = new Label();
                itemCodeLabel.SetBinding(Label.TextProperty, new Binding("charItemCode"));
                itemCodeLabel.LineBreakMode = LineBreakMode.TailTruncation;
                // A locally set FontSize takes precedence over any font size in this style, so the
                // item code always renders at 16.
                itemCodeLabel.Style = (Style)FindResource("DefaultBoldTextLabelStyle");
                itemCodeLabel.FontSize = 16;
                itemCodeLabel.VerticalTextAlignment = TextAlignment.Start;
                textLayout.Children.Add(itemCodeLabel);

                var displayLine1Label = new Label();
                // The three display lines share one pattern: the subtext style and single-line
                // tail truncation, so long text ends in an ellipsis instead of wrapping and
                // changing the cell height.
                displayLine1Label.SetBinding(Label.TextProperty, new Binding("varMobileGridDisplayLine1"));
                displayLine1Label.LineBreakMode = LineBreakMode.TailTruncation;
                displayLine1Label.Style = (Style)FindResource("DefaultSubTextLabelStyle");
                displayLine1Label.VerticalTextAlignment = TextAlignment.Start;
                textLayout.Children.Add(displayLine1Label);

                var displayLine2Label = new Label();
                displayLine2Label.SetBinding(Label.TextProperty, new Binding("varMobileGridDisplayLine2"));
                displayLine2Label.LineBreakMode = LineBreakMode.TailTruncation;
                displayLine2Label.Style = (Style)FindResource("DefaultSubTextLabelStyle");
                displayLine2Label.VerticalTextAlignment = TextAlignment.Start;
                textLayout.Children.Add(displayLine2Label);

                var displayLine3Label = new Label();
                displayLine3Label.SetBinding(Label.TextProperty, new Binding("varMobileGridDisplayLine3"));
                displayLine3Label.LineBreakMode = LineBreakMode.TailTruncation;
                displayLine3Label.Style = (Style)FindResource("DefaultSubTextLabelStyle");
                displayLine3Label.VerticalTextAlignment = TextAlignment.Start;
                textLayout.Children.Add(displayLine3Label);

                detailsLayout.Children.Add(textLayout);

                var cartLayout = new StackLayout();
                var addToCartTap = new TapGestureRecognizer();
                // The cell's BindingContext is the item, so the command is read from the
                // BindingContext of the element named lstStock. That source is resolved once, when
                // the template is built. The "." parameter passes the tapped item itself to the
                // command.
                addToCartTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AddToCartCommand", source: FindReference("lstStock")));
                addToCartTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                addToCartTap.NumberOfTapsRequired = 1;
                cartLayout.GestureRecognizers.Add(addToCartTap);

                var cartPaddingLayout = new StackLayout { Padding = new Thickness(10) };

                var cartCard = new CardView {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 0, 5, 0),
                    VerticalOptions = LayoutOptions.End,
                    CornerRadius = 5
                };

                var cartRowLayout = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                // Holds either the cart count or a cart icon. Its colours come from
                // CountBadgeStyle unless one of the two triggers below applies.
                var countBadge = new RadBorder();
                countBadge.Style = (Style)FindResource("CountBadgeStyle");
                countBadge.VerticalOptions = LayoutOptions.FillAndExpand;
                countBadge.CornerRadius = new Thickness(5);
                countBadge.WidthRequest = 45;
                countBadge.HeightRequest = 30;

                // When the item's cart count is 0, the badge turns grey.
                var emptyCartTrigger = new DataTrigger(typeof(RadBorder)) {
                    Binding = new Binding("intCountInCart"),
                    Value = "0"
                };
                emptyCartTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#d8d8d8") });
                emptyCartTrigger.Setters.Add(new Setter { Property = RadBorder.BorderColorProperty, Value = Color.FromHex("#d8d8d8") });
                countBadge.Triggers.Add(emptyCartTrigger);

                // Also greys the badge while the page's IsProMode is false. Both triggers set
                // identical colours, so the badge is grey when either condition holds.
                var notProModeTrigger = new DataTrigger(typeof(RadBorder)) {
                    Binding = new Binding("BindingContext.IsProMode", source: FindReference("thisPage")),
                    Value = "false"
                };
                notProModeTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#d8d8d8") });
                notProModeTrigger.Setters.Add(new Setter { Property = RadBorder.BorderColorProperty, Value = Color.FromHex("#d8d8d8") });
                countBadge.Triggers.Add(notProModeTrigger);

                var badgeGrid = new Grid();

                var countLabel = new Label();
                countLabel.Style = (Style)FindResource("CountBadgeLabelStyle");
                // FallbackValue shows "0" when intCountInCart cannot be resolved on the item.
                countLabel.SetBinding(Label.TextProperty, new Binding("intCountInCart", BindingMode.OneWay) { FallbackValue = "0" });
                // Hides the number at count 0. The cart icon trigger below is its mirror, so
                // exactly one of the two overlapping labels in badgeGrid shows. For example, at 3
                // the number is visible and the icon stays hidden.
                var hideCountTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("intCountInCart"),
                    Value = "0"
                };
                hideCountTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                countLabel.Triggers.Add(hideCountTrigger);
                badgeGrid.Children.Add(countLabel);

                var cartIconLabel = new Label();
                cartIconLabel.Style = (Style)FindResource("CountBadgeLabelStyle");
                cartIconLabel.Text = (string)FindResource("ShoppingCartIcon");
                cartIconLabel.FontFamily = (string)FindResource("FAProSolidFont");
                cartIconLabel.TextColor = Color.White;
                // Hidden by default. Only the trigger below reveals it, when the count is 0.
                cartIconLabel.IsVisible = false;
                var showCartIconTrigger = new DataTrigger(typeof(Label)) {
                    Binding = new Binding("intCountInCart"),
                    Value = "0"
                };
                showCartIconTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                cartIconLabel.Triggers.Add(showCartIconTrigger);
                badgeGrid.Children.Add(cartIconLabel);

                countBadge.Content = badgeGrid;
                cartRowLayout.Children.Add(countBadge);

                var unitPriceLabel = new Label();
                // N2 yields two decimals with group separators, e.g. 1234.5 becomes "1,234.50" in
                // a culture that uses a comma separator.
                unitPriceLabel.SetBinding(Label.TextProperty, new Binding("decMobileUnitPrice", stringFormat: "{0:N2}"));
                unitPriceLabel.Style = (Style)FindResource("DefaultTextLabelStyle");
                unitPriceLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                unitPriceLabel.HorizontalTextAlignment = TextAlignment.End;
                unitPriceLabel.VerticalTextAlignment = TextAlignment.Center;
                cartRowLayout.Children.Add(unitPriceLabel);

                cartCard.Content = cartRowLayout;
                cartPaddingLayout.Children.Add(cartCard);
                cartLayout.Children.Add(cartPaddingLayout);
                detailsLayout.Children.Add(cartLayout);
                itemLayout.Children.Add(detailsLayout);
                itemBorder.Content = itemLayout;

                // Both children occupy the same grid cell, so the promo layout, added second,
                // draws on top of the item border.
                var grid = new Grid();
                grid.Children.Add(itemBorder);

                var promoLayout = new StackLayout();
                // The promo banner appears only for items whose bitIsPromo is true.
                promoLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("bitIsPromo"));

                var promoBorder = new RadBorder();
                promoBorder.HorizontalOptions = LayoutOptions.Start;
                promoBorder.Style = (Style)FindResource("PromoMaskRadBorderStyle");
                promoBorder.Content = new Label {
                    Text = "PROMO",
                    TextColor = Color.White
                };
                promoLayout.Children.Add(promoBorder);
                grid.Children.Add(promoLayout);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Returns the first matching key found in a VisualElement's own Resources, in
            /// parentValues order, then falls back to the application resources. For example, a key
            /// present on both the first element and the application returns the element's value.
            /// </summary>
            private object FindResource(string key) {
                foreach (var parent in parentValues) {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // Application.Current is checked for null so that building a cell without a
                // running application reaches the KeyNotFoundException below instead.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                throw new KeyNotFoundException($"Resource '{key}' was not found.");
            }

            /// <summary>
            /// Looks the name up in each BindableObject's name scope. Objects without a scope yield
            /// null through the null-conditional and are skipped. Returns the first element found,
            /// otherwise throws.
            /// </summary>
            private object FindReference(string name) {
                foreach (var parent in parentValues) {
                    if (parent is BindableObject bindable) {
                        var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                throw new KeyNotFoundException($"Element '{name}' was not found.");
            }
        }
    }
}
