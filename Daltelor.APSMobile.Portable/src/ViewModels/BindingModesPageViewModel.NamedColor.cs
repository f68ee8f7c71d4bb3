/*
 * Names the public static Xamarin.Forms Color field nearest to a given colour, leaving out Default
 * and Accent, by ordering the fields on squared RGB distance and taking the first name.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class BindingModesPageViewModel
    {
        private Color _color;
    }

    /// <summary>
    /// The named colours of Xamarin.Forms, to name the one nearest to a colour.
    /// </summary>
    public static class NamedColor
    {
        public static string GetNearestColorName(Color color)
        {
            return typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(Color) && f.Name != nameof(Color.Default) && f.Name != nameof(Color.Accent))
                .OrderBy(f => Distance(color, (Color)f.GetValue(null)))
                .Select(f => f.Name)
                .FirstOrDefault();
        }

        /// <summary>
        /// Squared distance orders the colours the same way as true distance, so no square root is
        /// needed; alpha is not compared.
        /// </summary>
        private static double Distance(Color a, Color b)
        {
            return Math.Pow(a.R - b.R, 2) + Math.Pow(a.G - b.G, 2) + Math.Pow(a.B - b.B, 2);
        }
    }
}
