/*
 * Builds in code a list view template cell for suggested prices: a tappable row showing a
 * description on the left and a formatted unit price on the right, hidden when the row's
 * IsPriceVisible is false. A tap runs SelectSuggestedPriceCommand from the lstSuggestedPrice
 * list's binding context, passing the tapped row item. FindResource supplies the styles, checking
 * page resources before application resources.
 */
using Daltelor.APSMobile.Portable.ViewModels;


using Rg.Plugins.Popup.Pages;


using Telerik.XamarinForms.DataControls.ListView;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DuplicateItemPage : PopupPage
    {
        private object CreateSuggestedPriceCell()
        {
            var cell = new ListViewTemplateCell();
            var outerLayout = new StackLayout();
            var itemLayout = new StackLayout();
            var rowLayout = new StackLayout();
            var descriptionLabel = new Label();
            var priceLabel = new Label();
            var tapGesture = new TapGestureRecognizer();

            itemLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPriceVisible"));
            itemLayout.Style = (Style)FindResource("ListViewItemLayoutStyle");

            // The cell's own binding context is the row item, so the command is read from the
            // list's binding context instead.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectSuggestedPriceCommand", source: lstSuggestedPrice));
            // "." passes the whole row item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            tapGesture.NumberOfTapsRequired = 1;
            itemLayout.GestureRecognizers.Add(tapGesture);

            rowLayout.Orientation = StackOrientation.Horizontal;
            rowLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            rowLayout.Spacing = 2d;

            descriptionLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("varDesc"));
            descriptionLabel.Style = (Style)FindResource("DefaultBoldTextLabelStyle");
            descriptionLabel.FontSize = 16;
            rowLayout.Children.Add(descriptionLabel);

            priceLabel.HorizontalOptions = LayoutOptions.End;
            // N2 gives two decimals with group separators, e.g. 1234.5 shows as 1,234.50 under an
            // en-US culture.
            priceLabel.SetBinding(Label.TextProperty, new Binding("decUnitPrice", stringFormat: "{0:N2}"));
            priceLabel.Style = (Style)FindResource("DefaultSubTextLabelStyle");
            priceLabel.FontSize = 16;
            rowLayout.Children.Add(priceLabel);

            itemLayout.Children.Add(rowLayout);
            outerLayout.Children.Add(itemLayout);
            cell.View = outerLayout;

            return cell;
        }

        /// <summary>
        /// A page resource overrides an application resource with the same key; if neither has the
        /// key, null is returned and the callers' Style casts yield null.
        /// </summary>
        private object FindResource(string key)
        {
            object value;

            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
