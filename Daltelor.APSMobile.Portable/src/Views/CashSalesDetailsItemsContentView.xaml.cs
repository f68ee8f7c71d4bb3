/*
 * Builds a swipeable item list entirely in code and binds it to ParentVM of its own view model.
 * When ParentVM.IsReadOnly is set, swipe is disabled through the inverted converter, and a trigger
 * swaps in a smaller bottom margin and a template from ItemTemplateLoader. The converter and
 * colours are looked up in the application's resources, so these must be registered before this
 * view is constructed.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CashSalesDetailsItemsContentView : ContentView
    {
        private RadListView lvItem;

        public CashSalesDetailsItemsContentView()
        {
            // Must come first: it creates lvItem, which every later statement uses.
            InitializeComponent();
            
            // Every binding below resolves against this view model, so the list stays empty until
            // its ParentVM is set.
            BindingContext = new CashSalesDetailsItemsContentViewModel()
            {
                Title = "Items",
            };

            this.lvItem
            .SetBinding(RadListView.ItemsSourceProperty, new Binding()
            {
                Path = "ParentVM.Items",
                Mode = BindingMode.OneWay
            });

            this.lvItem.SwipeOffset = new Thickness(0, 0, 180, 0);
            this.lvItem.SwipeThreshold = 10;

            this.lvItem.SetBinding(RadListView.IsItemSwipeEnabledProperty, new Binding()
            {
                Path = "ParentVM.IsReadOnly",
                Converter = (IValueConverter)Application.Current.Resources["InvertedBooleanConverter"]
            });

            // 120 is the bottom margin while editable; the read-only trigger below lowers it to
            // 80.
            this.lvItem.Margin = new Thickness(0, 0, 0, 120);

            this.lvItem.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None;

            this.lvItem.Triggers.Add(new DataTrigger(typeof(Telerik.XamarinForms.DataControls.RadListView))
            {
                Binding = new Binding()
                {
                    Path = "ParentVM.IsReadOnly"
                },
                Value = "True",

                Setters =
                {
                    new Setter() { Property = RadListView.MarginProperty, Value = new Thickness(0, 0, 0, 80) },
                    new Setter()
                    {
                        Property = RadListView.ItemTemplateProperty,
                        
                        Value = new DataTemplate(() => new ItemTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate()),
                    },
                }
            });

            this.lvItem.ItemStyle = new ListViewItemStyle()
            {
                BorderWidth = 1,
                BorderLocation = Telerik.XamarinForms.Common.Location.Bottom,
                BorderColor = (Color)Application.Current.Resources["SeparatorColor"],
                BackgroundColor = (Color)Application.Current.Resources["ListItemColor"],
            };

            // These templates are built in code by the other parts of this class.
            this.lvItem.ItemTemplate = new DataTemplate(LoadItemTemplate);
            this.lvItem.ItemSwipeContentTemplate = new DataTemplate(LoadDataTemplate);

            this.lvItem.FooterTemplate = CreateItemsFooterTemplate();
        }

        /// <summary>
        /// Registers the list as lvItem in a fresh name scope and makes it the view's only content.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvItem = new RadListView();
            NameScope.SetNameScope(this, new NameScope());
            NameScope.GetNameScope(this).RegisterName("lvItem", this.lvItem);
            Content = this.lvItem;
        }
    }
}
