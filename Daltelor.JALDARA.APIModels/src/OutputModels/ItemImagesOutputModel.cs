/*
 * Holds one image entry for an item and builds an ImageSource from either a URL or base64 text as
 * each is assigned. IsEmptyImage starts true and turns false once either setter receives non-blank
 * input, even if building the source then fails. ImageSource has no default and stays null until
 * then.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemImagesOutputModel : BindableBase
    {
        #region Variable

        private long _intImageID;
        private long _intInvID;
        private string _varImgUrl;
        private string _varImage64Data;
        [JsonIgnore]
        private bool _isEmptyImage = true;
        private ImageSource _imageSource;
        private bool _isSelected;
        #endregion Variable
        #region Property

        public long intImageID
        {
            get { return _intImageID; }
            set { SetProperty(ref _intImageID, value); }
        }

        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        public string varImgUrl
        {
            get { return _varImgUrl; }
            set
            {
                // Unlike the listing model, the value is stored before the blank check. Assigning
                // null or whitespace therefore does overwrite the URL, while leaving ImageSource
                // and IsEmptyImage as they were.
                SetProperty(ref _varImgUrl, value);
                if (!String.IsNullOrWhiteSpace(value))
                {
                    try
                    {
                        // An absolute, well-formed URI loads with caching off, anything else is
                        // treated as a local file name, and any exception is swallowed.
                        if (Uri.IsWellFormedUriString(varImgUrl, UriKind.Absolute))
                        {
                            ImageSource = new UriImageSource()
                            {
                                Uri = new Uri(varImgUrl),
                                CachingEnabled = false
                            };
                        }
                        else
                        {
                            ImageSource = ImageSource.FromFile(varImgUrl);
                        }
                    }
                    catch (Exception) { }

                    // This runs after the try block, so a URL that fails to produce a source still
                    // marks the image as present.
                    IsEmptyImage = false;
                }
            }
        }

        public string varImage64Data
        {
            get { return _varImage64Data; }
            set {
                SetProperty(ref _varImage64Data, value);
                if (!string.IsNullOrWhiteSpace(value))
                {
                    try
                    {
                        // The factory decodes the base64 only when the image is loaded, so bad
                        // data does not throw at this point.
                        ImageSource = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(value)));
                    }
                    catch (Exception) { }
                    IsEmptyImage = false;
                }
            }
        }

        /// <summary>
        /// imageByte is independent of the other fields; setting it changes neither ImageSource nor
        /// IsEmptyImage.
        /// </summary>
        public byte[] imageByte { get; set; }

        public bool IsEmptyImage
        {
            get { return _isEmptyImage; }
            set { SetProperty(ref _isEmptyImage, value); }
        }
        
        [JsonIgnore]
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        /// <summary>
        /// IsSelected is separate state with no link to the image fields.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        #endregion Property
    }
}
