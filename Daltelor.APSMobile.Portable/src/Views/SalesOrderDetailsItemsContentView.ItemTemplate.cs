/*
 * Builds, in code, the row template for a Telerik list. Each row shows an item's code,
 * description, model and brand on the left, and a tappable quantity and unit-price strip above two
 * discount percentages and a net amount on the right. Most labels bind to the row's own item. The
 * second column's width and the tap command come from lvItem's BindingContext, so every row shares
 * them. Styles are looked up by key through FindStyle, which tries this view's resources before
 * the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderDetailsItemsContentView : ContentView
    {
        /// <summary>
        /// Returns a DataTemplate rather than a cell, so the list can build as many independent
        /// cells as it needs from one factory.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {
            // The lambda runs each time the list creates a cell, so every control below is a new
            // instance per row. The row item becomes the cell's BindingContext, which is why short
            // paths like "charItemCode" resolve against the item.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Style = FindStyle("ListViewItemLayoutStyle")
                };

                // The grid has four auto-height rows and two columns. The first column takes
                // whatever width is left after the second.
                var itemGrid = new Grid
                {
                    RowSpacing = 2d,
                    ColumnSpacing = 5d
                };
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                var secondColumn = new ColumnDefinition();
                // Setting source to lvItem makes the path resolve against lvItem's BindingContext
                // instead of the row item. Every row therefore reads the same
                // ListView2ndColumnWidth, and the right-hand columns line up across rows. The
                // value must be convertible to a GridLength.
                secondColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ListView2ndColumnWidth", source: lvItem));
                itemGrid.ColumnDefinitions.Add(secondColumn);

                var codeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = FindStyle("DefaultBoldTextLabelStyle"),
                    FontSize = 16d,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Bound to the row item, in row 0 of the left column, beside the quantity strip.
                codeLabel.SetBinding(Label.TextProperty, new Binding("charItemCode"));
                Grid.SetRow(codeLabel, 0);
                Grid.SetColumn(codeLabel, 0);
                itemGrid.Children.Add(codeLabel);

                var descriptionLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = FindStyle("DefaultSubTextLabelStyle")
                };
                // The StringFormat adds a short prefix. For example, a varDesc of "Red cup" is
                // shown as "D: Red cup". Model and brand below follow the same pattern in rows 2
                // and 3.
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("varDesc") { StringFormat = "D: {0}" });
                Grid.SetRow(descriptionLabel, 1);
                Grid.SetColumn(descriptionLabel, 0);
                itemGrid.Children.Add(descriptionLabel);

                var modelLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = FindStyle("DefaultSubTextLabelStyle")
                };
                modelLabel.SetBinding(Label.TextProperty, new Binding("varModel") { StringFormat = "M: {0}" });
                Grid.SetRow(modelLabel, 2);
                Grid.SetColumn(modelLabel, 0);
                itemGrid.Children.Add(modelLabel);

                var brandLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = FindStyle("DefaultSubTextLabelStyle")
                };
                brandLabel.SetBinding(Label.TextProperty, new Binding("varBrandNm") { StringFormat = "B: {0}" });
                Grid.SetRow(brandLabel, 3);
                Grid.SetColumn(brandLabel, 0);
                itemGrid.Children.Add(brandLabel);

                var quantityFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0d, 0d, 5d, 0d),
                    VerticalOptions = LayoutOptions.End,
                    CornerRadius = 5f
                };
                // The frame sits in row 0 of the right column, so the quantity and price strip is
                // on top and the discount block fills the rows beneath it.
                Grid.SetRow(quantityFrame, 0);
                Grid.SetColumn(quantityFrame, 1);

                var editTap = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // The command comes from lvItem's BindingContext, so one command serves every row.
                // The parameter path "." passes the tapped row's own item, which tells the command
                // which line to edit.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditItemCommand", source: lvItem));
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                quantityFrame.GestureRecognizers.Add(editTap);

                var quantityLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0d)
                };

                var quantityBadge = new RadBorder
                {
                    Style = FindStyle("CountBadgeStyle"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = new Thickness(5d),
                    WidthRequest = 45d,
                    HeightRequest = 30d
                };
                var quantityLabel = new Label
                {
                    Style = FindStyle("CountBadgeLabelStyle")
                };
                // F0 shows no decimals, so a quantity of 3.6 is shown as "4". FallbackValue "0" is
                // shown when the binding cannot resolve decOrderQty on the item.
                quantityLabel.SetBinding(Label.TextProperty, new Binding("decOrderQty") { StringFormat = "{0:F0}", FallbackValue = "0" });
                quantityBadge.Content = quantityLabel;
                quantityLayout.Children.Add(quantityBadge);

                var unitPriceLabel = new Label();
                // N2 gives two decimals with the culture's group separators. Under a culture that
                // uses commas, 1234.5 becomes "1,234.50".
                unitPriceLabel.SetBinding(Label.TextProperty, new Binding("decUnitPrice") { StringFormat = "{0:N2}" });
                unitPriceLabel.Style = FindStyle("UnitPriceStyle");
                quantityLayout.Children.Add(unitPriceLabel);

                quantityFrame.Content = quantityLayout;
                itemGrid.Children.Add(quantityFrame);

                var discountGrid = new Grid
                {
                    ColumnSpacing = 0d,
                    RowSpacing = 0d
                };
                Grid.SetRow(discountGrid, 1);
                Grid.SetColumn(discountGrid, 1);
                // Spanning rows 1 to 3 places the discount block beside the description, model and
                // brand labels.
                Grid.SetRowSpan(discountGrid, 3);
                discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                discountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // Captions take the star column and values the auto column, so the values stay
                // right-aligned at their natural width.
                discountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var discount1Caption = new Label
                {
                    Text = "Disc. 1:  ",
                    Style = FindStyle("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(discount1Caption, 0);
                Grid.SetColumn(discount1Caption, 0);
                discountGrid.Children.Add(discount1Caption);

                var discount2Caption = new Label
                {
                    Text = "Disc. 2:  ",
                    Style = FindStyle("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(discount2Caption, 1);
                Grid.SetColumn(discount2Caption, 0);
                discountGrid.Children.Add(discount2Caption);

                var nettCaption = new Label
                {
                    Text = "Nett:  ",
                    Style = FindStyle("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(nettCaption, 2);
                Grid.SetColumn(nettCaption, 0);
                discountGrid.Children.Add(nettCaption);

                var discount1Label = new Label();
                Grid.SetRow(discount1Label, 0);
                Grid.SetColumn(discount1Label, 1);
                // The "%" sits outside the format item, so it is literal text and the value is not
                // scaled. A value of 12.5 is shown as "12.50%", not "1,250.00%" as the P format
                // would give.
                discount1Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent1") { StringFormat = "{0:N2}%" });
                discount1Label.Style = FindStyle("DefaultSubTextLabelStyle");
                discount1Label.HorizontalTextAlignment = TextAlignment.End;
                discountGrid.Children.Add(discount1Label);

                var discount2Label = new Label();
                Grid.SetRow(discount2Label, 1);
                Grid.SetColumn(discount2Label, 1);
                discount2Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent2") { StringFormat = "{0:N2}%" });
                discount2Label.Style = FindStyle("DefaultSubTextLabelStyle");
                discount2Label.HorizontalTextAlignment = TextAlignment.End;
                discountGrid.Children.Add(discount2Label);

                var nettLabel = new Label();
                Grid.SetRow(nettLabel, 2);
                Grid.SetColumn(nettLabel, 1);
                // The net amount uses the same two-decimal N2 format as the unit price, but
                // without a percent sign.
                nettLabel.SetBinding(Label.TextProperty, new Binding("decAfterDiscAmt") { StringFormat = "{0:N2}" });
                nettLabel.HorizontalTextAlignment = TextAlignment.End;
                nettLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                nettLabel.VerticalOptions = LayoutOptions.Center;
                nettLabel.Style = FindStyle("DefaultSubTextLabelStyle");
                discountGrid.Children.Add(nettLabel);

                itemGrid.Children.Add(discountGrid);
                itemLayout.Children.Add(itemGrid);

                // The finished layout is wrapped in a ListViewTemplateCell, the cell type this
                // template hands back to the Telerik list view.
                return new ListViewTemplateCell
                {
                    View = itemLayout
                };
            });
        }

        /// <summary>
        /// Looks up this view's own resources first, so a key defined here overrides an
        /// application-wide entry with the same key. If the key is not found here, it falls back to
        /// the application's resources.
        /// </summary>
        private Style FindStyle(string key)
        {
            // The "as" cast returns null when the key exists but holds something other than a
            // Style. In that case the search stops here rather than going on to the application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
                return localValue as Style;

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as Style;

            // Reached when neither dictionary has the key. The caller then assigns null to Style,
            // and the control keeps its default appearance.
            return null;
        }
    }
}
