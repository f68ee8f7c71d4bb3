// Stand-in for Telerik UI for Xamarin (shared enums) written for this project from the app's callers; not the vendor's code.
namespace Telerik.XamarinForms.Common
{
    /// <summary>Side of a list item that gets its border line (ListViewItemStyle.BorderLocation).</summary>
    public enum Location
    {
        Top,
        Bottom
    }

    /// <summary>Direction of a list layout (ListViewLinearLayout / ListViewGridLayout).</summary>
    public enum Orientation
    {
        Vertical
    }

    /// <summary>Order of the groups of a RadListView (PropertyGroupDescriptor.SortOrder).</summary>
    public enum SortOrder
    {
        Ascending,
        Descending
    }
}
