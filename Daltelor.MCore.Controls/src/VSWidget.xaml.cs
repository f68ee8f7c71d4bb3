/*
 * Shows a card with a title, two values each with a subtitle, and a progress ring with a
 * percentage label. Every displayed value is a bindable property on the card itself, so callers
 * and XAML bind to the card rather than to its inner elements. The constructor connects each inner
 * element to these properties with one-way bindings whose source is the card. The bindings
 * therefore work whatever BindingContext a consumer assigns to the card, and a change to any
 * property is pushed straight to its label or to the ring.
 */
using ProgressRingControl.Forms.Plugin;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.MCore.Controls
{
    public partial class VSWidget : CardView
    {
        /// <summary>
        /// Title and the other string properties have no default value, so they start as null and
        /// their labels stay empty until a value is set.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(propertyName: nameof(Title), returnType: typeof(String), declaringType: typeof(VSWidget));

        public static readonly BindableProperty FirstValueProperty =
            BindableProperty.Create(propertyName: nameof(FirstValue), returnType: typeof(String), declaringType: typeof(VSWidget));

        public static readonly BindableProperty FirstValueSubTitleProperty =
            BindableProperty.Create(propertyName: nameof(FirstValueSubTitle), returnType: typeof(String), declaringType: typeof(VSWidget));

        public static readonly BindableProperty SecondValueProperty =
            BindableProperty.Create(propertyName: nameof(SecondValue), returnType: typeof(String), declaringType: typeof(VSWidget));

        public static readonly BindableProperty SecondValueSubTitleProperty =
            BindableProperty.Create(propertyName: nameof(SecondValueSubTitle), returnType: typeof(String), declaringType: typeof(VSWidget));

        /// <summary>
        /// The ring is drawn in black unless a color is supplied.
        /// </summary>
        public static readonly BindableProperty RingProgressColorProperty =
            BindableProperty.Create(propertyName: nameof(RingProgressColor), returnType: typeof(Color), declaringType: typeof(VSWidget), defaultValue: Color.Black);

        /// <summary>
        /// One color drives all six labels, so the text stays readable against the card with a
        /// white default.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(propertyName: nameof(TextColor), returnType: typeof(Color), declaringType: typeof(VSWidget), defaultValue: Color.White);

        /// <summary>
        /// Progress drives only the ring and ProgressInPercent drives only the label; neither is
        /// computed from the other, so callers must set both, e.g. 0.42 and 42.
        /// </summary>
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(propertyName: nameof(Progress), returnType: typeof(double), declaringType: typeof(VSWidget), defaultValue: 0.0);

        public static readonly BindableProperty ProgressInPercentProperty =
            BindableProperty.Create(propertyName: nameof(ProgressInPercent), returnType: typeof(double), declaringType: typeof(VSWidget), defaultValue: 0.0);


        public String Title
        {
            get { return (String)GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        public String FirstValue
        {
            get { return (String)GetValue(FirstValueProperty); }
            set { this.SetValue(FirstValueProperty, value); }
        }

        public String FirstValueSubTitle
        {
            get { return (String)GetValue(FirstValueSubTitleProperty); }
            set { this.SetValue(FirstValueSubTitleProperty, value); }
        }

        public String SecondValue
        {
            get { return (String)GetValue(SecondValueProperty); }
            set { this.SetValue(SecondValueProperty, value); }
        }

        public String SecondValueSubTitle
        {
            get { return (String)GetValue(SecondValueSubTitleProperty); }
            set { this.SetValue(SecondValueSubTitleProperty, value); }
        }

        public Color RingProgressColor
        {
            get { return (Color)GetValue(RingProgressColorProperty); }
            set { this.SetValue(RingProgressColorProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { this.SetValue(TextColorProperty, value); }
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { this.SetValue(ProgressProperty, value); }
        }

        public double ProgressInPercent
        {
            get { return (double)GetValue(ProgressInPercentProperty); }
            set { this.SetValue(ProgressInPercentProperty, value); }
        }

        /// <summary>
        /// Builds the element tree, then binds each inner element to the card's own properties.
        /// </summary>
        public VSWidget()
        {
            // Must run before the bindings, because it assigns the named elements such as lblTitle
            // that the following calls use.
            InitializeComponent();

            // Because source is this, the binding ignores the card's BindingContext, and OneWay
            // means edits to the label never flow back into Title.
            lblTitle.SetBinding(Label.TextProperty, new Binding(nameof(Title), BindingMode.OneWay, source: this));
            lblTitle.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), BindingMode.OneWay, source: this));

            lblFirstValue.SetBinding(Label.TextProperty, new Binding(nameof(FirstValue), BindingMode.OneWay, source: this));
            lblFirstValue.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), BindingMode.OneWay, source: this));

            lblFirstValueSub.SetBinding(Label.TextProperty, new Binding(nameof(FirstValueSubTitle), BindingMode.OneWay, source: this));
            lblFirstValueSub.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), BindingMode.OneWay, source: this));

            lblSecondValue.SetBinding(Label.TextProperty, new Binding(nameof(SecondValue), BindingMode.OneWay, source: this));
            lblSecondValue.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), BindingMode.OneWay, source: this));

            lblSecondValueSub.SetBinding(Label.TextProperty, new Binding(nameof(SecondValueSubTitle), BindingMode.OneWay, source: this));
            lblSecondValueSub.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), BindingMode.OneWay, source: this));

            // The ring's own color property takes RingProgressColor, while its fill level comes
            // from the Progress property declared on ProgressBar.
            prgProgress.SetBinding(ProgressRing.RingProgressColorProperty, new Binding(nameof(RingProgressColor), BindingMode.OneWay, source: this));
            prgProgress.SetBinding(ProgressBar.ProgressProperty, new Binding(nameof(Progress), BindingMode.OneWay, source: this));
            
            // The N0 format rounds to a whole number with group separators, so 42.6 shows as "43"
            // and 1234.5 as "1,235" in an English culture; any percent sign must come from the
            // layout.
            lblProgress.SetBinding(Label.TextProperty, new Binding(nameof(ProgressInPercent), BindingMode.OneWay, source: this, stringFormat: "{0:N0}"));
            lblProgress.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), BindingMode.OneWay, source: this));
        }
    }
}
