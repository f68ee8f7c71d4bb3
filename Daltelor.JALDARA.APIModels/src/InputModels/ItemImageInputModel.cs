/*
 * Describes one item image for binding and JSON transfer. It holds the image ID, inventory ID,
 * URL, raw bytes, base64 text, an empty-image flag, a selection flag and a Xamarin.Forms
 * ImageSource for display. The display source is excluded from JSON. The byte array is a plain
 * property, so changing it raises no notification.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemImageInputModel : BindableBase
    {
        /// <summary>
        /// The attribute is on the private field. IsEmptyImage, the public property over it, has no
        /// such attribute, so Newtonsoft still writes the flag. A new instance reports an empty
        /// image until IsEmptyImage is set to false.
        /// </summary>
        [JsonIgnore]
        private bool _isEmptyImage = true;

        private long _intImageID;
        public long intImageID
        {
            get { return _intImageID; }
            set { SetProperty(ref _intImageID, value); }
        }

        private long _intInvID;
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        private string _varImgUrl;
        public string varImgUrl
        {
            get { return _varImgUrl; }
            set { SetProperty(ref _varImgUrl, value); }
        }

        /// <summary>
        /// Auto-property with no SetProperty call, so assigning new bytes does not notify bound
        /// views. Newtonsoft writes a byte array as a base64 string.
        /// </summary>
        public byte[] imageByte { get; set; }

        private string _varImage64Data;
        public string varImage64Data
        {
            get { return _varImage64Data; }
            set { SetProperty(ref _varImage64Data, value); }
        }

        /// <summary>
        /// Nothing here keeps this flag in step with the URL, bytes or base64 fields. Callers must
        /// set it themselves.
        /// </summary>
        public bool IsEmptyImage
        {
            get { return _isEmptyImage; }
            set { SetProperty(ref _isEmptyImage, value); }
        }

        private ImageSource _imageSource;
        /// <summary>
        /// The ImageSource is a UI object and is left out of JSON. After deserialization it is null
        /// until code assigns it.
        /// </summary>
        [JsonIgnore]
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
