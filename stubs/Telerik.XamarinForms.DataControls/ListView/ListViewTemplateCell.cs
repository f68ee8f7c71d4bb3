// Stand-in for Telerik UI for Xamarin (ListViewTemplateCell) written for this project; not the vendor's code.
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>The cell an item template makes; RadListView shows its View as the item's row.</summary>
    [ContentProperty(nameof(View))]
    public class ListViewTemplateCell : ViewCell
    {
    }
}
