using System;
using System.Globalization;
using Xamarin.Forms;

namespace Daltelor.MCore.Converters
{
    /// <summary>
    /// Turns true into false and false into true, both ways (IsVisible="{Binding IsBusy,
    /// Converter=...}"). A null or non-boolean value counts as false, so it shows as true.
    /// </summary>
    public class InvertedBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
