/*
 * Builds the delivery-order items list in code. The constructor sets a view model as the binding
 * context, then configures a RadListView whose items, swipe enablement and read-only layout all
 * bind to paths under ParentVM. When ParentVM.IsReadOnly equals "True", a data trigger cuts the
 * bottom margin from 120 to 80 and swaps in a read-only item template. Otherwise the default item
 * template, the swipe content and the status footer apply.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{ 
    [XamlFilePath("Views\\DeliveryOrder\\Details\\Elements\\DeliveryOrderDetailsItemsContentView.xaml")]
    public partial class DeliveryOrderDetailsItemsContentView : ContentView
	{
		private RadListView lvItem;

		public DeliveryOrderDetailsItemsContentView ()
		{
			InitializeComponent ();
		}

		private void InitializeComponent ()
		{
			// Every binding set up below uses a path under ParentVM of this view model.
			BindingContext = new DeliveryOrderDetailsItemsContentViewModel { Title = "Items" };

			// SwipeOffset reserves 180 units on the right side for swipe content.
			lvItem = new RadListView
			{
				StyleId = "lvItem",
				SwipeOffset = new Thickness(0, 0, 180, 0),
				SwipeThreshold = 10,
				Margin = new Thickness(0, 0, 0, 120),
				SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.None,
			};
			lvItem.SetBinding(RadListView.ItemsSourceProperty, new Binding("ParentVM.Items", BindingMode.OneWay));
			// The inverted boolean converter enables swiping only while IsReadOnly is false.
			lvItem.SetBinding(RadListView.IsItemSwipeEnabledProperty,
				new Binding("ParentVM.IsReadOnly", converter: (IValueConverter)Application.Current.Resources["InvertedBooleanConverter"]));

			var readOnlyTrigger = new DataTrigger(typeof(RadListView))
			{
				Binding = new Binding("ParentVM.IsReadOnly"),
				Value = "True",
			};
			readOnlyTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 80) });

			// The loader receives this view now and the template, setter, trigger and list at 47.
			// That array is filled only after the template exists, because the template is built
			// from this loader's method.
			var readOnlyTemplateLoader = new ItemTemplateLoader { root = this };
			var readOnlyItemTemplate = new DataTemplate(readOnlyTemplateLoader.LoadDataTemplate);
			var readOnlyItemTemplateSetter = new Setter { Property = RadListView.ItemTemplateProperty, Value = readOnlyItemTemplate };
			readOnlyTemplateLoader.parentValues = new object[] { readOnlyItemTemplate, readOnlyItemTemplateSetter, readOnlyTrigger, lvItem, this };
			readOnlyTrigger.Setters.Add(readOnlyItemTemplateSetter);
			lvItem.Triggers.Add(readOnlyTrigger);

			lvItem.ItemStyle = new ListViewItemStyle
			{
				BorderWidth = 1,
				BorderLocation = Location.Top,
				BorderColor = (Color)Application.Current.Resources["SeparatorColor"],
				BackgroundColor = (Color)Application.Current.Resources["ListItemColor"],
			};

			// This is the default template, used while the read-only trigger is inactive.
			lvItem.ItemTemplate = new DataTemplate(CreateItemTemplateCell);

			lvItem.ItemSwipeContentTemplate = new DataTemplate(LoadItemSwipeContent);

			lvItem.FooterTemplate = new DataTemplate(new ItemsStatusTemplate().LoadDataTemplate);

			Content = lvItem;
		}

		private sealed partial class ItemTemplateLoader
		{
			/// <summary>
			/// Holds the template, setter, trigger, list and view passed in during setup.
			/// </summary>
			internal object[] parentValues;
			internal DeliveryOrderDetailsItemsContentView root;
		}
	}
}
