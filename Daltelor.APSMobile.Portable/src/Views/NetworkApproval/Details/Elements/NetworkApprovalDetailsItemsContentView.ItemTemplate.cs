/*
 * Builds, in code, the Telerik list view cell that shows one approval item, and resolves the
 * styles, icons and named elements it needs. The loader holds the hosting objects in parentValues.
 * LoadDataTemplate reads styles and icon text through FindResource and reads the page and list
 * view through FindReference. FindResource searches those hosts before the application resources,
 * and FindReference searches their name scopes. Each cell is a warning icon beside a grid of text,
 * a tappable quantity and price badge, and a discount block, all bound to the item in the cell's
 * binding context. parentValues must be filled before the first call, because both lookups walk it
 * with foreach.
 */
using Daltelor.APSMobile.Portable.ViewModels.NetworkApproval.Details.Elements;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval.Details.Elements
{
    /// <summary>
    /// The XAML view for the network approval details page items content.
    /// </summary>
    public partial class NetworkApprovalDetailsItemsContentView
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Hosting objects searched by FindResource and FindReference in array order, so an
            /// earlier entry's resource or name wins over a later one. Entries that are not
            /// elements are skipped rather than rejected.
            /// </summary>
            internal object[] parentValues;

            #region Methods

            /// <summary>
            /// Builds the cell shown for each item of the items list view.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Each call builds a fresh cell tree, so no view instance is shared between rows.
                // Bindings without an explicit source resolve against the row's item.
                Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell view = new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell();
                Xamarin.Forms.StackLayout _NetworkApprovalItemGrid = new Xamarin.Forms.StackLayout();
                // The shared style is applied first, and the padding set next overrides any
                // padding the style sets: 0 left, 12 top, 20 right, 12 bottom.
                _NetworkApprovalItemGrid.Style = (Xamarin.Forms.Style)FindResource("ListViewItemLayoutStyle");
                _NetworkApprovalItemGrid.SetValue(Xamarin.Forms.StackLayout.PaddingProperty, (object)new Xamarin.Forms.Thickness(0.0, 12.0, 20.0, 12.0));
                // Horizontal row with two parts: a fixed-width warning column first, then the
                // details grid, which takes the remaining width.
                Xamarin.Forms.StackLayout view2 = new Xamarin.Forms.StackLayout();
                {
                    view2.SetValue(Xamarin.Forms.StackLayout.OrientationProperty, (object)Xamarin.Forms.StackOrientation.Horizontal);
                    Xamarin.Forms.StackLayout _StackWarningLayout = new Xamarin.Forms.StackLayout();
                    // FillAndExpand stretches the warning column to the full row height, so the
                    // whole left strip is the tap target and not only the icon glyph.
                    _StackWarningLayout.SetValue(Xamarin.Forms.StackLayout.VerticalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.FillAndExpand);
                    {
                        // Enabled state follows the item's warning flag.
                        _StackWarningLayout.SetBinding(Xamarin.Forms.VisualElement.IsEnabledProperty, new Xamarin.Forms.Binding("blnIsShowWarning"));
                        Xamarin.Forms.TapGestureRecognizer view3 = new Xamarin.Forms.TapGestureRecognizer();
                        {
                            // The command comes from the view model of the element named "Page",
                            // not from the item. The item itself (path ".") is passed as the
                            // parameter, so the handler learns which row was tapped. FindReference
                            // runs once, at template build time, so "Page" must already be in a
                            // name scope of parentValues.
                            view3.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, new Xamarin.Forms.Binding("BindingContext.ViewItemIssueCommand", source: FindReference("Page")));
                            view3.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new Xamarin.Forms.Binding("."));
                        }
                        _StackWarningLayout.GestureRecognizers.Add((Xamarin.Forms.IGestureRecognizer)view3);
                        Xamarin.Forms.Label view4 = new Xamarin.Forms.Label();
                        {
                            // Icon text and font family are both resources, so the glyph only
                            // renders if the looked-up font contains the character that the
                            // looked-up text holds.
                            view4.Text = (string)FindResource("ExclamationIcon");
                            view4.FontFamily = (string)FindResource("FAProSolidFont");
                            // Fixed opaque colour (alpha 1.0) given as RGBA fractions between 0
                            // and 1. The trigger below overrides it.
                            view4.SetValue(Xamarin.Forms.Label.TextColorProperty, (object)new Xamarin.Forms.Color(0.8470588326454163, 0.24705882370471954, 0.40784314274787903, 1.0));
                            view4.SetValue(Xamarin.Forms.Label.VerticalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.CenterAndExpand);
                            view4.SetValue(Xamarin.Forms.Label.PaddingProperty, (object)new Xamarin.Forms.Thickness(15.0, 0.0, 10.0, 0.0));
                            // When the warning flag binding matches "false", the icon turns
                            // transparent rather than being removed. The label keeps its 15 + 10
                            // horizontal padding and glyph width, so the details grid starts at
                            // the same x position in every row, with or without a warning.
                            Xamarin.Forms.DataTrigger view5 = new Xamarin.Forms.DataTrigger(typeof(Xamarin.Forms.Label));
                            {
                                view5.Binding = new Xamarin.Forms.Binding("blnIsShowWarning");
                                view5.Value = (object)"false";
                                Xamarin.Forms.Setter view6 = new Xamarin.Forms.Setter();
                                {
                                    view6.Property = Xamarin.Forms.Label.TextColorProperty;
                                    view6.Value = (object)Xamarin.Forms.Color.Transparent;
                                    view5.Setters.Add(view6);
                                }
                                view4.Triggers.Add(view5);
                            }
                            _StackWarningLayout.Children.Add((Xamarin.Forms.View)view4);
                        }
                        view2.Children.Add((Xamarin.Forms.View)_StackWarningLayout);
                    }
                    // Four Auto rows hold code, description, model and brand. Column 0 is
                    // star-sized and takes whatever width column 1 leaves.
                    Xamarin.Forms.Grid _ItemClassDetailsGrid = new Xamarin.Forms.Grid();
                    _ItemClassDetailsGrid.SetValue(Xamarin.Forms.Grid.RowSpacingProperty, (object)2.0);
                    _ItemClassDetailsGrid.SetValue(Xamarin.Forms.Grid.ColumnSpacingProperty, (object)5.0);
                    _ItemClassDetailsGrid.SetValue(Xamarin.Forms.Grid.HorizontalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.FillAndExpand);
                    Xamarin.Forms.RowDefinition view7 = new Xamarin.Forms.RowDefinition();
                    view7.SetValue(Xamarin.Forms.RowDefinition.HeightProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)_ItemClassDetailsGrid.GetValue(Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(view7);
                    Xamarin.Forms.RowDefinition view8 = new Xamarin.Forms.RowDefinition();
                    view8.SetValue(Xamarin.Forms.RowDefinition.HeightProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)_ItemClassDetailsGrid.GetValue(Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(view8);
                    Xamarin.Forms.RowDefinition view9 = new Xamarin.Forms.RowDefinition();
                    view9.SetValue(Xamarin.Forms.RowDefinition.HeightProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)_ItemClassDetailsGrid.GetValue(Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(view9);
                    Xamarin.Forms.RowDefinition view10 = new Xamarin.Forms.RowDefinition();
                    view10.SetValue(Xamarin.Forms.RowDefinition.HeightProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)_ItemClassDetailsGrid.GetValue(Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(view10);
                    Xamarin.Forms.ColumnDefinition view11 = new Xamarin.Forms.ColumnDefinition();
                    view11.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)_ItemClassDetailsGrid.GetValue(Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(view11);
                    Xamarin.Forms.ColumnDefinition view12 = new Xamarin.Forms.ColumnDefinition();
                    // The second column's width is not fixed. It is bound to
                    // ListView2ndColumnWidth on the view model of the element named "lvItem", so
                    // every row shares one width that the view model controls. If "lvItem" is not
                    // found, the source is null and the width comes from the item's own context
                    // instead.
                    view12.SetBinding(Xamarin.Forms.ColumnDefinition.WidthProperty, new Xamarin.Forms.Binding("BindingContext.ListView2ndColumnWidth", source: FindReference("lvItem")));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)_ItemClassDetailsGrid.GetValue(Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(view12);
                    // Item code in bold at 16 points, on the first row. Tail truncation keeps it
                    // to one line so it cannot push down the rows beneath it.
                    Xamarin.Forms.Label _lblItemCodeLabel = new Xamarin.Forms.Label();
                    _lblItemCodeLabel.SetValue(Xamarin.Forms.Grid.RowProperty, (object)0);
                    _lblItemCodeLabel.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)0);
                    _lblItemCodeLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("charItemCode"));
                    _lblItemCodeLabel.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, (object)Xamarin.Forms.LineBreakMode.TailTruncation);
                    _lblItemCodeLabel.Style = (Xamarin.Forms.Style)FindResource("DefaultBoldTextLabelStyle");
                    _lblItemCodeLabel.SetValue(Xamarin.Forms.Label.FontSizeProperty, (object)16.0);
                    _ItemClassDetailsGrid.Children.Add((Xamarin.Forms.View)_lblItemCodeLabel);
                    Xamarin.Forms.Label view13 = new Xamarin.Forms.Label();
                    view13.SetValue(Xamarin.Forms.Grid.RowProperty, (object)1);
                    view13.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)0);
                    // The prefix is added by the format string: varDesc "Cable" shows as "D:
                    // Cable". The value is truncated at the end when column 0 is too narrow.
                    view13.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("varDesc", stringFormat: "D: {0}"));
                    view13.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, (object)Xamarin.Forms.LineBreakMode.TailTruncation);
                    view13.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    _ItemClassDetailsGrid.Children.Add((Xamarin.Forms.View)view13);
                    Xamarin.Forms.Label view14 = new Xamarin.Forms.Label();
                    view14.SetValue(Xamarin.Forms.Grid.RowProperty, (object)2);
                    view14.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)0);
                    // Same pattern for the model, shown with "M: " in row 2.
                    view14.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("varModel", stringFormat: "M: {0}"));
                    view14.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, (object)Xamarin.Forms.LineBreakMode.TailTruncation);
                    view14.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    _ItemClassDetailsGrid.Children.Add((Xamarin.Forms.View)view14);
                    Xamarin.Forms.Label view15 = new Xamarin.Forms.Label();
                    view15.SetValue(Xamarin.Forms.Grid.RowProperty, (object)3);
                    view15.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)0);
                    // Same pattern for the brand, shown with "B: " in row 3, the last row of the
                    // grid.
                    view15.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("varBrandNm", stringFormat: "B: {0}"));
                    view15.SetValue(Xamarin.Forms.Label.LineBreakModeProperty, (object)Xamarin.Forms.LineBreakMode.TailTruncation);
                    view15.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    _ItemClassDetailsGrid.Children.Add((Xamarin.Forms.View)view15);
                    // Tappable badge in row 0, column 1, held to a height of 28 so it matches the
                    // item code line. It has only right padding, so the count badge sits flush on
                    // the left.
                    Xamarin.Forms.Frame view16 = new Xamarin.Forms.Frame();
                    view16.SetValue(Xamarin.Forms.Grid.RowProperty, (object)0);
                    view16.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)1);
                    view16.SetValue(Xamarin.Forms.VisualElement.HeightRequestProperty, (object)28.0);
                    view16.SetValue(Xamarin.Forms.Layout.HorizontalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.FillAndExpand);
                    view16.SetValue(Xamarin.Forms.Frame.PaddingProperty, (object)new Xamarin.Forms.Thickness(0.0, 0.0, 8.0, 0.0));
                    // Frame.CornerRadius is a float property, so the boxed value must be a float,
                    // hence 10f rather than 10.0.
                    view16.SetValue(Xamarin.Forms.Frame.CornerRadiusProperty, (object)10f);
                    view16.SetValue(Xamarin.Forms.Layout.VerticalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.Center);
                    Xamarin.Forms.TapGestureRecognizer view17 = new Xamarin.Forms.TapGestureRecognizer();
                    // A single tap sends the row's item to the list view's EditItemCommand. This
                    // is a different source from the warning tap, which uses the page's view
                    // model.
                    view17.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, new Xamarin.Forms.Binding("BindingContext.EditItemCommand", source: FindReference("lvItem")));
                    view17.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new Xamarin.Forms.Binding("."));
                    view17.SetValue(Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, (object)1);
                    view16.GestureRecognizers.Add((Xamarin.Forms.IGestureRecognizer)view17);
                    Xamarin.Forms.StackLayout view18 = new Xamarin.Forms.StackLayout();
                    view18.SetValue(Xamarin.Forms.Layout.HorizontalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.FillAndExpand);
                    view18.SetValue(Xamarin.Forms.StackLayout.OrientationProperty, (object)Xamarin.Forms.StackOrientation.Horizontal);
                    view18.SetValue(Xamarin.Forms.Layout.PaddingProperty, (object)new Xamarin.Forms.Thickness(0.0));
                    Telerik.XamarinForms.Primitives.RadBorder view19 = new Telerik.XamarinForms.Primitives.RadBorder();
                    view19.Style = (Xamarin.Forms.Style)FindResource("CountBadgeStyle");
                    // RadBorder takes its corner radius as a Thickness, one value per corner,
                    // unlike Frame's single float. The fixed width of 45 keeps badges the same
                    // size however many digits the quantity has.
                    view19.SetValue(Telerik.XamarinForms.Primitives.RadBorder.CornerRadiusProperty, (object)new Xamarin.Forms.Thickness(10.0));
                    view19.SetValue(Xamarin.Forms.VisualElement.WidthRequestProperty, (object)45.0);
                    view19.SetValue(Xamarin.Forms.View.MarginProperty, (object)new Xamarin.Forms.Thickness(0.0));
                    Xamarin.Forms.Label view20 = new Xamarin.Forms.Label();
                    view20.Style = (Xamarin.Forms.Style)FindResource("CountBadgeLabelStyle");
                    // F0 drops decimals, so a quantity of 3.0 shows as "3" and 2.4 as "2".
                    // FallbackValue shows "0" when the binding path cannot be resolved, so the
                    // badge is never blank.
                    view20.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("decOrderQty", stringFormat: "{0:F0}") { FallbackValue = (object)"0" });
                    view19.SetValue(Xamarin.Forms.ContentView.ContentProperty, (object)view20);
                    view18.Children.Add((Xamarin.Forms.View)view19);
                    Xamarin.Forms.Label view21 = new Xamarin.Forms.Label();
                    // N2 adds group separators and two decimals: 1234.5 shows as "1,234.50" under
                    // an en-US culture. The separators follow the current culture.
                    view21.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("decUnitPrice", stringFormat: "{0:N2}"));
                    view21.Style = (Xamarin.Forms.Style)FindResource("UnitPriceStyle");
                    view18.Children.Add((Xamarin.Forms.View)view21);
                    view16.SetValue(Xamarin.Forms.ContentView.ContentProperty, (object)view18);
                    _ItemClassDetailsGrid.Children.Add((Xamarin.Forms.View)view16);
                    // Discount block in column 1, starting at row 1 and spanning three rows, so it
                    // sits beside description, model and brand. Zero spacing keeps its three lines
                    // tight.
                    Xamarin.Forms.Grid view22 = new Xamarin.Forms.Grid();
                    view22.SetValue(Xamarin.Forms.Grid.RowProperty, (object)1);
                    view22.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)1);
                    view22.SetValue(Xamarin.Forms.Grid.ColumnSpacingProperty, (object)0.0);
                    view22.SetValue(Xamarin.Forms.Grid.RowSpacingProperty, (object)0.0);
                    view22.SetValue(Xamarin.Forms.Grid.RowSpanProperty, (object)3);
                    Xamarin.Forms.RowDefinition view23 = new Xamarin.Forms.RowDefinition();
                    // Three Auto rows match the three caption/value pairs.
                    view23.SetValue(Xamarin.Forms.RowDefinition.HeightProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)view22.GetValue(Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(view23);
                    Xamarin.Forms.RowDefinition view24 = new Xamarin.Forms.RowDefinition();
                    view24.SetValue(Xamarin.Forms.RowDefinition.HeightProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)view22.GetValue(Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(view24);
                    Xamarin.Forms.RowDefinition view25 = new Xamarin.Forms.RowDefinition();
                    view25.SetValue(Xamarin.Forms.RowDefinition.HeightProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.RowDefinition>)view22.GetValue(Xamarin.Forms.Grid.RowDefinitionsProperty)).Add(view25);
                    Xamarin.Forms.ColumnDefinition view26 = new Xamarin.Forms.ColumnDefinition();
                    // Captions fill the star column and values take Auto width. As the bound
                    // second-column width changes, the captions absorb the difference and the
                    // values stay right-aligned against the edge.
                    view26.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("*"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)view22.GetValue(Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(view26);
                    Xamarin.Forms.ColumnDefinition view27 = new Xamarin.Forms.ColumnDefinition();
                    view27.SetValue(Xamarin.Forms.ColumnDefinition.WidthProperty, (object)new Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
                    ((Xamarin.Forms.DefinitionCollection<Xamarin.Forms.ColumnDefinition>)view22.GetValue(Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(view27);
                    Xamarin.Forms.Label view28 = new Xamarin.Forms.Label();
                    view28.SetValue(Xamarin.Forms.Grid.RowProperty, (object)0);
                    view28.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)0);
                    // Static caption. The trailing spaces provide the gap to the value, because
                    // the column spacing is zero.
                    view28.Text = "Disc. 1:  ";
                    view28.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    // End alignment pushes the caption against its value, so caption and value
                    // read as one right-aligned pair.
                    view28.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, (object)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
                    view22.Children.Add((Xamarin.Forms.View)view28);
                    Xamarin.Forms.Label view29 = new Xamarin.Forms.Label();
                    view29.SetValue(Xamarin.Forms.Grid.RowProperty, (object)1);
                    view29.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)0);
                    // Caption for the second discount percentage. It is laid out the same way as
                    // the first.
                    view29.Text = "Disc. 2:  ";
                    view29.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    view29.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, (object)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
                    view22.Children.Add((Xamarin.Forms.View)view29);
                    Xamarin.Forms.Label view30 = new Xamarin.Forms.Label();
                    view30.SetValue(Xamarin.Forms.Grid.RowProperty, (object)2);
                    view30.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)0);
                    // Caption for the net total in the last row.
                    view30.Text = "Nett:  ";
                    view30.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    view30.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, (object)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
                    view22.Children.Add((Xamarin.Forms.View)view30);
                    Xamarin.Forms.Label view31 = new Xamarin.Forms.Label();
                    view31.SetValue(Xamarin.Forms.Grid.RowProperty, (object)0);
                    view31.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)1);
                    // A percentage suffix is appended to the number rather than using the P
                    // format, so a stored 5 shows as "5.00%", not "500.00%".
                    view31.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("decDiscPercent1", stringFormat: "{0:N2}%"));
                    view31.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    view31.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, (object)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
                    view22.Children.Add((Xamarin.Forms.View)view31);
                    Xamarin.Forms.Label view32 = new Xamarin.Forms.Label();
                    view32.SetValue(Xamarin.Forms.Grid.RowProperty, (object)1);
                    view32.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)1);
                    // Same format for the second discount, in row 1 of the block.
                    view32.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("decDiscPercent2", stringFormat: "{0:N2}%"));
                    view32.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    view32.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, (object)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
                    view22.Children.Add((Xamarin.Forms.View)view32);
                    Xamarin.Forms.Label view33 = new Xamarin.Forms.Label();
                    view33.SetValue(Xamarin.Forms.Grid.RowProperty, (object)2);
                    view33.SetValue(Xamarin.Forms.Grid.ColumnProperty, (object)1);
                    // Net total with two decimals and group separators, without a percent sign.
                    view33.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("decTotalAmt", stringFormat: "{0:N2}"));
                    view33.SetValue(Xamarin.Forms.Label.HorizontalTextAlignmentProperty, (object)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("End"));
                    // Unlike the other values, this one sets its alignment and options before the
                    // style is applied. Any of these that the style also sets will be overwritten
                    // by the style on the next line.
                    view33.SetValue(Xamarin.Forms.Layout.HorizontalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.EndAndExpand);
                    view33.SetValue(Xamarin.Forms.Layout.VerticalOptionsProperty, (object)Xamarin.Forms.LayoutOptions.Center);
                    view33.Style = (Xamarin.Forms.Style)FindResource("DefaultSubTextLabelStyle");
                    view22.Children.Add((Xamarin.Forms.View)view33);
                    _ItemClassDetailsGrid.Children.Add((Xamarin.Forms.View)view22);
                    // The details grid is added after the warning column, which puts it to the
                    // right of the icon in the horizontal row.
                    view2.Children.Add((Xamarin.Forms.View)_ItemClassDetailsGrid);
                }
                // Both children are complete before the row is attached to the padded outer
                // layout.
                _NetworkApprovalItemGrid.Children.Add((Xamarin.Forms.View)view2);
                // The cell shows only what is assigned to View, and the caller receives the cell
                // typed as object.
                view.View = (Xamarin.Forms.View)_NetworkApprovalItemGrid;
                return view;
            }

            /// <summary>
            /// Looks up a resource in the hosting elements, then in the application resources.
            /// </summary>
            private object FindResource(string key)
            {
                // The first host whose resource dictionary holds the key wins. Hosts with no
                // resources, or that are not visual elements, are skipped.
                foreach (object parent in parentValues)
                {
                    if (parent is Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        return value;
                }
                // Fallback when no host defines the key: the application-wide resource dictionary,
                // read with its indexer.
                return Xamarin.Forms.Application.Current.Resources[key];
            }

            /// <summary>
            /// Finds a named element in the name scopes of the hosting elements.
            /// </summary>
            private object FindReference(string name)
            {
                // Searches each element host's name scope in array order and returns the first
                // match.
                foreach (object parent in parentValues)
                {
                    if (parent is Xamarin.Forms.Element element)
                    {
                        // FindByName searches only the name scope that this element belongs to, so
                        // a name defined in another scope is found only if a host from that scope
                        // is in parentValues.
                        object found = element.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                // Null when no host finds the name. Bindings given this value as their source then
                // fall back to the item's binding context.
                return null;
            }
            #endregion
        }
    }
}
