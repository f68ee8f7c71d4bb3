// Stand-in for Telerik UI for Xamarin (RadCheckBox) written for this project: a plain Xamarin.Forms Switch; not the vendor's code.
using System;
using Telerik.XamarinForms.Primitives.CheckBox;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// A Switch whose toggled state is IsChecked (two-way). Every change of IsChecked raises
    /// IsCheckedChanged.
    /// </summary>
    public class RadCheckBox : Switch
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadCheckBox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadCheckBox)b).OnIsCheckedChanged((bool)n));

        public RadCheckBox()
        {
            Toggled += (s, e) =>
            {
                if (IsChecked != e.Value)
                    SetValueFromRenderer(IsCheckedProperty, e.Value);
            };
        }

        public event EventHandler<IsCheckedChangedEventArgs> IsCheckedChanged;

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public Color CheckedColor { get; set; }

        public Color UncheckedColor { get; set; }

        void OnIsCheckedChanged(bool newValue)
        {
            if (IsToggled != newValue)
                IsToggled = newValue;
            IsCheckedChanged?.Invoke(this, new IsCheckedChangedEventArgs());
        }
    }
}
