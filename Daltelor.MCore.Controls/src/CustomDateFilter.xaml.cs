/*
 * Links a pair of date pickers, DatePicker_from and DatePicker_to, to the two-way bindable
 * properties dtFrom and dtTo. Setting a property by binding or code moves its picker to that date,
 * and a date picked by the user is written back to the property. With Validate on, a start date
 * after the end or an end date before the start is undone by putting the picker back to the stored
 * date, so the properties never take that value. ItemSpacing is passed on as the spacing of
 * ThisStackLayout.
 */
using System;
using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    public partial class CustomDateFilter : ContentView
    {
        /// <summary>
        /// When dtFrom changes, the picker is moved and may raise its date-changed event, whose
        /// handler writes the same date back; the loop stops because SetValue with an unchanged
        /// value does not call this callback again.
        /// </summary>
        public static readonly BindableProperty dtFromProperty = BindableProperty.Create(propertyName: nameof(dtFrom),
            returnType: typeof(DateTime),
            declaringType: typeof(CustomDateFilter),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            validateValue: null,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var _this = (CustomDateFilter)bindable;
                _this.DatePicker_from.Date = (DateTime)newvalue;
            });


        public static readonly BindableProperty dtToProperty =
            BindableProperty.Create(propertyName: nameof(dtTo),
                returnType: typeof(DateTime),
                declaringType: typeof(CustomDateFilter),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var _this = (CustomDateFilter)bindable;
                    _this.DatePicker_to.Date = (DateTime)newvalue;
                });

        public static readonly BindableProperty validateProperty = BindableProperty.Create(propertyName: nameof(Validate),
            returnType: typeof(bool),
            declaringType: typeof(CustomDateFilter),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var _this = (CustomDateFilter)bindable;
                _this.Validate = (bool)newvalue;
            });

        /// <summary>
        /// The callback runs only when the value actually changes, so the layout keeps its XAML
        /// spacing until ItemSpacing is set to something other than 6.
        /// </summary>
        public static readonly BindableProperty itemSpacingProperty = BindableProperty.Create(propertyName: nameof(ItemSpacing),
            returnType: typeof(double),
            declaringType: typeof(CustomDateFilter),
            defaultValue: 6d,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var _this = (CustomDateFilter)bindable;
                _this.ThisStackLayout.Spacing = (double)newvalue;
            });

        public double ItemSpacing
        {
            get { return (double)GetValue(itemSpacingProperty); }
            set { SetValue(itemSpacingProperty, value); }
        }

        public DateTime dtFrom
        {
            get { return (DateTime)GetValue(dtFromProperty); }
            set { SetValue(dtFromProperty, value); }
        }

        public DateTime dtTo
        {
            get { return (DateTime)GetValue(dtToProperty); }
            set { SetValue(dtToProperty, value); }
        }

        public bool Validate
        {
            get { return (bool)GetValue(validateProperty); }
            set { SetValue(validateProperty, value); }
        }

        public CustomDateFilter()
        {
            InitializeComponent();
        }

        private void DatePicker_from_DateSelected(object sender, DateChangedEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                // With Validate off, any start date is taken.
                if (Validate)
                {
                    // Example with dtFrom 1 March and dtTo 10 March: picking 15 March fails this
                    // check and the picker returns to 1 March with dtFrom unchanged, while picking
                    // 5 March is stored. Equal dates pass because the comparison is strict.
                    if (datePicker.Date > dtTo)
                    {
                        // Resetting the picker raises its date-changed event again; the restored
                        // date passes the check as long as dtFrom is not after dtTo, so that
                        // second pass only rewrites the same dtFrom.
                        datePicker.Date = dtFrom;
                        return;
                    }
                }

                dtFrom = datePicker.Date;
            }
        }

        private void DatePicker_to_DateSelected(object sender, DateChangedEventArgs e)
        {
            var datePicker = sender as DatePicker;
            if (datePicker != null)
            {
                if (Validate)
                {
                    // Mirrors the start check: an end date before dtFrom is undone by restoring
                    // dtTo, and the return keeps the rejected date out of the property.
                    if (datePicker.Date < dtFrom)
                    {
                        datePicker.Date = dtTo;
                        return;
                    }
                }

                dtTo = datePicker.Date;
            }
        }
    }
}
