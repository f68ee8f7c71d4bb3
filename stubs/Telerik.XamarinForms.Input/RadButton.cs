// Stand-in for Telerik UI for Xamarin (RadButton) written for this project: a plain Xamarin.Forms Button; not the vendor's code.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>A Button with the extra content alignment the app sets.</summary>
    public class RadButton : Button
    {
        public static readonly BindableProperty HorizontalContentAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalContentAlignment), typeof(TextAlignment), typeof(RadButton), TextAlignment.Center);

        public TextAlignment HorizontalContentAlignment
        {
            get => (TextAlignment)GetValue(HorizontalContentAlignmentProperty);
            set => SetValue(HorizontalContentAlignmentProperty, value);
        }
    }
}
