/*
 * Builds in code the row cell for the stock list lstStock on the inventory listing page. Each row
 * is a Telerik ListViewTemplateCell with a two-column grid. The left column holds the item code
 * with a promo tag and three text lines. The right column holds a tappable add-to-cart badge with
 * the unit price, and below it an image indicator with a right-aligned text line. Per-item values
 * bind to the row's item. Page-level values (second column width, AddToCartCommand, bitIsPro)
 * reach past the row through source bindings on lstStock or on the page. Every style, color, font
 * and icon is read from Application.Current.Resources while the cell is built, so those keys must
 * already be registered; a missing key makes the dictionary indexer throw KeyNotFoundException.
 */
namespace Daltelor.APSMobile.Portable.Views
{
    using System.Resources;

    using Daltelor.APSMobile.Portable.Helpers;
    using Daltelor.APSMobile.Portable.Resources;
    using Daltelor.APSMobile.Portable.ViewModels;
    using Daltelor.JALDARA.APIModels;
    using Daltelor.MCore.Controls;
    using Daltelor.MCore.Helpers;
    using Daltelor.MCore.Interfaces;
    using Daltelor.MCore.Services;

    using Telerik.XamarinForms.Primitives;

    using Xamarin.Forms;
    using Xamarin.Forms.Markup;
    using Xamarin.Forms.Xaml;

    public partial class InventoryListingPage : ContentPage
    {
        /// <summary>
        /// Each call creates a new cell and view tree, with no caching between calls; only the
        /// styles, colors, fonts and icons read from application resources are shared. lstStock and
        /// the page are captured as binding sources when it runs, so lstStock should already be
        /// assigned before this is called.
        /// </summary>
        protected object LoadDataTemplate()
        {

            // The outer grid has four auto-height rows. Column 0 takes the remaining width. Column
            // 1's width is bound through lstStock to the list's own BindingContext rather than the
            // row item, so every row gets the same second-column width from the page model. The
            // cart area spans rows 0 to 2 of column 1, and the image/right-line grid fills row 3
            // of it.
            return new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell
            {
                View = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 5,
                    Style = (Style)Application.Current.Resources["ListViewItemGridLayoutStyle"],
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = GridLength.Star},
                        new ColumnDefinition().Bind(ColumnDefinition.WidthProperty, "BindingContext.ListView2ndColumnWidth", source: lstStock)
                    },
                    Children =
                    {
                        //item code
                        new StackLayout
                        {
                            // The item code and the PROMO tag share row 0, side by side; the tag
                            // is shown only while the item's bitIsPromo binding is true.
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new Label
                                {
                                    // FillAndExpand lets the code take all width the tag does not
                                    // use, and tail truncation cuts long codes with an ellipsis
                                    // instead of wrapping them into the next row.
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Style = (Style)Application.Current.Resources["ListViewItemBoldLabelLeftStyle"],
                                    LineBreakMode = LineBreakMode.TailTruncation,
                                }.Bind(Label.TextProperty, "charItemCode"),
                                new Telerik.XamarinForms.Primitives.RadBorder
                                {
                                    Style = (Style)Application.Current.Resources["PromoTagRadBorderStyle"],
                                    Content = new Label
                                    {
                                        Text = "PROMO",
                                        FontSize = 8,
                                        TextColor = Color.White,
                                        FontAttributes = FontAttributes.Bold
                                    }
                                }.Bind(VisualElement.IsVisibleProperty, "bitIsPromo")
                            }
                        }.Row(0).Column(0),

                        new Label
                        {
                            LineBreakMode = LineBreakMode.TailTruncation,
                            Style = (Style)Application.Current.Resources["ListViewItemLabelLeftStyle"],
                        }.Bind(Label.TextProperty, "varMobileLeftDisplayLine1").Row(1).Column(0),
                        new Label
                        {
                            LineBreakMode = LineBreakMode.TailTruncation,
                            Style = (Style)Application.Current.Resources["ListViewItemLabelLeftStyle"],
                        }.Bind(Label.TextProperty, "varMobileLeftDisplayLine2").Row(2).Column(0),
                        new Label
                        {
                            LineBreakMode = LineBreakMode.TailTruncation,
                            Style = (Style)Application.Current.Resources["ListViewItemLabelLeftStyle"],
                        }.Bind(Label.TextProperty, "varMobileLeftDisplayLine3").Row(3).Column(0),

                        //add to cart
                        new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            GestureRecognizers =
                            {
                                new TapGestureRecognizer
                                {
                                    // The tap target is the whole stack spanning rows 0 to 2 of
                                    // column 1, not just the badge. The command is looked up on
                                    // lstStock's BindingContext because the row's own context is
                                    // the item. The "." path passes the row item itself as the
                                    // parameter, so the command receives the tapped stock record.
                                    NumberOfTapsRequired = 1,
                                }.Bind(TapGestureRecognizer.CommandProperty,
                                        "BindingContext.AddToCartCommand",
                                        source: lstStock)
                                .Bind(TapGestureRecognizer.CommandParameterProperty, ".")
                            },
                            Children =
                            {
                                new CardView
                                {
                                    // The card lays the count badge and the price next to each
                                    // other, with 5 units of right padding. The price label
                                    // formats decMobileUnitPrice with N2, so 1234.5 shows as
                                    // 1,234.50 under a culture using comma group separators and a
                                    // dot decimal point.
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = new Thickness(0, 0, 5, 0),
                                    CornerRadius = 5,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    Content = new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Orientation = StackOrientation.Horizontal,
                                        Padding = new Thickness(0),
                                        Children =
                                        {
                                            new RadBorder
                                            {
                                                // The badge is a 45 by 30 border drawn with the
                                                // PrimaryColor border on top of its CountBadgeStyle.
                                                // The triggers below switch it to a flat grey fill
                                                // and border in two cases. In every other case the
                                                // style and primary border stay as set here.
                                                Style = (Style)Application.Current.Resources["CountBadgeStyle"],
                                                BorderColor = (Color)Application.Current.Resources["PrimaryColor"],
                                                CornerRadius = new Thickness(5),
                                                HeightRequest = 30,
                                                WidthRequest = 45,
                                                Triggers =
                                                {
                                                    new DataTrigger(targetType: typeof(RadBorder))
                                                    {
                                                        // The first case is per row: it matches when the
                                                        // item's intCountInCart is 0, meaning nothing of
                                                        // this item is in the cart yet.
                                                        Binding = new Binding("intCountInCart"),
                                                        Value = "0",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // Background and border get the same grey, so the
                                                                // badge reads as a plain filled block without a
                                                                // visible outline.
                                                                Property = RadBorder.BackgroundColorProperty,
                                                                Value = Color.FromHex("#d8d8d8")
                                                            },

                                                            new Setter
                                                            {
                                                                Property = RadBorder.BorderColorProperty,
                                                                Value = Color.FromHex("#d8d8d8")
                                                            }
                                                        }
                                                    },

                                                    new DataTrigger(targetType: typeof(RadBorder))
                                                    {
                                                        Binding = new Binding(path: "BindingContext.bitIsPro",
                                                                            source: this),
                                                        Value = "false",
                                                        Setters =
                                                        {
                                                            new Setter
                                                            {
                                                                // The second trigger binds to the page's
                                                                // BindingContext.bitIsPro, not to the item. When
                                                                // that flag is false, every row's badge turns grey
                                                                // whatever its count, and its setters mirror the
                                                                // first trigger so both cases look identical.
                                                                Property = RadBorder.BackgroundColorProperty,
                                                                Value = Color.FromHex("#d8d8d8")
                                                            },

                                                            new Setter
                                                            {
                                                                Property = RadBorder.BorderColorProperty,
                                                                Value = Color.FromHex("#d8d8d8")
                                                            }
                                                        }

                                                    },
                                                },

                                                Content = new Grid
                                                {
                                                    Children =
                                                    {
                                                        new Label
                                                        {
                                                            // Two labels overlap in one grid cell, and for a
                                                            // count bound to the triggers exactly one of them is
                                                            // visible: this one shows the count, and the cart
                                                            // icon label below shows only at zero. Its text
                                                            // falls back to "0" when the intCountInCart binding
                                                            // cannot supply a value.
                                                            Style = (Style)Application.Current.Resources["CountBadgeLabelStyle"],
                                                            Triggers =
                                                            {
                                                                new DataTrigger(targetType: typeof(Label))
                                                                {
                                                                    // A zero count hides the number, leaving room for
                                                                    // the cart icon in the same spot.
                                                                    Binding = new Binding("intCountInCart"),
                                                                    Value = "0",
                                                                    Setters =
                                                                    {
                                                                        new Setter
                                                                        {
                                                                            // When the trigger no longer matches, for example
                                                                            // after the count changes from 0 to 2, the setter is
                                                                            // undone and the label becomes visible again with
                                                                            // the new count.
                                                                            Property = Label.IsVisibleProperty,
                                                                            Value = false
                                                                        }
                                                                    }
                                                                },
                                                            }
                                                        }.Bind(Label.TextProperty,
                                                              "intCountInCart",
                                                              mode: BindingMode.TwoWay,
                                                              fallbackValue: "0"),
                                                        new Label
                                                        {
                                                            Style = (Style)Application.Current.Resources["CountBadgeLabelStyle"],
                                                            Text = (string)Application.Current.Resources["ShoppingCartIcon"],
                                                            FontFamily = Application.Current.Resources["FAProSolidFont"].ToString(),
                                                            TextColor = new Color(1,1,1,1),
                                                            IsVisible = false,
                                                            Triggers =
                                                            {
                                                                new DataTrigger(targetType: typeof(Label))
                                                                {
                                                                    // The icon label starts hidden and appears only
                                                                    // while intCountInCart matches 0, so an empty cart
                                                                    // shows a white cart glyph in the grey badge instead
                                                                    // of a number.
                                                                    Binding = new Binding("intCountInCart"),
                                                                    Value = "0",
                                                                    Setters =
                                                                    {
                                                                        new Setter
                                                                        {
                                                                            // This is the mirror of the count label's setter:
                                                                            // the same condition turns this label on where that
                                                                            // one turns off.
                                                                            Property = Label.IsVisibleProperty,
                                                                            Value = true
                                                                        }
                                                                    }
                                                                },
                                                            }
                                                        },
                                                    }

                                                }
                                            },

                                            //selling price
                                            new Label
                                            {
                                                Style = (Style)Application.Current.Resources["UnitPriceStyle"],
                                            }.Bind(Label.TextProperty, "decMobileUnitPrice",
                                                    stringFormat: "{0:N2}"),
                                        }
                                    }
                                }
                            }
                        }.Row(0).Column(1).RowSpan(3),

                        new Grid
                        {
                            ColumnSpacing = 0,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition {Width = GridLength.Star},
                                new ColumnDefinition {Width = new GridLength(3, GridUnitType.Star)}
                            },
                            RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Star }
                            },
                            Children =
                            {
                                new Label
                                {
                                    // The inner grid splits column 1's width 1:3 with no spacing,
                                    // so a 200-unit-wide column gives 50 units to the image
                                    // indicator and 150 to the right-aligned text. The indicator
                                    // label uses the regular icon font and starts with empty text,
                                    // so it takes up its quarter but draws nothing.
                                    Style = (Style)Application.Current.Resources["DefaultSubTextLabelStyle"],
                                    FontFamily = Application.Current.Resources["FAProRegularFont"].ToString(),
                                    VerticalTextAlignment = TextAlignment.Center,
                                    Text = "",
                                    Triggers =
                                    {
                                        new DataTrigger(targetType: typeof(Label))
                                        {
                                            // The indicator only gets content when the item's
                                            // blnContainImg matches "True", which is the same text
                                            // a true bool gives from ToString.
                                            Binding = new Binding("blnContainImg"),
                                            Value = "True",
                                            Setters =
                                            {
                                                new Setter
                                                {
                                                    // The ImagesIcon resource is applied as the label's
                                                    // text without a cast, so it is expected to be a
                                                    // glyph string rendered in the FAProRegularFont
                                                    // family set above. When the trigger stops matching,
                                                    // the text returns to empty.
                                                    Property = Label.TextProperty,
                                                    Value = Application.Current.Resources["ImagesIcon"]
                                                }
                                            }
                                        },
                                    }
                                }.Row(0).Column(0),
                                new Label
                                {
                                    Style = (Style)Application.Current.Resources["DefaultSubTextLabelStyle"],
                                    HorizontalTextAlignment = TextAlignment.End,
                                    VerticalTextAlignment = TextAlignment.Center,
                                }.Bind(Label.TextProperty, "varMobileRightDisplayLine1").Row(0).Column(1)
                            }
                        }.Row(3).Column(1),
                    }
                }
            };
        }
    }
}
