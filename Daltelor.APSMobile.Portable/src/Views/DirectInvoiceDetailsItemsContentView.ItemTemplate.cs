/*
 * Builds, in code, the list view cell template for one item row and returns it as a
 * ListViewTemplateCell whose view is a StackLayout holding a four-row, two-column grid. The left
 * column shows the item code and three prefixed text lines. The right column holds a tappable
 * quantity and unit-price frame above a nested grid of discounts and the net amount. Item fields
 * bind against the cell's own binding context. The second column width and the edit command bind
 * to the list view named "lvItem", which FindByName looks up through parentValues, so that field
 * must be set before LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DirectInvoiceDetailsItemsContentView : ContentView
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Objects searched in array order by FindByName; while this is null, every name lookup
            /// returns null.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // The two bindings below that use listView as their source depend on this lookup.
                var listView = FindByName("lvItem");

                var cell = new ListViewTemplateCell();

                var layout = new StackLayout();
                layout.SetDynamicResource(VisualElement.StyleProperty, "ListViewItemLayoutStyle");

                var grid = new Grid { RowSpacing = 2d, ColumnSpacing = 5d };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                var secondColumn = new ColumnDefinition();
                // The width comes from one property on the list view's BindingContext rather than
                // from each item, so every row gets the same second-column width and the columns
                // line up down the list.
                secondColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ListView2ndColumnWidth", source: listView));
                grid.ColumnDefinitions.Add(secondColumn);

                var itemCodeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 16d,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Row 0, column 0: the item code sits left of the quantity frame.
                Grid.SetRow(itemCodeLabel, 0);
                Grid.SetColumn(itemCodeLabel, 0);
                itemCodeLabel.SetBinding(Label.TextProperty, new Binding("charItemCode"));
                itemCodeLabel.SetDynamicResource(VisualElement.StyleProperty, "DefaultBoldTextLabelStyle");
                grid.Children.Add(itemCodeLabel);

                // The helper's format prefixes each value, so a varDesc of "Widget" shows as "D:
                // Widget".
                grid.Children.Add(CreateSubTextLabel(1, "varDesc", "D: {0}"));
                grid.Children.Add(CreateSubTextLabel(2, "varModel", "M: {0}"));
                grid.Children.Add(CreateSubTextLabel(3, "varBrandNm", "B: {0}"));

                var quantityFrame = new Frame
                {
                    HeightRequest = 28d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0d, 0d, 8d, 0d),
                    CornerRadius = 10f,
                    VerticalOptions = LayoutOptions.Center
                };
                // Row 0, column 1 puts the quantity frame beside the item code.
                Grid.SetRow(quantityFrame, 0);
                Grid.SetColumn(quantityFrame, 1);

                var editTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The command comes from the list view's BindingContext, not from the item, so one
                // command serves all rows.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditItemCommand", source: listView));
                // Path "." passes the row's own data item as the parameter, which tells the
                // command which item was tapped.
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
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = new Thickness(5d),
                    WidthRequest = 45d,
                    HeightRequest = 30d
                };
                quantityBadge.SetDynamicResource(VisualElement.StyleProperty, "CountBadgeStyle");

                var quantityLabel = new Label();
                quantityLabel.SetDynamicResource(VisualElement.StyleProperty, "CountBadgeLabelStyle");
                // F0 rounds to a whole number, so a decOrderQty of 3.6 shows "4"; FallbackValue
                // "0" is shown when the binding cannot produce a value.
                quantityLabel.SetBinding(Label.TextProperty, new Binding("decOrderQty", stringFormat: "{0:F0}") { FallbackValue = "0" });
                quantityBadge.Content = quantityLabel;
                quantityLayout.Children.Add(quantityBadge);

                var unitPriceLabel = new Label();
                // N2 adds group separators and two decimals, so 1234.5 shows "1,234.50" in a
                // culture that uses commas for grouping.
                unitPriceLabel.SetBinding(Label.TextProperty, new Binding("decUnitPrice", stringFormat: "{0:N2}"));
                unitPriceLabel.SetDynamicResource(VisualElement.StyleProperty, "UnitPriceStyle");
                quantityLayout.Children.Add(unitPriceLabel);

                quantityFrame.Content = quantityLayout;
                grid.Children.Add(quantityFrame);

                // The nested grid fills rows 1 to 3 of column 1, beside the three sub-text lines,
                // with captions on its left and values on its right.
                var amountGrid = new Grid { ColumnSpacing = 0d, RowSpacing = 0d };
                Grid.SetRow(amountGrid, 1);
                Grid.SetColumn(amountGrid, 1);
                Grid.SetRowSpan(amountGrid, 3);
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                amountGrid.Children.Add(CreateCaptionLabel(0, "Disc. 1:  "));
                amountGrid.Children.Add(CreateCaptionLabel(1, "Disc. 2:  "));
                amountGrid.Children.Add(CreateCaptionLabel(2, "Nett:  "));
                // The % is literal text outside the placeholder, so 12.5 shows "12.50%" and the
                // value is not multiplied by 100.
                amountGrid.Children.Add(CreateAmountLabel(0, "decDiscPercent1", "{0:N2}%"));
                amountGrid.Children.Add(CreateAmountLabel(1, "decDiscPercent2", "{0:N2}%"));

                var netAmountLabel = CreateAmountLabel(2, "decAfterDiscAmt", "{0:N2}");
                // EndAndExpand pushes the net amount to the right edge of its auto-width column.
                netAmountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                netAmountLabel.VerticalOptions = LayoutOptions.Center;
                amountGrid.Children.Add(netAmountLabel);

                grid.Children.Add(amountGrid);

                layout.Children.Add(grid);
                // The fully built tree becomes the cell's view, and the cell is returned as an
                // untyped object.
                cell.View = layout;
                return cell;
            }

            /// <summary>
            /// Makes a left-column label in the given row whose bound text ends with an ellipsis
            /// when too long, so each line stays within its star-width column.
            /// </summary>
            private static Label CreateSubTextLabel(int row, string path, string stringFormat)
            {
                var label = new Label { LineBreakMode = LineBreakMode.TailTruncation };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                label.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
                return label;
            }

            /// <summary>
            /// Makes an unbound, right-aligned caption in column 0 of the amount grid, so it sits
            /// flush against the value beside it.
            /// </summary>
            private static Label CreateCaptionLabel(int row, string text)
            {
                var label = new Label { Text = text, HorizontalTextAlignment = TextAlignment.End };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                label.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
                return label;
            }

            /// <summary>
            /// Makes a right-aligned, bound value label in column 1 of the amount grid, sharing the
            /// caption style so each caption and value pair match.
            /// </summary>
            private static Label CreateAmountLabel(int row, string path, string stringFormat)
            {
                var label = new Label { HorizontalTextAlignment = TextAlignment.End };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                label.SetDynamicResource(VisualElement.StyleProperty, "DefaultSubTextLabelStyle");
                return label;
            }

            /// <summary>
            /// Walks parentValues in order and asks the name scope of each BindableObject for the
            /// name. The first match wins. Entries that are not bindable or have no name scope are
            /// skipped, and null is returned when nothing matches.
            /// </summary>
            private object FindByName(string name)
            {
                if (parentValues == null)
                    return null;

                foreach (var value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        var scope = NameScope.GetNameScope(bindable);
                        var found = scope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }

                return null;
            }
        }
	}
}
