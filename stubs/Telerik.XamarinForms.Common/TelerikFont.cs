// Stand-in for Telerik UI for Xamarin (TelerikFont) written for this project; not the vendor's code.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Common
{
    /// <summary>Holds the attached UseEmbeddedFont flag; there is no embedded font to load here.</summary>
    public static class TelerikFont
    {
        public static readonly BindableProperty UseEmbeddedFontProperty =
            BindableProperty.CreateAttached("UseEmbeddedFont", typeof(bool), typeof(TelerikFont), false);

        public static bool GetUseEmbeddedFont(BindableObject view) => (bool)view.GetValue(UseEmbeddedFontProperty);

        public static void SetUseEmbeddedFont(BindableObject view, bool value) => view.SetValue(UseEmbeddedFontProperty, value);
    }
}
