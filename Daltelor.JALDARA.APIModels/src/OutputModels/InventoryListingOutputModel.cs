/*
 * Holds one row of an inventory listing and turns image data, received as a URL or as base64 text,
 * into an ImageSource for display. Most properties store their value through the inherited
 * SetProperty. The two image setters also update blnContainImg and ImageSource as a side effect,
 * so when a deserializer assigns both varImgUrl and varImage64Data, the later successful
 * assignment decides the image. bitIsPromo is computed from the string blnIsPromo on each read,
 * and both it and ImageSource carry JsonIgnore, so Json.NET neither writes nor reads them.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using System.IO;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class InventoryListingOutputModel : BindableBase
    {
        #region Variable
        private long _intInvID;
        private string _charItemCode;
        private string _varDesc;
        private string _varModel;
        private string _varBrandNm;
        private decimal _decListPrice;
        private decimal _decQtyOnHand;
        private decimal _decCost;
        private decimal _decAvgCost;
        private string _charOEM;
        private string _charCurrCode;
        private string _varOENo;
        private string _charAssemblyType;
        private string _charSuppItemCode;
        private bool _blnContainImg;
        private long _intRecordCount;
        private long _intCountInCart;
        private string _varImgUrl;
        private string _varImage64Data;

        #region Mobile
        private string _varMobileLeftDisplayLine1;
        private string _varMobileLeftDisplayLine2;
        private string _varMobileLeftDisplayLine3;
        private string _varMobileRightDisplayLine1;

        private string _varMobileGridDisplayLine1;
        private string _varMobileGridDisplayLine2;
        private string _varMobileGridDisplayLine3;

        private decimal _decMobileUnitPrice;

        private string _blnIsPromo;
        /// <summary>
        /// Every new row starts with the local noimage.png file as its image, so a row whose URL
        /// and base64 data are both blank still shows that placeholder.
        /// </summary>
        private ImageSource _imageSource = ImageSource.FromFile("noimage.png");
        private long _intGSTGrpID;
        private decimal _decGSTRate;
        #endregion

        #endregion

        #region Property
        /// <summary>
        /// Primary Key
        /// </summary>
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        public string varBrandNm
        {
            get { return _varBrandNm; }
            set { SetProperty(ref _varBrandNm, value); }
        }

        public decimal decListPrice
        {
            get { return _decListPrice; }
            set { SetProperty(ref _decListPrice, value); }
        }

        public decimal decQtyOnHand
        {
            get { return _decQtyOnHand; }
            set { SetProperty(ref _decQtyOnHand, value); }
        }

            
        /// <summary>
        /// These six auto-properties skip SetProperty, so assigning them does not pass through the
        /// change handling that the other properties use.
        /// </summary>
        public long intBrandID { get; set; }

        public long intGrpID { get; set; }

        public long intItemTypeID { get; set; }

        public long intStockUnitID { get; set; }

        public decimal decMinimumSP { get; set; }

        public decimal decRecommendedPrice { get; set; }

        public decimal decCost
        {
            get { return _decCost; }
            set { SetProperty(ref _decCost, value); }
        }

        public decimal decAvgCost
        {
            get { return _decAvgCost; }
            set { SetProperty(ref _decAvgCost, value); }
        }

        public string charOEM
        {
            get { return _charOEM; }
            set { SetProperty(ref _charOEM, value); }
        }

        public string charCurrCode
        {
            get { return _charCurrCode; }
            set { SetProperty(ref _charCurrCode, value); }
        }

        public string varOENo
        {
            get { return _varOENo; }
            set { SetProperty(ref _varOENo, value); }
        }

        public string charAssemblyType
        {
            get { return _charAssemblyType; }
            set { SetProperty(ref _charAssemblyType, value); }
        }

        public string charSuppItemCode
        {
            get { return _charSuppItemCode; }
            set { SetProperty(ref _charSuppItemCode, value); }
        }

        public bool blnContainImg
        {
            get { return _blnContainImg; }
            set { SetProperty(ref _blnContainImg, value); }
        }
        public long intRecordCount
        {
            get { return _intRecordCount; }
            set { SetProperty(ref _intRecordCount, value); }
        }

        public long intCountInCart
        {
            get { return _intCountInCart; }
            set { SetProperty(ref _intCountInCart, value); }
        }

        /// <summary>
        /// The getter is varBrandNm itself, and the setter forwards only non-blank values.
        /// Assigning null, "" or "   " therefore leaves the existing brand name in place rather
        /// than clearing it.
        /// </summary>
        public string varBrandNmForDisplay
        {
            get { return varBrandNm; }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    varBrandNm = value;
                }
            }
        }

        public string varImgUrl
        {
            get { return _varImgUrl; }
            set
            {
                // A null or blank URL is ignored entirely: the old URL, blnContainImg and
                // ImageSource all stay as they were.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // The suffix check is case-insensitive, so a URL ending in "/NoImage.PNG" also
                    // sets blnContainImg to false, while any other non-blank URL sets it to true.
                    blnContainImg = !value.ToLower().EndsWith("noimage.png");
                    // The stored URL is trimmed, and the checks below read it back through
                    // varImgUrl, so a value with surrounding spaces is tested in its trimmed form.
                    SetProperty(ref _varImgUrl, value.Trim());
                    // Any exception while building the image source is swallowed. In that case
                    // varImgUrl and blnContainImg already hold their new values, but ImageSource
                    // keeps its previous one.
                    try
                    {
                        // An absolute, well-formed URI becomes a UriImageSource with caching off,
                        // so each load fetches it again. Anything else, such as a bare file name,
                        // is treated as a local file.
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
                }
            }
        }
        public string varImage64Data
        {
            get { return _varImage64Data; }
            set
            {
                // As with the URL, blank input is ignored and leaves every image field untouched.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // The stored text is trimmed, but the decoding lambda below captures the
                    // original value.
                    SetProperty(ref _varImage64Data, value.Trim());
                    try
                    {
                        // FromStream only keeps the factory, and Convert.FromBase64String runs
                        // when the image is loaded. Text that is not valid base64 therefore does
                        // not fail here, and blnContainImg still becomes true.
                        ImageSource = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(value)));
                        blnContainImg = true;
                    }
                    catch { }
                }
            }
        }
        #region Mobile
        /// <summary>
        /// JsonIgnore keeps this property out of Json.NET serialization; its value comes only from
        /// the two image setters or the field default.
        /// </summary>
        [JsonIgnore]
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        /// <summary>
        /// The mobile display lines and unit price are stored exactly as given; nothing in this
        /// class builds them from the description, model or price fields.
        /// </summary>
        public string varMobileLeftDisplayLine1
        {
            get { return _varMobileLeftDisplayLine1; }
            set { SetProperty(ref _varMobileLeftDisplayLine1, value); }
        }
        public string varMobileLeftDisplayLine2
        {
            get { return _varMobileLeftDisplayLine2; }
            set { SetProperty(ref _varMobileLeftDisplayLine2, value); }
        }
        public string varMobileLeftDisplayLine3
        {
            get { return _varMobileLeftDisplayLine3; }
            set { SetProperty(ref _varMobileLeftDisplayLine3, value); }
        }
        public string varMobileRightDisplayLine1
        {
            get { return _varMobileRightDisplayLine1; }
            set { SetProperty(ref _varMobileRightDisplayLine1, value); }
        }
        public string varMobileGridDisplayLine1
        {
            get { return _varMobileGridDisplayLine1; }
            set { SetProperty(ref _varMobileGridDisplayLine1, value); }
        }
        public string varMobileGridDisplayLine2
        {
            get { return _varMobileGridDisplayLine2; }
            set { SetProperty(ref _varMobileGridDisplayLine2, value); }
        }
        public string varMobileGridDisplayLine3
        {
            get { return _varMobileGridDisplayLine3; }
            set { SetProperty(ref _varMobileGridDisplayLine3, value); }
        }
        public decimal decMobileUnitPrice
        {
            get { return _decMobileUnitPrice; }
            set { SetProperty(ref _decMobileUnitPrice, value); }
        }

        [JsonIgnore]
        public bool bitIsPromo
        {
            // Computed on each read: "true", "TRUE" or "True" give true, null gives false through
            // the null-conditional, and "1", "yes" or " true" with a leading space also give
            // false.
            get { return blnIsPromo?.ToUpper() == "TRUE" ? true : false; }
        }

        /// <summary>
        /// The promo flag arrives as a string, and bitIsPromo is its typed, read-only view with no
        /// backing field of its own.
        /// </summary>
        public string blnIsPromo
        {
            get { return _blnIsPromo; }
            set { SetProperty(ref _blnIsPromo, value); }
        }

        public long intGSTGrpID
        {
            get { return _intGSTGrpID; }
            set { SetProperty(ref _intGSTGrpID, value); }
        }

        public decimal decGSTRate
        {
            get { return _decGSTRate; }
            set { SetProperty(ref _decGSTRate, value); }
        }
        #endregion

        #endregion
    }
}
