// Stand-in for Telerik UI for Xamarin (ListViewItemStyle) written for this project; not the vendor's code.
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>Look of the rows of a RadListView, kept as given (nothing is drawn).</summary>
    public class ListViewItemStyle
    {
        public Color BackgroundColor { get; set; }

        public Color BorderColor { get; set; }

        public Location BorderLocation { get; set; }

        public double BorderWidth { get; set; }
    }
}
