/*
 * Builds the per-row layout for a list of warehouse quantities: each row stacks a styled group
 * (icon, warehouse name, on-hand quantity) above a separator. Labels and the separator bind to
 * properties of the row's binding context. Styles come from a key lookup that checks this view's
 * resources before the application's.
 */
using Daltelor.MCore.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ItemDetailsPriceQtyContentView : ContentView
    {
        private DataTemplate CreateWarehouseQtyTemplate()
        {
            // The factory runs once per displayed item, so every row gets its own control
            // instances.
            return new DataTemplate(CreateWarehouseQtyItem);
        }

        private object CreateWarehouseQtyItem()
        {
            var itemLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var groupLayout = new StackLayout
            {
                Style = GetStyle("FormGroupLayoutStyle")
            };

            var iconLabel = new Label
            {
                Style = GetStyle("FormIconStyle")
            };
            groupLayout.Children.Add(iconLabel);

            var warehouseLabel = new Label();
            warehouseLabel.SetBinding(Label.TextProperty, new Binding("varWarehouseNm"));
            warehouseLabel.Style = GetStyle("FormLabelStyle");
            groupLayout.Children.Add(warehouseLabel);

            var qtyOnHandLabel = new Label();
            // N2 gives two decimals with group separators in the current culture, e.g. 1234.5
            // shows as "1,234.50" in en-US.
            qtyOnHandLabel.SetBinding(Label.TextProperty, new Binding("decQtyOnHand", stringFormat: "{0:N2}"));
            qtyOnHandLabel.Style = GetStyle("FormValueLabelStyle");
            groupLayout.Children.Add(qtyOnHandLabel);

            itemLayout.Children.Add(groupLayout);

            var separator = new Separator();
            separator.SetBinding(IsVisibleProperty, new Binding("blnIsShowSeparator"));
            itemLayout.Children.Add(separator);

            return itemLayout;
        }

        private Style GetStyle(string key)
        {
            object value;
            // A key in both places resolves to this view's entry; a missing key or a non-Style
            // value returns null, leaving the control's default style.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
