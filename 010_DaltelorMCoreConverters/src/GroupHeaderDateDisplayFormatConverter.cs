using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace Daltelor.MCore.Converters
{
    /// <summary>
    /// Shows a list group's date key as "Today", "Yesterday" or "dd MMM yyyy". The key is a
    /// DateTime (dtTrxDateWithoutTime) or a date already written as text (varFormattedDate,
    /// "dd MMM yyyy" or just "yyyy"); text that is not a whole date is shown as it is. When the
    /// binding hands over the group header itself (Path="."), its Key property is used.
    /// </summary>
    public class GroupHeaderDateDisplayFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            if (!(value is DateTime) && !(value is DateTimeOffset) && !(value is string))
            {
                var keyProperty = value.GetType().GetRuntimeProperty("Key");
                if (keyProperty != null)
                    value = keyProperty.GetValue(value);
            }

            if (value is DateTimeOffset offset)
                value = offset.LocalDateTime;

            if (value is string text)
            {
                if (DateTime.TryParseExact(text, "dd MMM yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
                    value = parsed;
                else
                    return text;
            }

            if (value is DateTime date)
            {
                var today = DateTime.Today;
                if (date.Date == today)
                    return "Today";
                if (date.Date == today.AddDays(-1))
                    return "Yesterday";
                return date.ToString("dd MMM yyyy", CultureInfo.InvariantCulture);
            }

            return value?.ToString() ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
