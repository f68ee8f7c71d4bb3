/*
 * Builds a swipeable Telerik item list bound to the parent view model's items, with swiping turned
 * off and the margin and row template swapped by a data trigger while that model is read-only.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using TelerikSelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DirectInvoiceDetailsItemsContentView : ContentView
    {
        private RadListView lvItem;

        public DirectInvoiceDetailsItemsContentView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            BindingContext = new DirectInvoiceDetailsItemsContentViewModel { Title = "Items" };

            lvItem = new RadListView { StyleId = "lvItem" };
            // The row templates find the list by name, as in a compiled XAML name scope.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("lvItem", lvItem);
            lvItem.SetBinding(RadListView.ItemsSourceProperty, new Binding("ParentVM.Items", BindingMode.TwoWay));
            lvItem.SwipeOffset = new Thickness(0, 0, 180, 0);
            lvItem.SwipeThreshold = 10;
            lvItem.SetBinding(RadListView.IsItemSwipeEnabledProperty,
                new Binding("ParentVM.IsReadOnly", converter: (IValueConverter)GetResource("InvertedBooleanConverter")));
            lvItem.Margin = new Thickness(0, 0, 0, 120);
            lvItem.SelectionMode = TelerikSelectionMode.None;

            var readOnlyTrigger = new DataTrigger(typeof(RadListView))
            {
                Binding = new Binding("ParentVM.IsReadOnly"),
                Value = "True"
            };
            readOnlyTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 80) });
            readOnlyTrigger.Setters.Add(new Setter { Property = RadListView.ItemTemplateProperty, Value = new DataTemplate(new ReadOnlyItemTemplateLoader { parentValues = new object[] { lvItem, this } }.LoadDataTemplate) });
            lvItem.Triggers.Add(readOnlyTrigger);

            lvItem.ItemStyle = new ListViewItemStyle
            {
                BorderWidth = 1,
                BorderLocation = Location.Top,
                BorderColor = (Color)GetResource("SeparatorColor"),
                BackgroundColor = (Color)GetResource("ListItemColor")
            };

            lvItem.ItemTemplate = new DataTemplate(new ItemTemplateLoader { parentValues = new object[] { lvItem, this } }.LoadDataTemplate);
            lvItem.ItemSwipeContentTemplate = new DataTemplate(LoadDataTemplate);
            lvItem.FooterTemplate = new DataTemplate(CreateItemsFooterView);

            Content = lvItem;
        }

        /// <summary>
        /// Looks only in application-level resources, so a key missing there makes the dictionary
        /// indexer throw.
        /// </summary>
        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }
    }
}
