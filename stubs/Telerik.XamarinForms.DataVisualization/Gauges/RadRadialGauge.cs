// Stand-in for Telerik UI for Xamarin (RadRadialGauge) written for this project: a plain Xamarin.Forms view that shows its values as text rows; not the vendor's code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataVisualization.Gauges
{
    /// <summary>
    /// Keeps its axis, indicators and ranges (they share the gauge's BindingContext) and shows a
    /// row "Value: v (min - max)" per needle and "Range: from - to" per range bar, made again
    /// when any of them changes.
    /// </summary>
    public class RadRadialGauge : ContentView
    {
        readonly StackLayout rows = new StackLayout { Spacing = 0 };
        GaugeLinearAxis axis;
        GaugeRangesDefinition ranges;

        public RadRadialGauge()
        {
            Indicators.CollectionChanged += (s, e) => Refresh();
            Content = rows;
        }

        public ObservableCollection<GaugeIndicator> Indicators { get; } = new ObservableCollection<GaugeIndicator>();

        public GaugeLinearAxis Axis
        {
            get => axis;
            set
            {
                axis = value;
                Refresh();
            }
        }

        public GaugeRangesDefinition Ranges
        {
            get => ranges;
            set
            {
                ranges = value;
                if (ranges != null)
                    ranges.Ranges.CollectionChanged += (s, e) => Refresh();
                Refresh();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Refresh();
        }

        IEnumerable<BindableObject> Parts()
        {
            if (axis != null)
                yield return axis;
            if (ranges != null)
            {
                yield return ranges;
                foreach (var range in ranges.Ranges)
                    yield return range;
            }
            foreach (var indicator in Indicators)
                yield return indicator;
        }

        // Gives every part the gauge's BindingContext and listens to it, then shows the rows.
        void Refresh()
        {
            foreach (var part in Parts().ToList())
            {
                part.PropertyChanged -= OnPartChanged;
                SetInheritedBindingContext(part, BindingContext);
                part.PropertyChanged += OnPartChanged;
            }
            ShowRows();
        }

        void OnPartChanged(object sender, PropertyChangedEventArgs e) => ShowRows();

        void ShowRows()
        {
            rows.Children.Clear();
            foreach (var indicator in Indicators)
            {
                if (indicator is GaugeNeedleIndicator needle)
                    rows.Children.Add(new Label { Text = $"Value: {needle.Value} ({axis?.Minimum} - {axis?.Maximum})" });
                else if (indicator is GaugeRangeBarIndicator bar)
                    rows.Children.Add(new Label { Text = $"Range: {bar.From} - {bar.To}" });
            }
        }
    }
}
