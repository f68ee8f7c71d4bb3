/*
 * A RadEntry subclass that keeps numeric text in en-US format with DecimalPlaces decimals and, on
 * losing focus, puts back the last accepted text when the entry is out of range or does not parse.
 * previousText holds that last accepted text; it is updated when the native control loads with
 * text, when DecimalPlaces is set through its property, and when a value is accepted on unfocus.
 * The range check runs only while NumericMinValue and NumericMaxValue differ, and both default to
 * zero.
 */
using System;
using System.Globalization;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    public class CustomTelerikRadEntry : RadEntry
    {
        public static readonly BindableProperty NumericMaxValueProperty = BindableProperty.Create(propertyName: nameof(NumericMaxValue),
            returnType: typeof(decimal),
            declaringType: typeof(CustomTelerikRadEntry),
            defaultValue: decimal.Zero,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty NumericMinValueProperty = BindableProperty.Create(propertyName: nameof(NumericMinValue),
            returnType: typeof(decimal),
            declaringType: typeof(CustomTelerikRadEntry),
            defaultValue: decimal.Zero,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty DecimalPointsProperty = BindableProperty.Create(propertyName: nameof(DecimalPlaces),
            returnType: typeof(int),
            declaringType: typeof(CustomTelerikRadEntry),
            defaultValue: 2,
            defaultBindingMode: BindingMode.OneWay);

        public decimal NumericMaxValue
        {
            get { return (decimal)base.GetValue(NumericMaxValueProperty); }
            set { base.SetValue(NumericMaxValueProperty, value); }
        }

        public decimal NumericMinValue
        {
            get { return (decimal)base.GetValue(NumericMinValueProperty); }
            set { base.SetValue(NumericMinValueProperty, value); }
        }

        public int DecimalPlaces
        {
            get { return (int)base.GetValue(DecimalPointsProperty); }
            // This reformatting runs only through this CLR setter; values that arrive by binding
            // call SetValue directly and skip it. With 2 places, "3.14159" becomes "3.14", and
            // text that does not parse, including empty text, is replaced by NumericMinValue, for
            // example "0.00".
            set
            {
                base.SetValue(DecimalPointsProperty, value);
                // The "F" format with no precision uses NumberDecimalDigits, so this line sets how
                // many decimals the formatting below writes.
                cultureinfo.NumberFormat.NumberDecimalDigits = DecimalPlaces;

                base.Text = decimal.TryParse(base.Text, NumberStyles.Number, cultureinfo, out var num)
                    ? num.ToString("F", cultureinfo)
                    : NumericMinValue.ToString("F", cultureinfo);

                previousText = base.Text;
            }
        }

        /// <summary>
        /// A per-instance en-US culture makes "." the decimal separator and "," the group separator
        /// whatever the device culture is, so "1,234.5" parses as 1234.5 and is written back as
        /// "1234.50" with 2 places.
        /// </summary>
        CultureInfo cultureinfo = new System.Globalization.CultureInfo("en-US");
        string previousText;

        public CustomTelerikRadEntry()
        {
            base.Unfocused += CustomTelerikRadEntry_Unfocused;
            base.NativeControlLoaded += CustomTelerikRadEntry_NativeControlLoaded;
        }

        /// <summary>
        /// Text that is empty when the control loads is left empty, and previousText stays null.
        /// </summary>
        private void CustomTelerikRadEntry_NativeControlLoaded(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(base.Text) && cultureinfo != null)
            {
                cultureinfo.NumberFormat.NumberDecimalDigits = DecimalPlaces;

                base.Text = decimal.TryParse(base.Text, NumberStyles.Number, cultureinfo, out var num)
                    ? num.ToString("F", cultureinfo)
                    : NumericMinValue.ToString("F", cultureinfo);

                previousText = base.Text;
            }
        }

        private void CustomTelerikRadEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(base.Text))
            {
                // When the bounds are equal, as with both at their default of zero, the text is
                // left exactly as typed, neither reformatted nor recorded.
                if (NumericMinValue != NumericMaxValue)
                {
                    if (decimal.TryParse(base.Text, NumberStyles.Number, cultureinfo, out var num))
                    {
                        // Bounds are inclusive. With a minimum of 0, a maximum of 100 and 2
                        // places, "50.5" becomes "50.50" and is remembered, while "150" reverts to
                        // previousText.
                        if ((num <= NumericMaxValue) && (num >= NumericMinValue))
                        {
                            base.Text = num.ToString("F", cultureinfo);
                            previousText = base.Text;
                        }
                        else
                        {
                            // previousText is null until the control loads with a value, a value
                            // is accepted or DecimalPlaces is set; before that an invalid entry
                            // clears the field.
                            base.Text = previousText;
                        }
                    }
                    else
                    {
                        // Text that does not parse, such as "abc", is undone the same way as an
                        // out-of-range value.
                        base.Text = previousText;
                    }
                }
            }
        }
    }
}
