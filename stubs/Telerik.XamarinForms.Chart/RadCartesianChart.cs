// Stand-in for Telerik UI for Xamarin (RadCartesianChart) written for this project: a plain Xamarin.Forms view that shows its data as text rows; not the vendor's code.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Chart
{
    /// <summary>
    /// Keeps its series and shows, for each one, its DisplayName (when set) and then one row
    /// "category: value" per data point, the value written with the numerical axis' LabelFormat.
    /// The rows are made again when a series or its items change.
    /// </summary>
    public class RadCartesianChart : ContentView
    {
        /// <summary>
        /// Each series added to Series is watched, and so is its ItemsSource collection when that
        /// collection raises change notifications. Any change to a series' items, its ItemsSource
        /// or its DisplayName clears and refills the text rows, and then raises Rebuilt so a
        /// RadLegend can refresh its own rows.
        /// </summary>
        public static readonly BindableProperty PaletteProperty =
            BindableProperty.Create(nameof(Palette), typeof(ChartPalette), typeof(RadCartesianChart), null);

        readonly StackLayout rows = new StackLayout { Spacing = 0 };

        public RadCartesianChart()
        {
            Series.CollectionChanged += OnSeriesCollectionChanged;
            Content = rows;
        }

        /// <summary>Raised after the rows are made again (a legend listens to it).</summary>
        internal event EventHandler Rebuilt;

        public ObservableCollection<BarSeries> Series { get; } = new ObservableCollection<BarSeries>();

        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

        /// <summary>
        /// The palette is stored but never read, so the rows carry no colour, unlike Telerik's
        /// chart, which fills each series or data point from it.
        /// </summary>
        public ChartPalette Palette
        {
            get => (ChartPalette)GetValue(PaletteProperty);
            set => SetValue(PaletteProperty, value);
        }

        public CartesianAxis HorizontalAxis { get; set; }

        public CartesianAxis VerticalAxis { get; set; }

        public CartesianChartGrid Grid { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series)
                SetInheritedBindingContext(series, BindingContext);
        }

        void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (BarSeries series in e.OldItems)
                {
                    series.PropertyChanging -= OnSeriesChanging;
                    series.PropertyChanged -= OnSeriesChanged;
                    Watch(series.ItemsSource, false);
                }
            }
            if (e.NewItems != null)
            {
                foreach (BarSeries series in e.NewItems)
                {
                    series.PropertyChanging += OnSeriesChanging;
                    series.PropertyChanged += OnSeriesChanged;
                    Watch(series.ItemsSource, true);
                    SetInheritedBindingContext(series, BindingContext);
                }
            }
            Rebuild();
        }

        void OnSeriesChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(BarSeries.ItemsSource))
                Watch(((BarSeries)sender).ItemsSource, false);
        }

        void OnSeriesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BarSeries.ItemsSource))
                Watch(((BarSeries)sender).ItemsSource, true);
            if (e.PropertyName == nameof(BarSeries.ItemsSource) || e.PropertyName == nameof(BarSeries.DisplayName))
                Rebuild();
        }

        void Watch(IEnumerable items, bool watch)
        {
            if (items is INotifyCollectionChanged collection)
            {
                collection.CollectionChanged -= OnItemsChanged;
                if (watch)
                    collection.CollectionChanged += OnItemsChanged;
            }
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            rows.Children.Clear();
            string format = (HorizontalAxis as NumericalAxis)?.LabelFormat ?? (VerticalAxis as NumericalAxis)?.LabelFormat;
            foreach (var series in Series)
            {
                if (!string.IsNullOrEmpty(series.DisplayName))
                    rows.Children.Add(new Label { Text = series.DisplayName });
                if (series.ItemsSource == null)
                    continue;
                foreach (var item in series.ItemsSource)
                {
                    var category = series.CategoryBinding?.GetValue(item);
                    var value = series.ValueBinding?.GetValue(item);
                    string valueText = value is IFormattable formattable && !string.IsNullOrEmpty(format)
                        ? formattable.ToString(format, null)
                        : value?.ToString();
                    rows.Children.Add(new Label { Text = $"{category}: {valueText}" });
                }
            }
            Rebuilt?.Invoke(this, EventArgs.Empty);
        }
    }
}
