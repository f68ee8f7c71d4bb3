// Stand-in for Telerik UI for Xamarin (Input.BorderStyle) written for this project; not the vendor's code.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>Border values of a RadEntry, kept as given (nothing is drawn).</summary>
    public class BorderStyle
    {
        public Color BorderColor { get; set; }

        public Thickness BorderThickness { get; set; }

        public double CornerRadius { get; set; }
    }
}
