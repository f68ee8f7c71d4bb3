// Stand-in for Telerik UI for Xamarin (RadLegend) written for this project: a plain Xamarin.Forms view; not the vendor's code.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Chart
{
    /// <summary>Shows one row per series of its LegendProvider chart: the series' DisplayName.</summary>
    public class RadLegend : ContentView
    {
        readonly StackLayout rows = new StackLayout { Spacing = 0 };
        RadCartesianChart legendProvider;

        public RadLegend()
        {
            Content = rows;
        }

        public RadCartesianChart LegendProvider
        {
            get => legendProvider;
            set
            {
                if (legendProvider != null)
                    legendProvider.Rebuilt -= OnChartRebuilt;
                legendProvider = value;
                if (legendProvider != null)
                    legendProvider.Rebuilt += OnChartRebuilt;
                OnChartRebuilt(this, EventArgs.Empty);
            }
        }

        public Color LegendItemFontColor { get; set; }

        [TypeConverter(typeof(SizeTypeConverter))]
        public Size LegendItemIconSize { get; set; }

        void OnChartRebuilt(object sender, EventArgs e)
        {
            rows.Children.Clear();
            if (legendProvider == null)
                return;
            foreach (var series in legendProvider.Series)
                rows.Children.Add(new Label { Text = series.DisplayName });
        }
    }
}
