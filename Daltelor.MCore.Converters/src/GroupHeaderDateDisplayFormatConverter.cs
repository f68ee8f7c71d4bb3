using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace Daltelor.MCore.Converters
{
    /// <summary>
    /// Shows a list group's key, handed over as the group header itself (Path=".", its Key
    /// property): a date (dtTrxDateWithoutTime) as "dd MMM yyyy", text (varFormattedDate) as it is.
    /// </summary>
    public class GroupHeaderDateDisplayFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value?.GetType().GetRuntimeProperty("Key")?.GetValue(value) ?? value;
            if (key is DateTime date)
                return date.ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
            return key?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
