/*
 * Does the photo work with SkiaSharp, and every image result is a PNG in a new MemoryStream
 * rewound to position 0. AddWatermarkAsync reads the watermark through GetMemoryStreamAsync, draws
 * the photo and then the watermark on a surface of the photo's size, and hands the snapshot to
 * Encode. MakeThumbnail decodes, scales down and encodes the same way. Input streams are read
 * through ToArray, so their position does not matter.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Daltelor.MCore.Interfaces;
using SkiaSharp;
using Xamarin.Forms;

namespace Start
{
    /// <summary>
    /// Image work for the stock photos, done with SkiaSharp: the watermark in the photo's corner,
    /// the thumbnail, and reading an image source into memory.
    /// </summary>
    public class ImageManipulatorService : IImageManipulatorService
    {
        /// <summary>
        /// The longest side of a thumbnail, in pixels.
        /// </summary>
        const int ThumbnailSize = 200;

        public async Task<MemoryStream> AddWatermarkAsync(MemoryStream image, ImageSource watermark)
        {
            using (var watermarkStream = await GetMemoryStreamAsync(watermark))
            using (var photo = SKBitmap.Decode(image.ToArray()))
            using (var mark = SKBitmap.Decode(watermarkStream.ToArray()))
            using (var surface = SKSurface.Create(new SKImageInfo(photo.Width, photo.Height)))
            {
                surface.Canvas.DrawBitmap(photo, 0, 0);

                // The watermark takes a third of the photo's width in its bottom-right corner.
                float width = photo.Width / 3f;
                // The height keeps the watermark's own aspect ratio: a 1200-pixel-wide photo gives
                // a width of 400, so a 300×100 mark becomes 400×133.3.
                float height = mark.Height * width / mark.Width;
                var place = SKRect.Create(photo.Width - width, photo.Height - height, width, height);
                surface.Canvas.DrawBitmap(mark, place);

                using (var result = surface.Snapshot())
                {
                    return Encode(result);
                }
            }
        }

        public MemoryStream MakeThumbnail(MemoryStream image)
        {
            using (var photo = SKBitmap.Decode(image.ToArray()))
            {
                // The scale is capped at 1, so small images are never enlarged. A 1000×500 photo
                // gives 200/1000 = 0.2 and a 200×100 thumbnail, while a 150×80 one keeps its size.
                float scale = Math.Min(1f, (float)ThumbnailSize / Math.Max(photo.Width, photo.Height));
                // Each side is at least one pixel, so a very thin image still gets a valid size
                // after truncation.
                var size = new SKImageInfo(Math.Max(1, (int)(photo.Width * scale)), Math.Max(1, (int)(photo.Height * scale)));
                using (var small = photo.Resize(size, SKFilterQuality.Medium))
                using (var result = SKImage.FromBitmap(small))
                {
                    return Encode(result);
                }
            }
        }

        public async Task<MemoryStream> GetMemoryStreamAsync(ImageSource image)
        {
            var memory = new MemoryStream();
            switch (image)
            {
                case UriImageSource uri:
                    // A client per download, so it goes through HttpClient.DefaultProxy as it is now.
                    using (var http = new HttpClient())
                    using (var stream = await http.GetStreamAsync(uri.Uri))
                        await stream.CopyToAsync(memory);
                    break;
                case FileImageSource file:
                    using (var stream = File.OpenRead(file.File))
                        await stream.CopyToAsync(memory);
                    break;
                case StreamImageSource streamSource:
                    using (var stream = await streamSource.Stream(CancellationToken.None))
                        await stream.CopyToAsync(memory);
                    break;
                default:
                    // A null source matches no case and ends here too, as does any other kind of
                    // source.
                    throw new NotSupportedException($"Cannot read {image?.GetType().Name ?? "an empty image source"}.");
            }
            // The copies above leave the position at the end, so it is rewound for callers to read
            // from the start.
            memory.Position = 0;
            return memory;
        }

        static MemoryStream Encode(SKImage image)
        {
            var memory = new MemoryStream();
            using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                data.SaveTo(memory);
            }
            memory.Position = 0;
            return memory;
        }
    }
}
