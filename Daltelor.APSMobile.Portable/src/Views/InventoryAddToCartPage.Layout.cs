/*
 * Builds the add-to-cart side popup in code: a background image under a templated content view
 * whose grid holds an entry form, a suggested-price list and a cancel/add button row. The binding
 * context is a new InventoryAddToCartPageViewModel that is handed the page itself, and the entries
 * and buttons bind to its Data fields and commands. Static helpers build the repeated white-box
 * label, numeric entry, quantity button and discount box, each reading styles from application
 * resources. InitializeComponent also stores the page and the list in static fields, so each newly
 * built page replaces them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Daltelor.MCore.Converters;
using Daltelor.MCore.Controls;
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class InventoryAddToCartPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public static Page thisPage;
        public static RadListView lstSuggestedPrice;

        private static T GetResource<T>(string key)
        {
            // Reads from the application-wide dictionary, not the page's own Resources, and the
            // cast fails at runtime if the stored value is not a T.
            return (T)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            thisPage = this;
            Resources = new ResourceDictionary();
            NavigationPage.SetHasNavigationBar(this, false);
            Style = GetResource<Style>("SidePopupPageStyle");
            this.SetBinding(TitleProperty, "Title");
            Animation = new MoveAnimation
            {
                PositionIn = MoveAnimationOptions.Right,
                PositionOut = MoveAnimationOptions.Right
            };
            BindingContext = new InventoryAddToCartPageViewModel
            {
                Title = "Add to Cart",
                ThisPage = this
            };

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var background = new Image
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                Source = ImageSource.FromFile("bg_default.png")
            };
            Grid.SetRow(background, 0);
            rootGrid.Children.Add(background);

            var contentView = new ContentView
            {
                ControlTemplate = GetResource<ControlTemplate>("SidePopUpBigSubtitleContentPageTemplate"),
                Style = GetResource<Style>("PageContentStyle"),
                BackgroundColor = Color.FromHex("#F7F7F7")
            };
            Grid.SetRow(contentView, 0);

            var contentGrid = new Grid { RowSpacing = 0 };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var formStack = new StackLayout { Padding = GetResource<Thickness>("SafeAreaPadding") };
            Grid.SetRow(formStack, 0);

            // Unit price
            var unitPriceGrid = new Grid { ColumnSpacing = 0 };
            unitPriceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            unitPriceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var unitPriceLabel = CreateWhiteBoxLabel("Unit Price");
            unitPriceLabel.FontFamily = GetResource<string>("RegularFont");
            Grid.SetColumn(unitPriceLabel, 0);
            unitPriceGrid.Children.Add(unitPriceLabel);
            var unitPriceEntry = CreateWhiteBoxEntry("Data.decUnitPrice", "Unit Price", 1000000.00m, 2);
            Grid.SetColumn(unitPriceEntry, 1);
            unitPriceGrid.Children.Add(unitPriceEntry);
            formStack.Children.Add(new RadBorder
            {
                Style = GetResource<Style>("WhiteBoxBorderStyle"),
                Content = unitPriceGrid
            });

            // Quantity
            var quantityRow = new Grid();
            quantityRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            quantityRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            quantityRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var quantityGrid = new Grid { ColumnSpacing = 0 };
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var quantityLabel = CreateWhiteBoxLabel("Qty");
            Grid.SetColumn(quantityLabel, 0);
            quantityGrid.Children.Add(quantityLabel);
            var quantityEntry = CreateWhiteBoxEntry("Data.decOrderQty", "Order Quantity", 1000000.00m, 0);
            Grid.SetColumn(quantityEntry, 1);
            quantityGrid.Children.Add(quantityEntry);
            var quantityBorder = new RadBorder
            {
                Style = GetResource<Style>("WhiteBoxBorderStyle"),
                Content = quantityGrid
            };
            Grid.SetColumn(quantityBorder, 0);
            quantityRow.Children.Add(quantityBorder);

            var minusButton = CreateQuantityButton("MinusQtyCommand", "DefaultButtonStyle", "MinusIcon");
            Grid.SetColumn(minusButton, 1);
            quantityRow.Children.Add(minusButton);

            var plusButton = CreateQuantityButton("PlusQtyCommand", "PrimaryButtonStyle", "PlusIcon");
            Grid.SetColumn(plusButton, 2);
            quantityRow.Children.Add(plusButton);
            formStack.Children.Add(quantityRow);

            // Discounts
            var discountRow = new Grid();
            discountRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            discountRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var discount1Border = CreateDiscountBox("Disc.1", "Data.decDiscPercent1", "Discount 1");
            Grid.SetColumn(discount1Border, 0);
            discountRow.Children.Add(discount1Border);
            var discount2Border = CreateDiscountBox("Disc.2", "Data.decDiscPercent2", "Discount 2");
            Grid.SetColumn(discount2Border, 1);
            discountRow.Children.Add(discount2Border);
            formStack.Children.Add(discountRow);

            // Price after discount
            var afterDiscountStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 15, 0, 0)
            };
            afterDiscountStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = "After Discount (U.P.)",
                Style = GetResource<Style>("FormLabelStyle")
            });
            var currencySpan = new Span();
            currencySpan.SetBinding(Span.TextProperty, "charCurrCode");
            var priceSpan = new Span();
            priceSpan.SetBinding(Span.TextProperty, new Binding("Data.UnitPriceAfterDiscount", stringFormat: "{0:N2}"));
            var formattedPrice = new FormattedString();
            formattedPrice.Spans.Add(currencySpan);
            formattedPrice.Spans.Add(new Span { Text = " " });
            formattedPrice.Spans.Add(priceSpan);
            afterDiscountStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = GetResource<Style>("FormValueLabelStyle"),
                FontFamily = GetResource<string>("SemiBoldFont"),
                FormattedText = formattedPrice
            });
            formStack.Children.Add(afterDiscountStack);
            contentGrid.Children.Add(formStack);

            // Suggested prices
            lstSuggestedPrice = new RadListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsPullToRefreshEnabled = true
            };
            Grid.SetRow(lstSuggestedPrice, 1);
            lstSuggestedPrice.SetBinding(RadListView.ItemsSourceProperty, "SuggestedPrices");
            lstSuggestedPrice.RefreshRequested += lstSuggestedPrice_RefreshRequested;
            lstSuggestedPrice.ItemStyle = new ListViewItemStyle
            {
                BorderWidth = 1,
                BorderLocation = Location.Top,
                BorderColor = GetResource<Color>("SeparatorColor")
            };
            // The row is LoadDataTemplate (.xaml.g), the footer CreateSuggestedPricesTemplate.
            lstSuggestedPrice.ItemTemplate = new DataTemplate(LoadDataTemplate);
            lstSuggestedPrice.FooterTemplate = CreateSuggestedPricesTemplate();
            contentGrid.Children.Add(lstSuggestedPrice);

            // Buttons
            var buttonGrid = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                Padding = GetResource<Thickness>("SafeAreaPadding")
            };
            Grid.SetRow(buttonGrid, 2);
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var cancelButton = new RadButton
            {
                Style = GetResource<Style>("DefaultButtonStyle"),
                Text = "CANCEL"
            };
            cancelButton.SetBinding(Button.CommandProperty, "BackCommand");
            Grid.SetColumn(cancelButton, 0);
            buttonGrid.Children.Add(cancelButton);

            var addButton = new RadButton { Style = GetResource<Style>("PrimaryButtonStyle") };
            addButton.SetBinding(Button.TextProperty, new Binding("AddButtonText") { FallbackValue = "ADD" });
            addButton.SetBinding(Button.CommandProperty, "AddToCartCommand");
            Grid.SetColumn(addButton, 1);
            buttonGrid.Children.Add(addButton);
            contentGrid.Children.Add(buttonGrid);

            contentView.Content = contentGrid;
            rootGrid.Children.Add(contentView);
            Content = rootGrid;
        }

        private static Label CreateWhiteBoxLabel(string text)
        {
            return new Label
            {
                Text = text,
                Style = GetResource<Style>("WhiteBoxLabelStyle")
            };
        }

        private static CustomTelerikRadEntry CreateWhiteBoxEntry(string path, string watermark, decimal maxValue, int decimalPlaces)
        {
            var entry = new CustomTelerikRadEntry
            {
                Style = GetResource<Style>("WhiteBoxEntryStyle"),
                Keyboard = Keyboard.Numeric,
                WatermarkText = watermark
            };
            // Two-way binding makes typed values flow back into the view model's Data field.
            entry.SetBinding(RadEntry.TextProperty, path, BindingMode.TwoWay);
            // Unit price and quantity allow up to 1000000.00 (quantity with 0 decimal places);
            // discounts are capped at 99.99 with 2.
            entry.SetValue(CustomTelerikRadEntry.NumericMaxValueProperty, maxValue);
            entry.DecimalPlaces = decimalPlaces;
            return entry;
        }

        private static RadButton CreateQuantityButton(string commandPath, string styleKey, string iconKey)
        {
            var button = new RadButton
            {
                Style = GetResource<Style>(styleKey),
                FontFamily = GetResource<string>("FAProSolidFont"),
                Text = GetResource<string>(iconKey),
                VerticalOptions = LayoutOptions.Center
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            // Width tracks the button's own rendered Height, keeping the minus and plus buttons
            // square.
            button.SetBinding(VisualElement.WidthRequestProperty, new Binding("Height", source: RelativeBindingSource.Self));
            return button;
        }

        private static RadBorder CreateDiscountBox(string labelText, string path, string watermark)
        {
            var grid = new Grid { ColumnSpacing = 0 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var label = CreateWhiteBoxLabel(labelText);
            Grid.SetColumn(label, 0);
            grid.Children.Add(label);

            var entry = CreateWhiteBoxEntry(path, watermark, 99.99m, 2);
            Grid.SetColumn(entry, 1);
            grid.Children.Add(entry);

            // No text is set here, so whatever this label shows comes from WhiteBoxDiscLabelStyle.
            var percentLabel = new Label { Style = GetResource<Style>("WhiteBoxDiscLabelStyle") };
            Grid.SetColumn(percentLabel, 2);
            grid.Children.Add(percentLabel);

            return new RadBorder
            {
                Style = GetResource<Style>("WhiteBoxBorderStyle"),
                Content = grid
            };
        }
    }
}
