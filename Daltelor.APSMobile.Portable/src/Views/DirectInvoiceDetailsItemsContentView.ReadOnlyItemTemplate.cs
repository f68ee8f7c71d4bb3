/*
 * Builds, in code, the read-only row template for a Telerik list view of invoice items: a cell
 * whose stack layout holds a four-row, two-column grid. Column 0 shows the item code and a
 * bordered order quantity across the top row, then description, model and brand below. Column 1
 * stacks two discount percentages and the net amount beside those three rows. Style keys and the
 * "lvItem" reference are resolved by walking parentValues and then, for styles only, application
 * resources, so parentValues must be set before LoadDataTemplate runs.
 */
using System.Collections.Generic;

using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DirectInvoiceDetailsItemsContentView : ContentView
    {
        private sealed partial class ReadOnlyItemTemplateLoader
        {
            /// <summary>
            /// Candidate ancestors, searched in array order by FindStyle and FindReference, where
            /// the first match wins; it must be non-null before LoadDataTemplate, since the foreach
            /// loops would throw on null.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Returns a new cell on every call, with bindings that resolve against whatever item
            /// becomes the cell's BindingContext; a missing style key or a missing "lvItem" name
            /// aborts the build with KeyNotFoundException.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();
                // Attaches a fresh name scope to this cell, separate from any scope held by the
                // parents.
                Xamarin.Forms.Internals.NameScope.SetNameScope(cell, new Xamarin.Forms.Internals.NameScope());

                var itemLayout = new StackLayout();
                itemLayout.Style = FindStyle("ListViewItemLayoutStyle");

                // The four auto-height rows hold, in order, the header, description, model and
                // brand; column 0 takes all width left after the second column.
                var itemGrid = new Grid();
                itemGrid.RowSpacing = 2d;
                itemGrid.ColumnSpacing = 5d;
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                var secondColumn = new ColumnDefinition();
                // The second column's width follows ListView2ndColumnWidth on the BindingContext
                // of the element named "lvItem", so every row shares one width; FindReference runs
                // here, while the template is built, not later when the binding updates.
                secondColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.ListView2ndColumnWidth", source: FindReference("lvItem")));
                itemGrid.ColumnDefinitions.Add(secondColumn);

                var headerLayout = new StackLayout();
                Grid.SetRow(headerLayout, 0);
                Grid.SetColumn(headerLayout, 0);
                // Spanning both columns gives the code and quantity the full row width.
                Grid.SetColumnSpan(headerLayout, 2);
                headerLayout.Orientation = StackOrientation.Horizontal;

                var itemCodeLabel = new Label();
                itemCodeLabel.SetBinding(Label.TextProperty, new Binding("charItemCode"));
                itemCodeLabel.LineBreakMode = LineBreakMode.TailTruncation;
                itemCodeLabel.Style = FindStyle("DefaultBoldTextLabelStyle");
                itemCodeLabel.FontSize = 16d;
                itemCodeLabel.VerticalTextAlignment = TextAlignment.Center;
                // FillAndExpand lets the code take the spare width and pushes the quantity border
                // to the end; a long code is cut with an ellipsis rather than wrapping.
                itemCodeLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                headerLayout.Children.Add(itemCodeLabel);

                var orderQtyBorder = new RadBorder();
                orderQtyBorder.BorderColor = Color.Gray;
                orderQtyBorder.HorizontalOptions = LayoutOptions.End;
                orderQtyBorder.Padding = new Thickness(3d, 0d, 3d, 0d);

                var orderQtyLabel = new Label();
                // N2 gives two decimals with group separators, so 1234.5 shows as "OR: 1,234.50".
                orderQtyLabel.SetBinding(Label.TextProperty, new Binding("decOrderQty", stringFormat: "OR: {0:N2}"));
                orderQtyLabel.Style = FindStyle("ListViewItemLabelRightStyle");
                // Small is resolved to a platform-specific point size for labels.
                orderQtyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                orderQtyBorder.Content = orderQtyLabel;
                headerLayout.Children.Add(orderQtyBorder);
                itemGrid.Children.Add(headerLayout);

                var descriptionLabel = new Label();
                Grid.SetRow(descriptionLabel, 1);
                Grid.SetColumn(descriptionLabel, 0);
                // Description, model and brand each get a one-letter prefix and truncate at the
                // tail so every row stays one line high.
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("varDesc", stringFormat: "D: {0}"));
                descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
                descriptionLabel.Style = FindStyle("DefaultSubTextLabelStyle");
                itemGrid.Children.Add(descriptionLabel);

                var modelLabel = new Label();
                Grid.SetRow(modelLabel, 2);
                Grid.SetColumn(modelLabel, 0);
                modelLabel.SetBinding(Label.TextProperty, new Binding("varModel", stringFormat: "M: {0}"));
                modelLabel.LineBreakMode = LineBreakMode.TailTruncation;
                modelLabel.Style = FindStyle("DefaultSubTextLabelStyle");
                itemGrid.Children.Add(modelLabel);

                var brandLabel = new Label();
                Grid.SetRow(brandLabel, 3);
                Grid.SetColumn(brandLabel, 0);
                brandLabel.SetBinding(Label.TextProperty, new Binding("varBrandNm", stringFormat: "B: {0}"));
                brandLabel.LineBreakMode = LineBreakMode.TailTruncation;
                brandLabel.Style = FindStyle("DefaultSubTextLabelStyle");
                itemGrid.Children.Add(brandLabel);

                // Nested grid placed in column 1 and spanning rows 1 to 3, so its three rows sit
                // beside description, model and brand.
                var amountGrid = new Grid();
                Grid.SetRow(amountGrid, 1);
                Grid.SetColumn(amountGrid, 1);
                amountGrid.ColumnSpacing = 0d;
                amountGrid.RowSpacing = 2d;
                Grid.SetRowSpan(amountGrid, 3);
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The star caption column absorbs spare width while the auto value column keeps
                // values at their natural width against the right edge.
                amountGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Static captions in column 0; the trailing spaces keep a gap before the values
                // because this grid has zero column spacing.
                amountGrid.Children.Add(CreateCaptionLabel("Disc. 1:  ", 0));
                amountGrid.Children.Add(CreateCaptionLabel("Disc. 2:  ", 1));
                amountGrid.Children.Add(CreateCaptionLabel("Nett:  ", 2));

                var discount1Label = new Label();
                Grid.SetRow(discount1Label, 0);
                Grid.SetColumn(discount1Label, 1);
                // A value of 12.5 shows as "12.50%"; the second discount uses the same format.
                discount1Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent1", stringFormat: "{0:N2}%"));
                discount1Label.Style = FindStyle("DefaultSubTextLabelStyle");
                discount1Label.HorizontalTextAlignment = TextAlignment.End;
                amountGrid.Children.Add(discount1Label);

                var discount2Label = new Label();
                Grid.SetRow(discount2Label, 1);
                Grid.SetColumn(discount2Label, 1);
                discount2Label.SetBinding(Label.TextProperty, new Binding("decDiscPercent2", stringFormat: "{0:N2}%"));
                discount2Label.Style = FindStyle("DefaultSubTextLabelStyle");
                discount2Label.HorizontalTextAlignment = TextAlignment.End;
                amountGrid.Children.Add(discount2Label);

                var nettAmountLabel = new Label();
                Grid.SetRow(nettAmountLabel, 2);
                Grid.SetColumn(nettAmountLabel, 1);
                // Unlike the discounts, the net amount has no suffix, so 980 shows as "980.00".
                nettAmountLabel.SetBinding(Label.TextProperty, new Binding("decAfterDiscAmt", stringFormat: "{0:N2}"));
                nettAmountLabel.HorizontalTextAlignment = TextAlignment.End;
                nettAmountLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                nettAmountLabel.VerticalOptions = LayoutOptions.Center;
                nettAmountLabel.Style = FindStyle("DefaultSubTextLabelStyle");
                amountGrid.Children.Add(nettAmountLabel);

                itemGrid.Children.Add(amountGrid);
                itemLayout.Children.Add(itemGrid);
                cell.View = itemLayout;
                return cell;
            }

            /// <summary>
            /// Makes a fixed-text, right-aligned caption for column 0 of the amount grid at the
            /// given row, styled like the values beside it.
            /// </summary>
            private Label CreateCaptionLabel(string text, int row)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                label.Text = text;
                label.Style = FindStyle("DefaultSubTextLabelStyle");
                label.HorizontalTextAlignment = TextAlignment.End;
                return label;
            }

            /// <summary>
            /// Looks in each parent's own Resources, skipping anything that is not a VisualElement,
            /// then in application resources; the cast throws InvalidCastException if the key holds
            /// something other than a Style.
            /// </summary>
            private Style FindStyle(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                        return (Style)value;
                }
                // Application.Current is checked for null before its resources are read, so with
                // no current application the lookup falls through to the exception.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return (Style)appValue;
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            /// <summary>
            /// Returns the first non-null match from the name scopes of the parents in order;
            /// parents without a scope, or whose scope does not hold the name, are skipped.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable && Xamarin.Forms.Internals.NameScope.GetNameScope(bindable) is Xamarin.Forms.Internals.INameScope scope)
                    {
                        var value = scope.FindByName(name);
                        if (value != null)
                            return value;
                    }
                }
                // Reached only when no parent's scope yields the name, which makes
                // LoadDataTemplate fail.
                throw new KeyNotFoundException($"Can not find the object referenced by `{name}`");
            }
        }
    }
}
