/*
 * Builds the view trees behind three dashboard item templates. Each loader's LoadDataTemplate
 * creates a fresh view whose bindings name item properties, so the values come from whichever item
 * the layout sets as the binding context. Only the gauge card reads resources, and it does so
 * through root, so root must be set before that loader runs.
 */
using Daltelor.MCore.Controls;
using Telerik.XamarinForms.DataVisualization.Gauges;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    /// <summary>
    /// The item templates of the three dashboard groups that InitializeComponent (DashboardContentView.Layout.cs) hands to its
    /// bindable layouts: group 1 is the info widget of DashboardContentView.2.xaml, group 2 the
    /// versus widget of CreateWidgetTemplate (DashboardContentView.WidgetTemplate.cs), group 3 the gauge card of DashboardContentView.xaml.
    /// </summary>
    public partial class DashboardContentView
    {
        private sealed class Group1ItemTemplateLoader
        {
            internal object[] parentValues;
            /// <summary>
            /// The owning view, which Group3 uses to look up its label styles; if root is null,
            /// that loader throws.
            /// </summary>
            internal DashboardContentView root;

            internal object LoadDataTemplate()
            {
                var widget = new SimpleInfoValueWidget();
                // Row and column come from the item, so each widget places itself in a parent
                // Grid; without these bindings every widget would sit in cell 0,0.
                widget.SetBinding(Grid.RowProperty, "GridRow");
                widget.SetBinding(Grid.ColumnProperty, "GridColumn");
                widget.SetBinding(VisualElement.BackgroundColorProperty, "clrColor");
                widget.SetBinding(SimpleInfoValueWidget.TitleProperty, "varTitle");
                widget.SetBinding(SimpleInfoValueWidget.ValueProperty, "varValue");
                return widget;
            }
        }

        private sealed class Group2ItemTemplateLoader
        {
            internal object[] parentValues;
            internal DashboardContentView root;

            internal object LoadDataTemplate()
            {
                // Builds the versus widget's template anew and instantiates its content once for
                // each item.
                return CreateWidgetTemplate().CreateContent();
            }
        }

        private sealed class Group3ItemTemplateLoader
        {
            internal object[] parentValues;
            internal DashboardContentView root;

            internal object LoadDataTemplate()
            {
                var axis = new GaugeLinearAxis { ShowLabels = false, StrokeThickness = 0 };
                // The axis bounds come from the item, and its labels and stroke are hidden so that
                // only the range, needle and bars are drawn.
                axis.SetBinding(GaugeLinearAxis.MaximumProperty, "decMaxValue");
                axis.SetBinding(GaugeLinearAxis.MinimumProperty, "decMinValue");

                var range = new GaugeRange { Color = Color.Gray };
                // The gray background range is bound to the same two values as the axis, so it
                // spans the whole scale.
                range.SetBinding(GaugeRange.FromProperty, "decMaxValue");
                range.SetBinding(GaugeRange.ToProperty, "decMinValue");
                var ranges = new GaugeRangesDefinition { Offset = 0 };
                ranges.Ranges.Add(range);

                // The negative top and bottom margins let the 200-high gauge reach 20 units past
                // its slot on each side.
                var gauge = new RadRadialGauge { HeightRequest = 200, Margin = new Thickness(0, -20, 0, -20), Axis = axis, Ranges = ranges };
                var needle = new GaugeNeedleIndicator();
                needle.SetBinding(GaugeNeedleIndicator.ValueProperty, "decValue");
                gauge.Indicators.Add(needle);
                // Adds three colored bars; for example, i = 2 binds clrRange2, decRange2Start and
                // decRange2End. Each bar uses Offset 0, like the background range.
                for (int i = 1; i <= 3; i++)
                {
                    var bar = new GaugeRangeBarIndicator { Offset = 0 };
                    bar.SetBinding(GaugeRangeBarIndicator.FillProperty, $"clrRange{i}");
                    bar.SetBinding(GaugeRangeBarIndicator.FromProperty, $"decRange{i}Start");
                    bar.SetBinding(GaugeRangeBarIndicator.ToProperty, $"decRange{i}End");
                    gauge.Indicators.Add(bar);
                }

                var title = new Label { HorizontalTextAlignment = TextAlignment.Center, Style = (Style)root.GetResource("DefaultTextLabelStyle") };
                title.SetBinding(Label.TextProperty, "varTitle");
                var value = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    VerticalTextAlignment = TextAlignment.End,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)root.GetResource("DefaultBoldTextLabelStyle")
                };
                value.SetBinding(Label.TextProperty, "varDisplayValue");

                // The Grid has no rows or columns, so gauge, title and value share one cell,
                // layered in that order; the value label's End alignment places it at the bottom.
                var card = new CardView
                {
                    CornerRadius = 12,
                    Padding = 15,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = new Grid { Children = { gauge, title, value } }
                };
                var layout = new StackLayout { Padding = new Thickness(5, 0, 5, 10), Children = { card } };
                // A relative basis of 0.5 starts each card at half the FlexLayout's main-axis
                // length.
                FlexLayout.SetBasis(layout, new FlexBasis(0.5f, true));
                return layout;
            }
        }
    }
}
