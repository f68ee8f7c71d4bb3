/*
 * Builds the items view in code: a default view model, a numeric discount entry style, and a grid
 * holding a busy indicator and the item list, shown only while the source is not empty.
 */
using Daltelor.APSMobile.Portable.ViewModels.NetworkApproval.Details.Elements;
using Daltelor.MCore.Helpers;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views.NetworkApproval.Details.Elements
{
    public partial class NetworkApprovalDetailsItemsContentView : ContentView
    {
        private NetworkApprovalDetailsItemsContentView Page;
        private RadListView lvItem;

        private void InitializeComponent()
        {
            Page = this;
            // The row template finds "Page" and "lvItem" by name, as in a compiled XAML name scope.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("Page", Page);

            BindingContext = new NetworkApprovalDetailsItemsContentViewModel { Title = "Items" };

            var appResources = Application.Current.Resources;

            var discountEntryStyle = new Style(typeof(RadEntry));
            discountEntryStyle.Setters.Add(new Setter { Property = RadEntry.FontSizeProperty, Value = 14d });
            discountEntryStyle.Setters.Add(new Setter { Property = RadEntry.TextColorProperty, Value = appResources["DefaultSubTextColor"] });
            discountEntryStyle.Setters.Add(new Setter { Property = RadEntry.PaddingProperty, Value = new Thickness(0) });
            discountEntryStyle.Setters.Add(new Setter { Property = RadEntry.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            discountEntryStyle.Setters.Add(new Setter { Property = RadEntry.FontFamilyProperty, Value = appResources["LightFont"] });
            discountEntryStyle.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = Color.White });
            discountEntryStyle.Setters.Add(new Setter { Property = RadEntry.KeyboardProperty, Value = Keyboard.Numeric });
            discountEntryStyle.Setters.Add(new Setter
            {
                Property = RadEntry.BorderStyleProperty,
                Value = new BorderStyle
                {
                    CornerRadius = 8,
                    BorderThickness = new Thickness(0),
                    BorderColor = Color.Transparent
                }
            });
            Resources.Add("DiscountEntryStyle", discountEntryStyle);

            var grid = new Grid();

            var activityIndicator = new ActivityIndicator
            {
                Style = (Style)appResources["ActivityIndicatorStyle"]
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsPageSearching");
            grid.Children.Add(activityIndicator);

            lvItem = new RadListView();
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("lvItem", lvItem);
            lvItem.SetBinding(RadListView.ItemsSourceProperty, "Source", BindingMode.TwoWay);
            lvItem.SetBinding(IsVisibleProperty, new Binding("IsSourceEmpty", converter: (IValueConverter)appResources["InvertedBooleanConverter"]));
            lvItem.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None;
            lvItem.ItemStyle = new ListViewItemStyle
            {
                BorderWidth = 1,
                BorderLocation = Location.Top,
                BorderColor = (Color)appResources["SeparatorColor"],
                BackgroundColor = (Color)appResources["ListItemColor"]
            };
            lvItem.ItemTemplate = new DataTemplate(new ItemTemplateLoader { parentValues = new object[] { lvItem, grid, this } }.LoadDataTemplate);
            lvItem.ItemSwipeContentTemplate = CreateDeleteSwipeTemplate();
            grid.Children.Add(lvItem);

            Content = grid;
        }

        protected override void OnBindingContextChanged()
        {
            // The binding context is set in InitializeComponent before lvItem exists, so this runs
            // once with lvItem null.
            if (lvItem != null)
                lvItem.RefreshDataSource();
            base.OnBindingContextChanged();
        }
    }
}
