// Stand-in for Telerik UI for Xamarin (RadImageEditor) written for this project: a plain Xamarin.Forms view holding an image; not the vendor's code.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Telerik.XamarinForms.ImageEditor
{
    public enum ImageFormat
    {
        Png
    }

    /// <summary>
    /// Shows the image of its Source. There is no editing here: SaveAsync writes the bytes of the
    /// image it was given, as they are (format, quality and size are not applied).
    /// </summary>
    public class RadImageEditor : ContentView
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(RadImageEditor), null,
                propertyChanged: (b, o, n) => ((RadImageEditor)b).image.Source = (ImageSource)n);

        readonly Image image = new Image();

        public RadImageEditor()
        {
            Content = image;
        }

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public double MaxZoomLevel { get; set; }

        public double MinZoomLevel { get; set; }

        public async Task SaveAsync(Stream outputStream, ImageFormat imageFormat, double imageQuality, Size maximumSize)
        {
            using (var input = await OpenSourceAsync(Source))
            {
                if (input.CanSeek)
                    input.Position = 0;
                await input.CopyToAsync(outputStream);
            }
        }

        static async Task<Stream> OpenSourceAsync(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return File.OpenRead(file.File);
                case StreamImageSource stream:
                    return await stream.Stream(CancellationToken.None) ?? throw new InvalidOperationException("The image stream is empty.");
                case UriImageSource uri:
                    return await uri.GetStreamAsync(CancellationToken.None) ?? throw new InvalidOperationException("The image could not be read from " + uri.Uri);
                default:
                    throw new InvalidOperationException("The image editor has no image to save.");
            }
        }
    }
}
