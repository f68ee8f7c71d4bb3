/*
 * Holds the data behind a simple info-value widget: two titles, a value string, a color, tooltip
 * text and a grid row and column. Each stored property writes through the base SetProperty. varRGB
 * is a text view over clrColor: reading it formats the color as "r,g,b", and writing it parses
 * that form back.
 */
using System;

using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;

using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Models
{
    public class DashboardComponentInfoValueData : BindableBase
    {
        #region Properties

        private string _varComponentTitle;
        public string varComponentTitle
        {
            get => _varComponentTitle;
            set => SetProperty(ref _varComponentTitle, value);
        }

        private string _varTitle;
        public string varTitle
        {
            get => _varTitle;
            set => SetProperty(ref _varTitle, value);
        }

        private string _varValue;
        public string varValue
        {
            get => _varValue;
            set => SetProperty(ref _varValue, value);
        }

        private Color _clrColor;
        public Color clrColor
        {
            get => _clrColor;
            set => SetProperty(ref _clrColor, value);
        }

        private string _varTooltipHeader;
        public string varTooltipHeader
        {
            get => _varTooltipHeader;
            set => SetProperty(ref _varTooltipHeader, value);
        }

        private string _varTooltipDesc;
        public string varTooltipDesc
        {
            get => _varTooltipDesc;
            set => SetProperty(ref _varTooltipDesc, value);
        }

        /// <summary>
        /// Unlike the gauge model, a failed parse leaves clrColor as it was rather than resetting
        /// it.
        /// </summary>
        public string varRGB
        {
            get
            {
                // Scales Color's 0-1 doubles to the 0-255 integer form the setter parses.
                Color color = this.clrColor;
                return $"{(int)Math.Round(color.R * 255)},{(int)Math.Round(color.G * 255)},{(int)Math.Round(color.B * 255)}";
            }
            set
            {
                // A null value, fewer than three comma parts, or a non-integer part throws before
                // clrColor is assigned, so a partial update can't happen.
                try
                {
                    string[] color = value.Split(',');
                    clrColor = Color.FromRgb(int.Parse(color[0].Trim()), int.Parse(color[1].Trim()), int.Parse(color[2].Trim()));
                }
                catch (Exception exc)
                {
                    ErrorHelper.LogAndAlert("Failed to load color for Simple Info Value Widget", exc);
                }
            }
        }

        /// <summary>
        /// GridRow and GridColumn are plain stored integers. Nothing in this class checks them
        /// against a grid size.
        /// </summary>
        private int _gridRow;
        public int GridRow
        {
            get => _gridRow;
            set => SetProperty(ref _gridRow, value);
        }

        private int _gridColumn;
        public int GridColumn
        {
            get => _gridColumn;
            set => SetProperty(ref _gridColumn, value);
        }

        #endregion
    }
}
