// Stand-in for Telerik UI for Xamarin (RadSlideView) written for this project: a plain Xamarin.Forms ContentView; not the vendor's code.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// Shows the item at SelectedIndex of ItemsSource, made from ItemTemplate with the item as its
    /// BindingContext; it is made again when the items, the index or the template change.
    /// </summary>
    public class RadSlideView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadSlideView), null,
                propertyChanged: (b, o, n) => ((RadSlideView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadSlideView), null,
                propertyChanged: (b, o, n) => ((RadSlideView)b).ShowSelected());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadSlideView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadSlideView)b).ShowSelected());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// Both indicator templates are only stored: no indicators are shown and there is no
        /// swiping, unlike Telerik's RadSlideView, where the user swipes between items and
        /// indicators mark the current one, so SelectedIndex changes here only through code or
        /// binding.
        /// </summary>
        public DataTemplate IndicatorTemplate { get; set; }

        public DataTemplate SelectedIndicatorTemplate { get; set; }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            ShowSelected();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowSelected();

        void ShowSelected()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            int index = SelectedIndex;
            if (items == null || index < 0 || index >= items.Count || ItemTemplate == null)
            {
                Content = null;
                return;
            }

            var item = items[index];
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template?.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view != null)
                view.BindingContext = item;
            Content = view;
        }
    }
}
