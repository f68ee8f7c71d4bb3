// Stand-in for Telerik UI for Xamarin (RadTabView, TabViewItem, TabViewHeaderItem) written for this project: plain Xamarin.Forms views; not the vendor's code.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>
    /// Shows a row with the header of each item, then the content of the selected item (or of the
    /// first item while none is selected; that header has IsSelected). Tapping a header selects its
    /// item. SelectedItem and each item's IsSelected follow one another.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class RadTabView : ContentView
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(TabViewItem), typeof(RadTabView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadTabView)b).OnSelectedItemChanged());

        readonly StackLayout headers = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly StackLayout contents = new StackLayout { Spacing = 0 };
        bool updating;

        public RadTabView()
        {
            Items.CollectionChanged += OnItemsChanged;
            Content = new StackLayout { Spacing = 0, Children = { headers, contents } };
        }

        public ObservableCollection<TabViewItem> Items { get; } = new ObservableCollection<TabViewItem>();

        public TabViewItem SelectedItem
        {
            get => (TabViewItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in Items)
                SetInheritedBindingContext(item, BindingContext);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in Items)
            {
                item.Changed -= OnItemChanged;
                item.Changed += OnItemChanged;
                item.HeaderTapped -= OnHeaderTapped;
                item.HeaderTapped += OnHeaderTapped;
                SetInheritedBindingContext(item, BindingContext);
            }

            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex == Items.Count - e.NewItems.Count)
            {
                foreach (TabViewItem item in e.NewItems)
                    AddViews(item);
            }
            else
            {
                Rebuild();
            }

            var selected = Items.FirstOrDefault(i => i.IsSelected);
            if (SelectedItem == null || !Items.Contains(SelectedItem))
                SetValueFromRenderer(SelectedItemProperty, selected ?? Items.FirstOrDefault());
            else
                UpdateShown();
        }

        void AddViews(TabViewItem item)
        {
            if (item.Header != null)
                headers.Children.Add(item.Header);
            contents.Children.Add(item.Host);
        }

        void Rebuild()
        {
            headers.Children.Clear();
            contents.Children.Clear();
            foreach (var item in Items)
                AddViews(item);
        }

        void OnItemChanged(object sender, string propertyName)
        {
            var item = (TabViewItem)sender;
            if (propertyName == nameof(TabViewItem.Header))
            {
                Rebuild();
            }
            else if (propertyName == nameof(TabViewItem.IsSelected) && !updating)
            {
                if (item.IsSelected && item != SelectedItem)
                    SetValueFromRenderer(SelectedItemProperty, item);
                else
                    UpdateShown();
            }
        }

        void OnHeaderTapped(object sender, EventArgs e) => SetValueFromRenderer(SelectedItemProperty, (TabViewItem)sender);

        void OnSelectedItemChanged()
        {
            var selected = SelectedItem;
            if (selected != null)
            {
                updating = true;
                foreach (var item in Items)
                {
                    if (item.IsSelected != (item == selected))
                        item.SetValueFromRenderer(TabViewItem.IsSelectedProperty, item == selected);
                }
                updating = false;
            }
            UpdateShown();
        }

        void UpdateShown()
        {
            var shown = SelectedItem ?? Items.FirstOrDefault();
            foreach (var item in Items)
            {
                item.Host.IsVisible = item == shown;
                if (item.Header != null)
                    item.Header.IsSelected = item == shown;
            }
        }
    }

    /// <summary>One tab: its Header, its Content and whether it is selected.</summary>
    [ContentProperty(nameof(Content))]
    public class TabViewItem : Element
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(TabViewHeaderItem), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b).OnHeaderChanged((TabViewHeaderItem)o, (TabViewHeaderItem)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b).Host.Content = (View)n);

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false,
                propertyChanged: (b, o, n) => ((TabViewItem)b).Changed?.Invoke(b, nameof(IsSelected)));

        readonly TapGestureRecognizer headerTap = new TapGestureRecognizer();

        public TabViewItem()
        {
            headerTap.Tapped += (s, e) => HeaderTapped?.Invoke(this, EventArgs.Empty);
        }

        internal event Action<object, string> Changed;

        internal event EventHandler HeaderTapped;

        /// <summary>Holds the content inside the tab view; only the shown tab's host is visible.</summary>
        internal ContentView Host { get; } = new ContentView();

        public TabViewHeaderItem Header
        {
            get => (TabViewHeaderItem)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        void OnHeaderChanged(TabViewHeaderItem oldHeader, TabViewHeaderItem newHeader)
        {
            oldHeader?.GestureRecognizers.Remove(headerTap);
            newHeader?.GestureRecognizers.Add(headerTap);
            Changed?.Invoke(this, nameof(Header));
        }
    }

    /// <summary>
    /// The header of a tab: shows its Text in a Label, or its ControlTemplate when one is set
    /// (the template can bind to Text and IsSelected).
    /// </summary>
    public class TabViewHeaderItem : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem), null);

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewHeaderItem), false);

        public TabViewHeaderItem()
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            Content = label;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }
}
