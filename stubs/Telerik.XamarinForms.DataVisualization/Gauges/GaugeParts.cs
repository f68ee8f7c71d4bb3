// Stand-in for Telerik UI for Xamarin (gauge axis, indicators and ranges) written for this project; kept as values, nothing is drawn; not the vendor's code.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataVisualization.Gauges
{
    public class GaugeLinearAxis : BindableObject
    {
        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(double), typeof(GaugeLinearAxis), 0d);

        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(double), typeof(GaugeLinearAxis), 100d);

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>
        /// ShowLabels and StrokeThickness are only stored here and nothing reads them, whereas
        /// Telerik's gauge draws its axis with labels and a stroke of this thickness.
        /// </summary>
        public bool ShowLabels { get; set; }

        public double StrokeThickness { get; set; }
    }

    public abstract class GaugeIndicator : BindableObject
    {
    }

    /// <summary>Points at Value on the gauge's axis.</summary>
    public class GaugeNeedleIndicator : GaugeIndicator
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(GaugeNeedleIndicator), 0d);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }

    /// <summary>A coloured bar from From to To.</summary>
    public class GaugeRangeBarIndicator : GaugeIndicator
    {
        public static readonly BindableProperty FromProperty =
            BindableProperty.Create(nameof(From), typeof(double), typeof(GaugeRangeBarIndicator), 0d);

        public static readonly BindableProperty ToProperty =
            BindableProperty.Create(nameof(To), typeof(double), typeof(GaugeRangeBarIndicator), 0d);

        public static readonly BindableProperty FillProperty =
            BindableProperty.Create(nameof(Fill), typeof(Color), typeof(GaugeRangeBarIndicator), Color.Default);

        public double From
        {
            get => (double)GetValue(FromProperty);
            set => SetValue(FromProperty, value);
        }

        public double To
        {
            get => (double)GetValue(ToProperty);
            set => SetValue(ToProperty, value);
        }

        public Color Fill
        {
            get => (Color)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        /// <summary>
        /// Offset is only stored; Telerik uses it to place the bar at a distance from the axis, but
        /// RadRadialGauge here reads only From and To.
        /// </summary>
        public double Offset { get; set; }
    }

    /// <summary>The background ranges of a gauge.</summary>
    [ContentProperty(nameof(Ranges))]
    public class GaugeRangesDefinition : BindableObject
    {
        public ObservableCollection<GaugeRange> Ranges { get; } = new ObservableCollection<GaugeRange>();

        public double Offset { get; set; }
    }

    public class GaugeRange : BindableObject
    {
        public static readonly BindableProperty FromProperty =
            BindableProperty.Create(nameof(From), typeof(double), typeof(GaugeRange), 0d);

        public static readonly BindableProperty ToProperty =
            BindableProperty.Create(nameof(To), typeof(double), typeof(GaugeRange), 0d);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(GaugeRange), Color.Default);

        public double From
        {
            get => (double)GetValue(FromProperty);
            set => SetValue(FromProperty, value);
        }

        public double To
        {
            get => (double)GetValue(ToProperty);
            set => SetValue(ToProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
