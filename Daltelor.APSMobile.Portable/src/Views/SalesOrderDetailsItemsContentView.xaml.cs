/*
 * Builds a swipeable items list bound to ParentVM.Items, with swiping turned off and a read-only
 * item template swapped in while ParentVM.IsReadOnly is true.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class SalesOrderDetailsItemsContentView : ContentView
    {
        private RadListView lvItem;

        public SalesOrderDetailsItemsContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registering lvItem in a new name scope lets it be looked up by name.
        /// </summary>
        private void InitializeComponent()
        {
            var viewModel = new SalesOrderDetailsItemsContentViewModel
            {
                Title = "Items"
            };
            BindingContext = viewModel;

            lvItem = new RadListView
            {
                StyleId = "lvItem"
            };
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("lvItem", lvItem);

            lvItem.SetBinding(RadListView.ItemsSourceProperty, new Binding("ParentVM.Items", BindingMode.TwoWay));
            lvItem.SwipeOffset = new Thickness(0, 0, 180, 0);
            lvItem.SwipeThreshold = 10;
            lvItem.SetBinding(RadListView.IsItemSwipeEnabledProperty, new Binding("ParentVM.IsReadOnly",
                converter: (IValueConverter)Application.Current.Resources["InvertedBooleanConverter"]));
            lvItem.Margin = new Thickness(0, 0, 0, 50);
            lvItem.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None;

            var readOnlyTrigger = new DataTrigger(typeof(RadListView))
            {
                Binding = new Binding("ParentVM.IsReadOnly"),
                Value = "True"
            };
            readOnlyTrigger.Setters.Add(new Setter
            {
                Property = RadListView.ItemTemplateProperty,
                Value = new DataTemplate(() => new ReadOnlyItemTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate())
            });
            lvItem.Triggers.Add(readOnlyTrigger);

            lvItem.ItemStyle = new ListViewItemStyle
            {
                BorderWidth = 1,
                BorderLocation = Location.Top,
                BorderColor = (Color)Application.Current.Resources["SeparatorColor"],
                BackgroundColor = (Color)Application.Current.Resources["ListItemColor"]
            };

            lvItem.ItemTemplate = CreateItemTemplate();
            lvItem.ItemSwipeContentTemplate = new DataTemplate(CreateItemSwipeContent);
            lvItem.FooterTemplate = new DataTemplate(LoadItemsStatusTemplate);

            Content = lvItem;
        }
    }
}
