/*
 * Parses "r,g,b" text into an opaque color: " 255, 0,128" gives (255,0,128), and any parts beyond
 * three are ignored. Null, short or out-of-range input is logged and alerted, and yields
 * Transparent.
 */
using System.Drawing;

namespace Daltelor.MCore.Helpers
{
    public static class ColorHelper
    {
        public static Color RGBStringToColor(string rgbstring)
        {
            try
            {
                var RGBArr = rgbstring?.Replace(" ", "").Split(',');
                return System.Drawing.Color.FromArgb(System.Convert.ToByte(RGBArr[0]), System.Convert.ToByte(RGBArr[1]), System.Convert.ToByte(RGBArr[2]));
            }
            catch (System.Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
                return System.Drawing.Color.Transparent;
            }
        }
    }
}
