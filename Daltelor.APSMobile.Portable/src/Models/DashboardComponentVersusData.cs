/*
 * Holds the data behind a versus widget: a title, two description and value pairs, scale and gauge
 * numbers, an image index, a base color with a lighter shade, and tooltip text. Each string field
 * starts as string.Empty rather than null. Writing varRGB sets both clrColor and clrLighterColor
 * at once. Writing intGaugePercent keeps intGaugeDouble as its fraction of 1. Most other
 * properties write through the base SetProperty.
 */
using System;

using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Models
{
    public class DashboardComponentVersusData : BindableBase
    {
        #region Properties

        /// <summary>
        /// Each string field below starts as string.Empty, so reading a property before it is set
        /// returns an empty string, not null.
        /// </summary>
        private string _varTitle = string.Empty;

        public string varTitle
        {
            get => _varTitle;
            set => SetProperty(ref _varTitle, value);
        }

        private string _varDesc1 = string.Empty;

        public string varDesc1
        {
            get => _varDesc1;
            set => SetProperty(ref _varDesc1, value);
        }

        private string _varValue1 = string.Empty;

        public string varValue1
        {
            get => _varValue1;
            set => SetProperty(ref _varValue1, value);
        }

        private string _varDesc2 = string.Empty;

        public string varDesc2
        {
            get => _varDesc2;
            set => SetProperty(ref _varDesc2, value);
        }

        private string _varValue2 = string.Empty;

        public string varValue2
        {
            get => _varValue2;
            set => SetProperty(ref _varValue2, value);
        }

        private double _intScaleValue;

        public double intScaleValue
        {
            get => _intScaleValue;
            set => SetProperty(ref _intScaleValue, value);
        }

        private string _varGaugeValue = string.Empty;

        public string varGaugeValue

        {
            get => _varGaugeValue;
            set => SetProperty(ref _varGaugeValue, value);
        }

        private int _intImageIndex;

        public int intImageIndex
        {
            get => _intImageIndex;
            set => SetProperty(ref _intImageIndex, value);
        }

        /// <summary>
        /// intGaugeDouble can be set directly, but the intGaugePercent setter overwrites it. It is
        /// a double despite its prefix.
        /// </summary>
        private double _intGaugeDouble;

        public double intGaugeDouble
        {
            get => _intGaugeDouble;
            set => SetProperty(ref _intGaugeDouble, value);
        }

        private Color _clrColor;

        public Color clrColor
        {
            get => _clrColor;
            set => SetProperty(ref _clrColor, value);
        }

        private Color _clrLighterColor;

        public Color clrLighterColor
        {
            get => _clrLighterColor;
            set => SetProperty(ref _clrLighterColor, value);
        }

        private string _varTooltipHeader = string.Empty;

        public string varTooltipHeader
        {
            get => _varTooltipHeader;
            set => SetProperty(ref _varTooltipHeader, value);
        }

        private string _varTooltipDesc = string.Empty;

        public string varTooltipDesc
        {
            get => _varTooltipDesc;
            set => SetProperty(ref _varTooltipDesc, value);
        }

        /// <summary>
        /// Like intScaleValue, this is a double despite its prefix.
        /// </summary>
        private double _intGaugePercent;

        public double intGaugePercent
        {
            get => _intGaugePercent;
            set
            {
                // The raw percent is stored without SetProperty, so the only SetProperty call here
                // is the one made by the intGaugeDouble assignment below.
                _intGaugePercent = value;
                // Turns a percent into a fraction. For example, 75 becomes 0.75.
                intGaugeDouble = value / 100.0;
            }
        }

        /// <summary>
        /// Format: "125,210,100"
        /// </summary>
        public string varRGB
        {
            get
            {
                Color color = this.clrColor;
                return $"{(int)Math.Round(color.R * 255)},{(int)Math.Round(color.G * 255)},{(int)Math.Round(color.B * 255)}";
            }
            set
            {
                try
                {
                    string[] color = value.Split(',');
                    // All three parts are parsed here before anything is assigned. If any part
                    // fails, neither clrColor nor clrLighterColor changes.
                    clrColor = Color.FromRgb(int.Parse(color[0].Trim()), int.Parse(color[1].Trim()), int.Parse(color[2].Trim()));

                    // The lighter shade adds 70 to each channel. The re-parse can't fail, because
                    // the line above already parsed the same parts.
                    int r = int.Parse(color[0].Trim()) + 70;
                    int g = int.Parse(color[1].Trim()) + 70;
                    int b = int.Parse(color[2].Trim()) + 70;
                    // Each channel is capped at 255. For example, "125,210,100" gives 195, 280 and
                    // 170, which become 195, 255 and 170.
                    r = r > 255 ? 255 : r;
                    g = g > 255 ? 255 : g;
                    b = b > 255 ? 255 : b;
                    clrLighterColor = Color.FromRgb(r, g, b);
                }
                catch (Exception exc)
                {
                    ErrorHelper.LogAndAlert("Failed to load color for Versus Widget", exc);
                }
            }
        }

        #endregion
    }
}
