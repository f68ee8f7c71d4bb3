/*
 * Builds, in code, the row template for a Telerik list of cash-sale line items. LoadItemTemplate
 * creates a ListViewTemplateCell whose grid has two columns. The left column stacks the item code,
 * description, model and brand. The right column holds a tappable frame with the quantity badge
 * and unit price, and below it a nested grid of two discount percentages and the nett amount. Row
 * bindings resolve against each item. The second column width and the edit command bind through
 * lvItem's BindingContext instead. Each style is fetched by key through FindStaticResource, which
 * prefers this view's own resources over the application's.
 */
using Daltelor.MCore.Controls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CashSalesDetailsItemsContentView : ContentView
    {
        /// <summary>
        /// Returns a newly built cell typed as object. Bindings without an explicit source read
        /// from the row item that the list view sets as the cell's context.
        /// </summary>
        private object LoadItemTemplate()
        {
            var cell = new ListViewTemplateCell();

            var itemLayout = new StackLayout
            {
                Style = (Style)FindStaticResource("ListViewItemLayoutStyle")
            };

            var itemGrid = new Grid
            {
                RowSpacing = 2,
                ColumnSpacing = 5
            };
            // There are four auto-height rows, one per left-column label. Column 1 uses row 0 for
            // the edit frame, and rows 1 to 3 for the discount grid through its row span.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The width is bound rather than fixed. The binding uses lvItem as its source because
            // the cell's own context is the row item, not the view model that owns
            // ListView2ndColumnWidth. Every row shares that one value, and the star column takes
            // whatever width is left.
            var secondColumn = new ColumnDefinition();
            secondColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ListView2ndColumnWidth", source: lvItem));
            itemGrid.ColumnDefinitions.Add(secondColumn);

            var itemCodeLabel = new Label();
            Grid.SetRow(itemCodeLabel, 0);
            Grid.SetColumn(itemCodeLabel, 0);
            // Tail truncation keeps each label to one line, so long codes or descriptions cannot
            // make rows taller than the four auto rows.
            itemCodeLabel.SetBinding(Label.TextProperty, new Binding("charItemCode"));
            itemCodeLabel.LineBreakMode = LineBreakMode.TailTruncation;
            itemCodeLabel.Style = (Style)FindStaticResource("DefaultBoldTextLabelStyle");
            itemCodeLabel.FontSize = 16;
            itemCodeLabel.VerticalTextAlignment = TextAlignment.Center;
            itemGrid.Children.Add(itemCodeLabel);

            var descriptionLabel = new Label();
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumn(descriptionLabel, 0);
            // The format only adds a prefix. For example, a varDesc of "Widget" displays as "D:
            // Widget". The model and brand labels below follow the same pattern with "M: " and "B:
            // ".
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("varDesc", stringFormat: "D: {0}"));
            descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
            descriptionLabel.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            itemGrid.Children.Add(descriptionLabel);

            var modelLabel = new Label();
            Grid.SetRow(modelLabel, 2);
            Grid.SetColumn(modelLabel, 0);
            modelLabel.SetBinding(Label.TextProperty, new Binding("varModel", stringFormat: "M: {0}"));
            modelLabel.LineBreakMode = LineBreakMode.TailTruncation;
            modelLabel.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            itemGrid.Children.Add(modelLabel);

            var brandLabel = new Label();
            Grid.SetRow(brandLabel, 3);
            Grid.SetColumn(brandLabel, 0);
            brandLabel.SetBinding(Label.TextProperty, new Binding("varBrandNm", stringFormat: "B: {0}"));
            brandLabel.LineBreakMode = LineBreakMode.TailTruncation;
            brandLabel.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            itemGrid.Children.Add(brandLabel);

            var editFrame = new Frame
            {
                HeightRequest = 28,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 8, 0),
                CornerRadius = 10,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(editFrame, 0);
            Grid.SetColumn(editFrame, 1);

            // A tap anywhere on the frame, whether on the badge or the price, runs the view
            // model's EditItemCommand. The binding path "." passes the whole row item as the
            // command parameter, so the command knows which line was tapped.
            var editTap = new TapGestureRecognizer();
            editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditItemCommand", source: lvItem));
            editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            editTap.NumberOfTapsRequired = 1;
            editFrame.GestureRecognizers.Add(editTap);

            var priceLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0)
            };

            var quantityBadge = new RadBorder
            {
                Style = (Style)FindStaticResource("CountBadgeStyle"),
                CornerRadius = new Thickness(10),
                WidthRequest = 45,
                Margin = new Thickness(0)
            };

            var quantityLabel = new Label
            {
                Style = (Style)FindStaticResource("CountBadgeLabelStyle")
            };
            // F0 shows the quantity with no decimals, so 12.00 displays as "12". FallbackValue
            // supplies "0" when the decOrderQty path cannot be resolved on the item.
            quantityLabel.SetBinding(Label.TextProperty, new Binding("decOrderQty", stringFormat: "{0:F0}") { FallbackValue = "0" });
            quantityBadge.Content = quantityLabel;
            priceLayout.Children.Add(quantityBadge);

            var unitPriceLabel = new Label();
            // N2 applies the current culture's group separators and two decimals. For example,
            // 1234.5 shows as "1,234.50" under an English (US) culture.
            unitPriceLabel.SetBinding(Label.TextProperty, new Binding("decUnitPrice", stringFormat: "{0:N2}"));
            unitPriceLabel.Style = (Style)FindStaticResource("UnitPriceStyle");
            priceLayout.Children.Add(unitPriceLabel);

            editFrame.Content = priceLayout;
            itemGrid.Children.Add(editFrame);

            var discountGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            Grid.SetRow(discountGrid, 1);
            Grid.SetColumn(discountGrid, 1);
            // Placing the grid at row 1 with a span of 3 aligns it beside the description, model
            // and brand labels, under the edit frame.
            Grid.SetRowSpan(discountGrid, 3);
            discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            discountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Captions sit in the star column and are right-aligned. Values sit in the auto
            // column, so the two line up at a shared edge whatever the width of the numbers.
            discountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var discount1Caption = new Label { Text = "Disc. 1:  " };
            Grid.SetRow(discount1Caption, 0);
            Grid.SetColumn(discount1Caption, 0);
            discount1Caption.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            discount1Caption.HorizontalTextAlignment = TextAlignment.End;
            discountGrid.Children.Add(discount1Caption);

            var discount2Caption = new Label { Text = "Disc. 2:  " };
            Grid.SetRow(discount2Caption, 1);
            Grid.SetColumn(discount2Caption, 0);
            discount2Caption.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            discount2Caption.HorizontalTextAlignment = TextAlignment.End;
            discountGrid.Children.Add(discount2Caption);

            var nettCaption = new Label { Text = "Nett:  " };
            Grid.SetRow(nettCaption, 2);
            Grid.SetColumn(nettCaption, 0);
            nettCaption.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            nettCaption.HorizontalTextAlignment = TextAlignment.End;
            discountGrid.Children.Add(nettCaption);

            var discount1Label = new Label();
            Grid.SetRow(discount1Label, 0);
            Grid.SetColumn(discount1Label, 1);
            // The percent sign is literal text, not the P format specifier. The value is shown as
            // stored, without multiplying by 100, so 5 displays as "5.00%".
            discount1Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent1", stringFormat: "{0:N2}%"));
            discount1Label.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            discount1Label.HorizontalTextAlignment = TextAlignment.End;
            discountGrid.Children.Add(discount1Label);

            var discount2Label = new Label();
            Grid.SetRow(discount2Label, 1);
            Grid.SetColumn(discount2Label, 1);
            discount2Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent2", stringFormat: "{0:N2}%"));
            discount2Label.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            discount2Label.HorizontalTextAlignment = TextAlignment.End;
            discountGrid.Children.Add(discount2Label);

            var nettLabel = new Label();
            Grid.SetRow(nettLabel, 2);
            Grid.SetColumn(nettLabel, 1);
            // The nett amount is formatted like the unit price, as N2 without a percent sign.
            nettLabel.SetBinding(Label.TextProperty, new Binding("decAfterDiscAmt", stringFormat: "{0:N2}"));
            nettLabel.HorizontalTextAlignment = TextAlignment.End;
            nettLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            nettLabel.VerticalOptions = LayoutOptions.Center;
            nettLabel.Style = (Style)FindStaticResource("DefaultSubTextLabelStyle");
            discountGrid.Children.Add(nettLabel);

            // The order in which children are added does not set their position. Position comes
            // from the attached Grid row, column and span values set earlier.
            itemGrid.Children.Add(discountGrid);
            itemLayout.Children.Add(itemGrid);
            cell.View = itemLayout;
            return cell;
        }

        private object FindStaticResource(string key)
        {
            // Entries in this view's own Resources win over application entries with the same key.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            // The fallback uses the indexer, not TryGetValue. A key missing from both dictionaries
            // therefore throws instead of returning null, which stops LoadItemTemplate at that
            // point.
            return Application.Current.Resources[key];
        }
    }
}
