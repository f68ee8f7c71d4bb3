using System;
using System.Globalization;
using Xamarin.Forms;

namespace Daltelor.MCore.Converters
{
    /// <summary>
    /// True when the bound value is there: not null, and for text not empty or blank
    /// (IsVisible="{Binding charRef, Converter=...}" hides a label with nothing to show).
    /// </summary>
    public class NotNullToTrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text)
                return !string.IsNullOrWhiteSpace(text);
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
