// Stand-in for Telerik UI for Xamarin (ListViewLinearLayout, ListViewGridLayout) written for this project; not the vendor's code.
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>Layout values of a RadListView, kept as given; the rows are always shown one under another.</summary>
    public abstract class ListViewLayoutBase : BindableObject
    {
        public double HorizontalItemSpacing { get; set; }

        public double VerticalItemSpacing { get; set; }

        public double ItemLength { get; set; }

        public Orientation Orientation { get; set; }
    }

    public class ListViewLinearLayout : ListViewLayoutBase
    {
    }

    public class ListViewGridLayout : ListViewLayoutBase
    {
        public static readonly BindableProperty SpanCountProperty =
            BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(ListViewGridLayout), 1);

        public int SpanCount
        {
            get => (int)GetValue(SpanCountProperty);
            set => SetValue(SpanCountProperty, value);
        }
    }
}
