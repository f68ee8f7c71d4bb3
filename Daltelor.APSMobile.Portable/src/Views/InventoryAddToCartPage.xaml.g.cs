namespace Daltelor.APSMobile.Portable.Views {
    using Rg.Plugins.Popup.Pages;
    using Telerik.XamarinForms.DataControls.ListView;
    using Xamarin.Forms;

    public partial class InventoryAddToCartPage : Rg.Plugins.Popup.Pages.PopupPage {

        private object LoadDataTemplate()
        {
            var itemLayout = new StackLayout();
            itemLayout.Style = FindStyle("ListViewItemLayoutStyle");

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectSuggestedPriceCommand", source: lstSuggestedPrice));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            tapGesture.NumberOfTapsRequired = 1;
            itemLayout.GestureRecognizers.Add(tapGesture);

            var groupLayout = new StackLayout();
            groupLayout.Style = FindStyle("FormGroupLayoutStyle");

            var descriptionLabel = new Label();
            descriptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("varDesc"));
            descriptionLabel.Style = FindStyle("FormLabelStyle");
            groupLayout.Children.Add(descriptionLabel);

            var priceLabel = new Label();
            priceLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            priceLabel.SetBinding(Label.TextProperty, new Binding("decUnitPrice", stringFormat: "{0:N2}"));
            priceLabel.Style = FindStyle("FormValueLabelStyle");
            groupLayout.Children.Add(priceLabel);

            itemLayout.Children.Add(groupLayout);

            var cell = new ListViewTemplateCell();
            cell.View = itemLayout;
            return cell;
        }

        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
