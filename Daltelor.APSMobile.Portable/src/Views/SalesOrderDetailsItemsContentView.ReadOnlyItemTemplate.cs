/*
 * Builds, in code, the read-only row template for a list view of sales order items.
 * LoadDataTemplate creates a ListViewTemplateCell holding a two-column grid. The grid's header
 * shows the item code and two bordered quantity badges, its left column shows description, model
 * and brand, and its right column holds discount percentages and the net amount. Small factory
 * helpers create each label or border and bind its text to a field of the row's binding context
 * through a format string. Styles come from FindResource and the second column's width from an
 * element found by FindReference, and both walk parentValues, so that array must be set before
 * LoadDataTemplate runs.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SalesOrderDetailsItemsContentView : ContentView
    {
        private sealed partial class ReadOnlyItemTemplateLoader
        {
            /// <summary>
            /// Ancestor objects that both lookups walk in order, with the first match winning; a
            /// null array makes either lookup throw when it starts enumerating.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();
                // The cell gets its own empty scope, so FindReference can query the cell first
                // without failing and then falls through to parentValues when the name isn't
                // there.
                NameScope.SetNameScope(cell, new NameScope());

                var layout = new StackLayout
                {
                    Style = (Style)FindResource("ListViewItemLayoutStyle")
                };

                var grid = new Grid
                {
                    RowSpacing = 2d,
                    ColumnSpacing = 5d
                };
                // Four auto-height rows: row 0 holds the header and rows 1 to 3 hold one detail
                // label each.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The width is bound to ListView2ndColumnWidth on the binding context of the
                // element named lvItem, so every row built from this template takes its
                // right-column width from that one value.
                var secondColumn = new ColumnDefinition();
                secondColumn.SetBinding(
                    ColumnDefinition.WidthProperty,
                    new Binding("BindingContext.ListView2ndColumnWidth", source: FindReference(cell, "lvItem")));
                grid.ColumnDefinitions.Add(secondColumn);

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // Spanning both columns lets the quantity badges sit against the right edge of the
                // whole row, not just the first column.
                Grid.SetRow(header, 0);
                Grid.SetColumn(header, 0);
                Grid.SetColumnSpan(header, 2);

                var itemCodeLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("DefaultBoldTextLabelStyle"),
                    FontSize = 16d,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                itemCodeLabel.SetBinding(Label.TextProperty, "charItemCode");
                header.Children.Add(itemCodeLabel);
                // With N2 formatting, a decOrderQty of 12.5 shows as "OR: 12.50"; the separators
                // follow the current culture.
                header.Children.Add(CreateQuantityBorder("decOrderQty", "OR: {0:N2}"));
                header.Children.Add(CreateQuantityBorder("decOSQty", "OS: {0:N2}"));
                grid.Children.Add(header);

                grid.Children.Add(CreateDetailLabel(1, "varDesc", "D: {0}"));
                grid.Children.Add(CreateDetailLabel(2, "varModel", "M: {0}"));
                grid.Children.Add(CreateDetailLabel(3, "varBrandNm", "B: {0}"));

                // The nested grid sits in column 1 across rows 1 to 3, beside the three detail
                // labels. Its star column holds the captions and its auto column holds the
                // right-aligned values.
                var discountGrid = new Grid
                {
                    ColumnSpacing = 0d,
                    RowSpacing = 2d
                };
                Grid.SetRow(discountGrid, 1);
                Grid.SetColumn(discountGrid, 1);
                Grid.SetRowSpan(discountGrid, 3);
                discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                discountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                discountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                discountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                discountGrid.Children.Add(CreateCaptionLabel(0, "Disc. 1:  "));
                discountGrid.Children.Add(CreateCaptionLabel(1, "Disc. 2:  "));
                discountGrid.Children.Add(CreateCaptionLabel(2, "Nett:  "));
                discountGrid.Children.Add(CreateValueLabel(0, "decDiscPercent1", "{0:N2}%"));
                discountGrid.Children.Add(CreateValueLabel(1, "decDiscPercent2", "{0:N2}%"));

                // The net amount has no suffix, unlike the percentages. For example, 1234.5 shows
                // as "1,234.50" in a culture that groups digits with commas.
                var netAmountLabel = CreateValueLabel(2, "decAfterDiscAmt", "{0:N2}");
                netAmountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                netAmountLabel.VerticalOptions = LayoutOptions.Center;
                discountGrid.Children.Add(netAmountLabel);

                grid.Children.Add(discountGrid);
                layout.Children.Add(grid);

                cell.View = layout;
                return cell;
            }

            /// <summary>
            /// The badge label is right-aligned by its style and sized to the platform's Small
            /// font. The border keeps 3 units of padding on the left and right only.
            /// </summary>
            private RadBorder CreateQuantityBorder(string path, string stringFormat)
            {
                var label = new Label
                {
                    Style = (Style)FindResource("ListViewItemLabelRightStyle"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                label.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);

                return new RadBorder
                {
                    BorderColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.End,
                    Padding = new Thickness(3, 0, 3, 0),
                    Content = label
                };
            }

            /// <summary>
            /// Detail labels always go in column 0 and truncate at the tail, so long text is cut
            /// off instead of growing into the discount column.
            /// </summary>
            private Label CreateDetailLabel(int row, string path, string stringFormat)
            {
                var label = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("DefaultSubTextLabelStyle")
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                label.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);
                return label;
            }

            /// <summary>
            /// Caption text is fixed and not bound. The trailing spaces are the only gap before the
            /// values, because the nested grid's ColumnSpacing is zero.
            /// </summary>
            private Label CreateCaptionLabel(int row, string text)
            {
                var label = new Label
                {
                    Text = text,
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                return label;
            }

            private Label CreateValueLabel(int row, string path, string stringFormat)
            {
                var label = new Label
                {
                    Style = (Style)FindResource("DefaultSubTextLabelStyle"),
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                label.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);
                return label;
            }

            /// <summary>
            /// Mirrors StaticResource lookup: the resources of parentValues are searched in order,
            /// then application resources.
            /// </summary>
            private object FindResource(string key)
            {
                // For each ancestor, its own Resources are checked first, then the ancestor itself
                // if it is a ResourceDictionary; ancestors of other types are skipped.
                foreach (var item in parentValues)
                {
                    if (item is VisualElement element
                        && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }

                    if (item is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var entry))
                    {
                        return entry;
                    }
                }

                // Application resources are the fallback once no ancestor has the key. If there is
                // no current application, or the key is missing there too, the exception below
                // aborts LoadDataTemplate.
                if (Application.Current != null
                    && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            private object FindReference(BindableObject cell, string name)
            {
                // The cell is searched before the ancestors. Items that aren't BindableObject are
                // skipped, and an item with no name scope gives null through the conditional
                // access, so the search moves on.
                foreach (var item in new object[] { cell }.Concat(parentValues))
                {
                    if (!(item is BindableObject bindable))
                        continue;

                    var scope = NameScope.GetNameScope(bindable);
                    var value = scope?.FindByName(name);
                    if (value != null)
                        return value;
                }

                // Reached only when no searched scope resolves the name to a non-null object, for
                // example when lvItem isn't registered in any ancestor's scope.
                throw new KeyNotFoundException($"Can not find the object referenced by `{name}`");
            }
        }
    }
}
