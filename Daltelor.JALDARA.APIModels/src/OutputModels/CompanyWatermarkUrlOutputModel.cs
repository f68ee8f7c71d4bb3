/*
 * Turns either an image location or base64 text into an ImageSource for binding. A varImgUrl that
 * is an absolute URI loads through UriImageSource with caching turned off. Any other non-blank
 * text is treated as a file path. Either setter clears IsEmptyImage once given non-blank text,
 * even when building the source threw. Blank values leave the earlier ImageSource and flag as they
 * were.
 */
using Daltelor.MCore.ViewModels;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CompanyWatermarkUrlOutputModel : BindableBase
    {
        private string _varImgUrl;
        public string varImgUrl
        {
            get { return _varImgUrl; }
            set
            {
                SetProperty(ref _varImgUrl, value);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    try
                    {
                        // With caching off, each load fetches the image again; any exception from
                        // building the source is swallowed.
                        ImageSource = Uri.IsWellFormedUriString(varImgUrl, UriKind.Absolute) ? (ImageSource)new UriImageSource { Uri = new Uri(varImgUrl), CachingEnabled = false } : ImageSource.FromFile(varImgUrl);
                    }
                    catch (Exception)
                    {
                    }
                    IsEmptyImage = false;
                }
            }
        }

        string _varImage64Data;
        public string varImage64Data
        {
            get { return _varImage64Data; }
            set
            {
                SetProperty(ref _varImage64Data, value);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    try
                    {
                        // Decoding happens inside the lambda, which runs when the stream is
                        // requested, not during this assignment.
                        ImageSource = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(value)));
                    }
                    catch (Exception)
                    {
                    }
                    IsEmptyImage = false;
                }

            }
        }
        /// <summary>
        /// Plain byte array that neither setter reads or fills.
        /// </summary>
        public byte[] imageByte { get; set; }
        [Newtonsoft.Json.JsonIgnore()]
        bool _isEmptyImage = true;
        public bool IsEmptyImage { get { return _isEmptyImage; } set { SetProperty(ref _isEmptyImage, value); } }
        ImageSource _imageSource = null;
        [Newtonsoft.Json.JsonIgnore()]
        public ImageSource ImageSource { get { return _imageSource; } set { SetProperty(ref _imageSource, value); } }
    }
}
