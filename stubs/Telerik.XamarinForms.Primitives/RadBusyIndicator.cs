// Stand-in for Telerik UI for Xamarin (RadBusyIndicator) written for this project: a plain Xamarin.Forms StackLayout; not the vendor's code.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>Shows its Content, and below it its BusyContent while IsBusy is true.</summary>
    [ContentProperty(nameof(Content))]
    public class RadBusyIndicator : StackLayout
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(RadBusyIndicator), null,
                propertyChanged: (b, o, n) => ((RadBusyIndicator)b).Replace((View)o, (View)n, true));

        public static readonly BindableProperty BusyContentProperty =
            BindableProperty.Create(nameof(BusyContent), typeof(View), typeof(RadBusyIndicator), null,
                propertyChanged: (b, o, n) => ((RadBusyIndicator)b).Replace((View)o, (View)n, false));

        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator), false,
                propertyChanged: (b, o, n) => ((RadBusyIndicator)b).Replace(null, null, false));

        public RadBusyIndicator()
        {
            Spacing = 0;
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public View BusyContent
        {
            get => (View)GetValue(BusyContentProperty);
            set => SetValue(BusyContentProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        // Content stays first; BusyContent is added after it only while busy. Views that stay are
        // not moved, so they keep their parent and binding context.
        void Replace(View oldView, View newView, bool isContent)
        {
            if (oldView != null)
                Children.Remove(oldView);
            if (isContent && newView != null)
                Children.Insert(0, newView);

            var busy = BusyContent;
            if (busy == null)
                return;
            bool shown = Children.Contains(busy);
            if (IsBusy && !shown)
                Children.Add(busy);
            else if (!IsBusy && shown)
                Children.Remove(busy);
        }
    }
}
