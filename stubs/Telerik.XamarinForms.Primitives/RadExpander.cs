// Stand-in for Telerik UI for Xamarin (RadExpander, ExpanderHeader) written for this project: plain Xamarin.Forms views; not the vendor's code.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// Shows its Header and, below it, its Content. Tapping the header flips IsExpanded (which the
    /// app's triggers read); the content is shown either way.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class RadExpander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(ExpanderHeader), typeof(RadExpander), null,
                propertyChanged: (b, o, n) => ((RadExpander)b).OnHeaderChanged((ExpanderHeader)o, (ExpanderHeader)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(RadExpander), null,
                propertyChanged: (b, o, n) => ((RadExpander)b).OnContentChanged((View)o, (View)n));

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(RadExpander), false, BindingMode.TwoWay);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(RadExpander), default(Thickness));

        readonly TapGestureRecognizer headerTap = new TapGestureRecognizer();

        public RadExpander()
        {
            Spacing = 0;
            headerTap.Tapped += (s, e) => SetValueFromRenderer(IsExpandedProperty, !IsExpanded);
        }

        public ExpanderHeader Header
        {
            get => (ExpanderHeader)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public Thickness BorderThickness
        {
            get => (Thickness)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        void OnHeaderChanged(ExpanderHeader oldHeader, ExpanderHeader newHeader)
        {
            if (oldHeader != null)
            {
                oldHeader.GestureRecognizers.Remove(headerTap);
                Children.Remove(oldHeader);
            }
            if (newHeader != null)
            {
                newHeader.GestureRecognizers.Add(headerTap);
                Children.Insert(0, newHeader);
            }
        }

        void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
                Children.Remove(oldContent);
            // Content is added whatever IsExpanded is; Telerik's RadExpander shows its content
            // only while expanded, so content here keeps its space when the expander is collapsed.
            if (newContent != null)
                Children.Add(newContent);
        }
    }

    /// <summary>The tappable header of a RadExpander: a ContentView showing what it holds.</summary>
    public class ExpanderHeader : ContentView
    {
        public Thickness BorderThickness { get; set; }

        /// <summary>
        /// The indicator settings are only stored and no expand indicator is drawn, unlike
        /// Telerik's ExpanderHeader, which shows an indicator for the expanded state.
        /// </summary>
        public int IndicatorAnimationDuration { get; set; }

        public double IndicatorFontSize { get; set; }

        public Thickness IndicatorMargin { get; set; }
    }
}
