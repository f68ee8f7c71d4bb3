// Stand-in for Telerik UI for Xamarin (BarSeries, PropertyNameDataPointBinding) written for this project; not the vendor's code.
using System.Collections;
using System.Reflection;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Chart
{
    /// <summary>Reads one property, named by PropertyName, of a data item. In XAML it is written as the property name.</summary>
    [TypeConverter(typeof(PropertyNameDataPointBindingConverter))]
    public class PropertyNameDataPointBinding
    {
        public string PropertyName { get; set; }

        internal object GetValue(object item)
        {
            if (item == null || string.IsNullOrEmpty(PropertyName))
                return null;
            return item.GetType().GetRuntimeProperty(PropertyName)?.GetValue(item);
        }
    }

    public class PropertyNameDataPointBindingConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => new PropertyNameDataPointBinding { PropertyName = value };
    }

    /// <summary>A series of data points: the items of ItemsSource, each read with CategoryBinding and ValueBinding.</summary>
    public class BarSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BarSeries), null);

        public static readonly BindableProperty DisplayNameProperty =
            BindableProperty.Create(nameof(DisplayName), typeof(string), typeof(BarSeries), null);

        public static readonly BindableProperty PaletteModeProperty =
            BindableProperty.Create(nameof(PaletteMode), typeof(SeriesPaletteMode), typeof(BarSeries), SeriesPaletteMode.Series);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string DisplayName
        {
            get => (string)GetValue(DisplayNameProperty);
            set => SetValue(DisplayNameProperty, value);
        }

        public SeriesPaletteMode PaletteMode
        {
            get => (SeriesPaletteMode)GetValue(PaletteModeProperty);
            set => SetValue(PaletteModeProperty, value);
        }

        public PropertyNameDataPointBinding CategoryBinding { get; set; }

        public PropertyNameDataPointBinding ValueBinding { get; set; }

        public ChartSeriesCombineMode CombineMode { get; set; }
    }
}
