/*
 * A Picker subclass that adds two bindable properties, HasBorder and Padding; this class only
 * stores them and nothing in it reads either one.
 */
using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(propertyName: nameof(HasBorder),
            returnType: typeof(bool),
            declaringType: typeof(CustomPicker), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(propertyName: nameof(Padding),
            returnType: typeof(Thickness),
            declaringType: typeof(CustomPicker), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }
    }
}
