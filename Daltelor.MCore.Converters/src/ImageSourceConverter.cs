using System;
using System.Globalization;
using Xamarin.Forms;

namespace Daltelor.MCore.Converters
{
    /// <summary>
    /// Turns an image name or address (a page's TitleIcon) into an ImageSource: http(s)
    /// addresses load from the web, anything else is a file name; empty text gives no image.
    /// </summary>
    public class ImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ImageSource source)
                return source;

            var text = value as string;
            if (string.IsNullOrWhiteSpace(text))
                return null;

            if (Uri.TryCreate(text, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
                return ImageSource.FromUri(uri);

            return ImageSource.FromFile(text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
