/*
 * Holds the data behind a gauge widget: the scale's min and max, the current value and its display
 * text, three start/end ranges each with a color, a title and tooltip text. Each stored property
 * writes through the base SetProperty. The three varRGBRange properties store nothing of their
 * own. They are text views over clrRange1 to clrRange3: setting one parses an "r,g,b" string into
 * the matching Color, and reading one formats that Color back. StringToColor and ColorToString are
 * the two halves of that round trip.
 */
using System;

using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Models
{
    public class DashboardComponentGaugeData : BindableBase
    {
        #region Properties

        private decimal _decMinValue;
        public decimal decMinValue
        {
            get { return _decMinValue; }
            set { base.SetProperty(ref this._decMinValue, value); }
        }

        private decimal _decMaxValue;
        public decimal decMaxValue
        {
            get { return _decMaxValue; }
            set { base.SetProperty(ref this._decMaxValue, value); }
        }

        private decimal _decValue;
        public decimal decValue
        {
            get { return _decValue; }
            set { base.SetProperty(ref this._decValue, value); }
        }

        private string _varDisplayValue;
        public string varDisplayValue
        {
            get { return _varDisplayValue; }
            set { base.SetProperty(ref this._varDisplayValue, value); }
        }

        private decimal _decRange1Start;
        public decimal decRange1Start
        {
            get { return _decRange1Start; }
            set { base.SetProperty(ref this._decRange1Start, value); }
        }

        private decimal _decRange1End;
        public decimal decRange1End
        {
            get { return _decRange1End; }
            set { base.SetProperty(ref this._decRange1End, value); }
        }

        /// <summary>
        /// Writing here only assigns clrRange1, so SetProperty is called with clrRange1's name and
        /// never with varRGBRange1's. Reading always rebuilds the text from the current clrRange1.
        /// </summary>
        public string varRGBRange1
        {
            get { return ColorToString(clrRange1); }
            set { clrRange1 = StringToColor(value); }
        }

        private decimal _decRange2Start;
        public decimal decRange2Start
        {
            get { return _decRange2Start; }
            set { base.SetProperty(ref this._decRange2Start, value); }
        }

        private decimal _decRange2End;
        public decimal decRange2End
        {
            get { return _decRange2End; }
            set { base.SetProperty(ref this._decRange2End, value); }
        }

        /// <summary>
        /// Works like varRGBRange1, but over clrRange2.
        /// </summary>
        public string varRGBRange2
        {
            get { return ColorToString(clrRange2); }
            set { clrRange2 = StringToColor(value); }
        }

        private decimal _decRange3Start;
        public decimal decRange3Start
        {
            get { return _decRange3Start; }
            set { base.SetProperty(ref this._decRange3Start, value); }
        }

        private decimal _decRange3End;
        public decimal decRange3End
        {
            get { return _decRange3End; }
            set { base.SetProperty(ref this._decRange3End, value); }
        }

        /// <summary>
        /// Works like varRGBRange1, but over clrRange3.
        /// </summary>
        public string varRGBRange3
        {
            get { return ColorToString(clrRange3); }
            set { clrRange3 = StringToColor(value); }
        }

        private string _varTitle;
        public string varTitle
        {
            get { return _varTitle; }
            set { base.SetProperty(ref this._varTitle, value); }
        }

        private string _varTooltipHeader;
        public string varTooltipHeader
        {
            get { return _varTooltipHeader; }
            set { base.SetProperty(ref this._varTooltipHeader, value); }
        }

        private string _varTooltipDesc;
        public string varTooltipDesc
        {
            get { return _varTooltipDesc; }
            set { base.SetProperty(ref this._varTooltipDesc, value); }
        }

        private decimal _decDisplayValDecimalPlaces;
        public decimal decDisplayValDecimalPlaces
        {
            get { return _decDisplayValDecimalPlaces; }
            set { base.SetProperty(ref this._decDisplayValDecimalPlaces, value); }
        }

        /// <summary>
        /// The three Color properties are the real storage behind the varRGBRange strings, so a
        /// value set through either form can be read back through the other.
        /// </summary>
        private Color _clrRange1;
        public Color clrRange1
        {
            get { return _clrRange1; }
            set { base.SetProperty(ref this._clrRange1, value); }
        }

        private Color _clrRange2;
        public Color clrRange2
        {
            get { return _clrRange2; }
            set { base.SetProperty(ref this._clrRange2, value); }
        }

        private Color _clrRange3;
        public Color clrRange3
        {
            get { return _clrRange3; }
            set { base.SetProperty(ref this._clrRange3, value); }
        }

        #endregion

        #region Conversion specific fucntions
        /*These functions are for conversions to specific fields - RGB values*/

        private Color StringToColor(string value)
        {
            // Every parse failure lands in the catch below. A null string, fewer than three comma
            // parts, or a part that isn't an integer all end there.
            try
            {
                string[] color = value.Split(',');
                // Trim lets spaced input such as "125, 210, 100" parse the same as "125,210,100".
                // Parts after the third are ignored.
                return Color.FromRgb(int.Parse(color[0].Trim()), int.Parse(color[1].Trim()), int.Parse(color[2].Trim()));
            }
            catch (Exception exc)
            {
                // After logging and alerting, the range gets Color.Default instead of an error, so
                // one bad string does not stop the gauge from loading.
                ErrorHelper.LogAndAlert("Failed to load color for Gauge Widget", exc);
                return Color.Default;
            }
        }

        /// <summary>
        /// Math.Round uses banker's rounding. A channel of 0.5 gives 127.5, which becomes 128, the
        /// even neighbour.
        /// </summary>
        private string ColorToString(Color color)
        {
            // Color.R/G/B are doubles from 0 to 1, so each is scaled back to a 0-255 integer
            // such as "125,210,100", which StringToColor can read back.
            return $"{(int)Math.Round(color.R * 255)},{(int)Math.Round(color.G * 255)},{(int)Math.Round(color.B * 255)}";
        }

        #endregion
    }
}
