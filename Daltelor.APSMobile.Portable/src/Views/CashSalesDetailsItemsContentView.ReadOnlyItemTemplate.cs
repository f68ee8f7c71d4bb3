/*
 * Builds the read-only row cell for a cash-sales item list: a header with the item code and the
 * ordered quantity, then description, model and brand lines on the left and a discount/nett amount
 * block on the right. LoadDataTemplate assembles the controls and binds them to item properties.
 * FindResource supplies styles, and FindReference finds the element named "lvItem" that sets the
 * width of the right column. Both lookups search parentValues, so that field must be set before
 * LoadDataTemplate runs. A missing style key or name makes the lookup throw and stops the build.
 */
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CashSalesDetailsItemsContentView : ContentView
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Ordered list of ancestors that both lookups scan front to back, stopping at the
            /// first match. When it is null, styles come only from application resources and every
            /// FindReference call throws.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Creates a new cell, with its own controls and bindings, on every call. Item bindings
            /// carry no source, so they resolve against the binding context the cell receives.
            /// Every style lookup happens here, so a missing style key throws before any cell is
            /// returned.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();
                // Gives the cell its own name scope, which is separate from the parents' scopes
                // that FindReference searches.
                NameScope.SetNameScope(cell, new NameScope());

                var layout = new StackLayout
                {
                    Style = (Style)FindResource("ListViewItemLayoutStyle")
                };

                var grid = new Grid
                {
                    RowSpacing = 2.0,
                    ColumnSpacing = 5.0
                };
                // There are four auto-height rows: row 0 holds the header and rows 1 to 3 hold the
                // description, model and brand lines.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The width of the second column comes from the view model of the "lvItem"
                // element, not from the row item, so every row shares one value for the amount
                // column.
                var secondColumn = new ColumnDefinition();
                // The binding source is fixed to the found element, so the path reads that
                // element's BindingContext whatever the row item is. If no parent scope knows
                // "lvItem", FindReference throws here.
                secondColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ListView2ndColumnWidth", source: FindReference("lvItem")));
                grid.ColumnDefinitions.Add(secondColumn);

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(header, 0);
                Grid.SetColumn(header, 0);
                // The span of 2 lets the header use the full row width above both columns.
                Grid.SetColumnSpan(header, 2);

                // FillAndExpand makes the code label take the space the quantity box leaves, and
                // tail truncation cuts long codes with an ellipsis.
                var itemCodeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("DefaultBoldTextLabelStyle"),
                    FontSize = 16.0,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                itemCodeLabel.SetBinding(Label.TextProperty, new Binding("charItemCode"));
                header.Children.Add(itemCodeLabel);

                var orderQtyLabel = new Label
                {
                    Style = (Style)FindResource("ListViewItemLabelRightStyle"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                // N2 gives two decimals with culture grouping; in an en-US culture, 1234.5 shows
                // as "OR: 1,234.50".
                orderQtyLabel.SetBinding(Label.TextProperty, new Binding("decOrderQty", stringFormat: "OR: {0:N2}"));

                // End alignment pins the bordered quantity box to the right edge of the header.
                var orderQtyBorder = new RadBorder
                {
                    BorderColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.End,
                    Padding = new Thickness(3, 0, 3, 0),
                    Content = orderQtyLabel
                };
                header.Children.Add(orderQtyBorder);
                grid.Children.Add(header);

                var descriptionLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("DefaultSubTextLabelStyle")
                };
                Grid.SetRow(descriptionLabel, 1);
                Grid.SetColumn(descriptionLabel, 0);
                // Each detail line carries a one-letter prefix; for example, a desc of "Drill"
                // shows as "D: Drill".
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("varDesc", stringFormat: "D: {0}"));
                grid.Children.Add(descriptionLabel);

                var modelLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("DefaultSubTextLabelStyle")
                };
                Grid.SetRow(modelLabel, 2);
                Grid.SetColumn(modelLabel, 0);
                modelLabel.SetBinding(Label.TextProperty, new Binding("varModel", stringFormat: "M: {0}"));
                grid.Children.Add(modelLabel);

                var brandLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("DefaultSubTextLabelStyle")
                };
                Grid.SetRow(brandLabel, 3);
                Grid.SetColumn(brandLabel, 0);
                brandLabel.SetBinding(Label.TextProperty, new Binding("varBrandNm", stringFormat: "B: {0}"));
                grid.Children.Add(brandLabel);

                var amountGrid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 2
                };
                // The amount block sits in column 1 across rows 1 to 3, beside the three detail
                // lines, so its three rows line up with them.
                Grid.SetRow(amountGrid, 1);
                Grid.SetColumn(amountGrid, 1);
                Grid.SetRowSpan(amountGrid, 3);
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Captions take the star column and values the auto column, so values size to
                // their text and the end-aligned captions sit right next to them.
                amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var discount1Caption = new Label
                {
                    Text = "Disc. 1:  ",
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(discount1Caption, 0);
                Grid.SetColumn(discount1Caption, 0);
                amountGrid.Children.Add(discount1Caption);

                var discount2Caption = new Label
                {
                    Text = "Disc. 2:  ",
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(discount2Caption, 1);
                Grid.SetColumn(discount2Caption, 0);
                amountGrid.Children.Add(discount2Caption);

                var nettCaption = new Label
                {
                    Text = "Nett:  ",
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(nettCaption, 2);
                Grid.SetColumn(nettCaption, 0);
                amountGrid.Children.Add(nettCaption);

                var discount1Label = new Label
                {
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(discount1Label, 0);
                Grid.SetColumn(discount1Label, 1);
                // N2 does not scale the value, unlike the P format: a value of 5 shows as "5.00%",
                // not "500.00%".
                discount1Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent1", stringFormat: "{0:N2}%"));
                amountGrid.Children.Add(discount1Label);

                var discount2Label = new Label
                {
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(discount2Label, 1);
                Grid.SetColumn(discount2Label, 1);
                discount2Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent2", stringFormat: "{0:N2}%"));
                amountGrid.Children.Add(discount2Label);

                var nettLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("DefaultSubTextLabelStyle")
                };
                Grid.SetRow(nettLabel, 2);
                Grid.SetColumn(nettLabel, 1);
                // The nett amount is formatted without a suffix; 1500 shows as "1,500.00" in an
                // en-US culture.
                nettLabel.SetBinding(Label.TextProperty, new Binding("decAfterDiscAmt", stringFormat: "{0:N2}"));
                amountGrid.Children.Add(nettLabel);

                grid.Children.Add(amountGrid);
                layout.Children.Add(grid);
                // The outer StackLayout wraps the grid so that the layout style is applied around
                // the whole row.
                cell.View = layout;
                return cell;
            }

            /// <summary>
            /// Searches the parent chain in the order given, so the nearest parent whose resources
            /// define the key wins, then falls back to application resources.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Parents that are not VisualElement are skipped, because only
                        // VisualElement exposes Resources here.
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                // Application resources are checked only after every parent misses, so a parent
                // definition overrides an application-wide one.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }

                // When there is no current application, or no source has the key, the call throws
                // instead of returning null.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            private object FindReference(string name)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is BindableObject bindable)
                        {
                            // Parents without a name scope yield null through the conditional
                            // access and are passed over.
                            var scope = NameScope.GetNameScope(bindable);
                            var found = scope?.FindByName(name);
                            if (found != null)
                            {
                                return found;
                            }
                        }
                    }
                }

                // This is reached when parentValues is null or no scope holds the name.
                throw new KeyNotFoundException($"Can not find the object referenced by `{name}`");
            }
        }
    }
}
