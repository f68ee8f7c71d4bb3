// Stand-in for Telerik UI for Xamarin (RadListView) written for this project: a plain Xamarin.Forms view that shows one row per item; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;
using SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>
    /// Shows, one under another: the HeaderTemplate's view; a tappable "Pull to refresh" label
    /// while IsPullToRefreshEnabled; one row per item of ItemsSource made from ItemTemplate with
    /// the item as BindingContext (under a header per group when GroupDescriptors are set, or the
    /// EmptyViewTemplate's view when there are no items); a tappable "Load more" label while
    /// IsLoadOnDemandEnabled; the FooterTemplate's view. Rows follow the items as they change.
    /// Tapping a row selects its item (unless SelectionMode is None).
    /// </summary>
    public class RadListView : ContentView
    {
        /// <summary>
        /// Rows follow every change to ItemsSource and its collection, to the item, group-header,
        /// empty-view or swipe templates, to IsItemSwipeEnabled, to GroupDescriptors or to a
        /// group's expansion: each of these clears and refills the rows panel. The one exception is
        /// items appended to a non-empty ungrouped list, which only add new rows; itemRowCount
        /// tracks that case. Collapsed groups are remembered by key in collapsedGroups, so a group
        /// stays collapsed across rebuilds. The header, footer and the two tappable labels sit
        /// outside the rows panel and are never rebuilt with it.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null,
            (b, o, n) => ((RadListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate), null, RebuildRows);
        public static readonly BindableProperty GroupHeaderTemplateProperty = Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), null, RebuildRows);
        public static readonly BindableProperty EmptyViewTemplateProperty = Create(nameof(EmptyViewTemplate), typeof(DataTemplate), null, RebuildRows);
        public static readonly BindableProperty ItemSwipeContentTemplateProperty = Create(nameof(ItemSwipeContentTemplate), typeof(DataTemplate), null, RebuildRows);
        public static readonly BindableProperty IsItemSwipeEnabledProperty = Create(nameof(IsItemSwipeEnabled), typeof(bool), false, RebuildRows);
        public static readonly BindableProperty HeaderTemplateProperty = Create(nameof(HeaderTemplate), typeof(DataTemplate), null,
            (b, o, n) => ((RadListView)b).header.Content = MakeView((DataTemplate)n, null, (RadListView)b));
        public static readonly BindableProperty FooterTemplateProperty = Create(nameof(FooterTemplate), typeof(DataTemplate), null,
            (b, o, n) => ((RadListView)b).footer.Content = MakeView((DataTemplate)n, null, (RadListView)b));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListView), null,
            BindingMode.TwoWay);
        public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), typeof(SelectionMode), SelectionMode.Single, null);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = Create(nameof(IsPullToRefreshEnabled), typeof(bool), false,
            (b, o, n) => ((RadListView)b).pullToRefresh.IsVisible = (bool)n);
        public static readonly BindableProperty IsPullToRefreshActiveProperty = Create(nameof(IsPullToRefreshActive), typeof(bool), false, null);
        public static readonly BindableProperty IsLoadOnDemandEnabledProperty = Create(nameof(IsLoadOnDemandEnabled), typeof(bool), false,
            (b, o, n) => ((RadListView)b).loadMore.IsVisible = (bool)n);
        public static readonly BindableProperty LoadOnDemandModeProperty = Create(nameof(LoadOnDemandMode), typeof(LoadOnDemandMode), LoadOnDemandMode.Automatic, null);
        /// <summary>
        /// SwipeOffset, SwipeThreshold, LayoutDefinition and ItemStyle are only stored and never
        /// read, so rows are never arranged in a grid, styled or offset by a swipe; Telerik's list
        /// applies them.
        /// </summary>
        public static readonly BindableProperty SwipeOffsetProperty = Create(nameof(SwipeOffset), typeof(Thickness), default(Thickness), null);
        public static readonly BindableProperty SwipeThresholdProperty = Create(nameof(SwipeThreshold), typeof(double), 0d, null);
        public static readonly BindableProperty LayoutDefinitionProperty = Create(nameof(LayoutDefinition), typeof(ListViewLayoutBase), null, null);
        public static readonly BindableProperty ItemStyleProperty = Create(nameof(ItemStyle), typeof(ListViewItemStyle), null, null);

        readonly ContentView header = new ContentView();
        readonly Label pullToRefresh = new Label { Text = "Pull to refresh", IsVisible = false };
        readonly StackLayout rows = new StackLayout { Spacing = 0 };
        readonly Label loadMore = new Label { Text = "Load more", IsVisible = false };
        readonly ContentView footer = new ContentView();
        readonly HashSet<object> collapsedGroups = new HashSet<object>();
        int itemRowCount;   // rows shown for items when the list is not grouped, -1 otherwise

        public RadListView()
        {
            AddTap(pullToRefresh, OnPullToRefresh);
            AddTap(loadMore, OnLoadMore);
            GroupDescriptors.CollectionChanged += (s, e) => RebuildRows();
            Content = new StackLayout { Spacing = 0, Children = { header, pullToRefresh, rows, loadMore, footer } };
        }

        public event EventHandler<PullToRefreshRequestedEventArgs> RefreshRequested;

        public event EventHandler<PullToRefreshRequestedEventArgs> PullToRefreshRequested;

        public event EventHandler LoadOnDemand;

        public ObservableCollection<PropertyGroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<PropertyGroupDescriptor>();

        public ObservableCollection<ListViewCommand> Commands { get; } = new ObservableCollection<ListViewCommand>();

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }

        public DataTemplate EmptyViewTemplate { get => (DataTemplate)GetValue(EmptyViewTemplateProperty); set => SetValue(EmptyViewTemplateProperty, value); }

        public DataTemplate ItemSwipeContentTemplate { get => (DataTemplate)GetValue(ItemSwipeContentTemplateProperty); set => SetValue(ItemSwipeContentTemplateProperty, value); }

        public bool IsItemSwipeEnabled { get => (bool)GetValue(IsItemSwipeEnabledProperty); set => SetValue(IsItemSwipeEnabledProperty, value); }

        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }

        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }

        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }

        public bool IsPullToRefreshActive { get => (bool)GetValue(IsPullToRefreshActiveProperty); set => SetValue(IsPullToRefreshActiveProperty, value); }

        public bool IsLoadOnDemandEnabled { get => (bool)GetValue(IsLoadOnDemandEnabledProperty); set => SetValue(IsLoadOnDemandEnabledProperty, value); }

        public LoadOnDemandMode LoadOnDemandMode { get => (LoadOnDemandMode)GetValue(LoadOnDemandModeProperty); set => SetValue(LoadOnDemandModeProperty, value); }

        public Thickness SwipeOffset { get => (Thickness)GetValue(SwipeOffsetProperty); set => SetValue(SwipeOffsetProperty, value); }

        public double SwipeThreshold { get => (double)GetValue(SwipeThresholdProperty); set => SetValue(SwipeThresholdProperty, value); }

        public ListViewLayoutBase LayoutDefinition { get => (ListViewLayoutBase)GetValue(LayoutDefinitionProperty); set => SetValue(LayoutDefinitionProperty, value); }

        public ListViewItemStyle ItemStyle { get => (ListViewItemStyle)GetValue(ItemStyleProperty); set => SetValue(ItemStyleProperty, value); }

        /// <summary>Ends a pull to refresh: IsPullToRefreshActive becomes false.</summary>
        public void EndRefresh(bool raiseCompleted = true)
        {
            IsPullToRefreshActive = false;
        }

        /// <summary>Makes the rows again from the current items.</summary>
        public void RefreshDataSource() => RebuildRows();

        static BindableProperty Create(string name, Type type, object defaultValue, BindableProperty.BindingPropertyChangedDelegate changed) =>
            BindableProperty.Create(name, type, typeof(RadListView), defaultValue, propertyChanged: changed);

        static void RebuildRows(BindableObject bindable, object oldValue, object newValue) => ((RadListView)bindable).RebuildRows();

        static void AddTap(View view, Action action)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => action();
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>The view a template makes (a ListViewTemplateCell's View), with the given context when there is one.</summary>
        static View MakeView(DataTemplate template, object context, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(context, container);
            var content = template?.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view != null && context != null)
                view.BindingContext = context;
            return view;
        }

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            RebuildRows();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Items added at the end of an ungrouped list only get new rows; anything else rebuilds.
            if (e.Action == NotifyCollectionChangedAction.Add && itemRowCount > 0 && e.NewStartingIndex == itemRowCount)
            {
                foreach (var item in e.NewItems)
                    rows.Children.Add(MakeRow(item));
                itemRowCount += e.NewItems.Count;
            }
            else
            {
                RebuildRows();
            }
        }

        void RebuildRows()
        {
            rows.Children.Clear();
            itemRowCount = -1;
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var descriptor = GroupDescriptors.FirstOrDefault();

            if (items.Count == 0)
            {
                var empty = MakeView(EmptyViewTemplate, null, this);
                if (empty != null)
                    rows.Children.Add(empty);
            }
            else if (descriptor == null)
            {
                foreach (var item in items)
                    rows.Children.Add(MakeRow(item));
                itemRowCount = items.Count;
            }
            else
            {
                var groups = items.GroupBy(descriptor.GetKey)
                    .Select(g => new GroupHeaderContext(g.Key, g.ToList(), !collapsedGroups.Contains(g.Key)));
                groups = descriptor.SortOrder == SortOrder.Descending
                    ? groups.OrderByDescending(g => g.Key, Comparer<object>.Default)
                    : groups.OrderBy(g => g.Key, Comparer<object>.Default);

                foreach (var group in groups.ToList())
                {
                    rows.Children.Add(MakeGroupHeader(group));
                    if (group.IsExpanded)
                    {
                        foreach (var item in group.Items)
                            rows.Children.Add(MakeRow(item));
                    }
                }
            }
        }

        View MakeRow(object item)
        {
            var row = new StackLayout { Spacing = 0, BindingContext = item };
            var view = MakeView(ItemTemplate, item, this) ?? new Label { Text = item?.ToString() };
            row.Children.Add(view);
            // With swipe enabled, the swipe content is added under every item's view at once,
            // whereas Telerik's list reveals it only when the item is swiped.
            if (IsItemSwipeEnabled)
            {
                var swipe = MakeView(ItemSwipeContentTemplate, item, this);
                if (swipe != null)
                    row.Children.Add(swipe);
            }
            AddTap(row, () => OnItemTapped(item));
            return row;
        }

        View MakeGroupHeader(GroupHeaderContext group)
        {
            var view = MakeView(GroupHeaderTemplate, group, this) ?? new Label { Text = group.ToString(), BindingContext = group };
            group.PropertyChanged += OnGroupChanged;
            AddTap(view, () =>
            {
                var command = Commands.FirstOrDefault(c => c.Id == CommandId.GroupHeaderTap) ?? new ListViewCommand { Id = CommandId.GroupHeaderTap };
                if (command.CanExecute(group))
                    command.Execute(group);
            });
            return view;
        }

        void OnGroupChanged(object sender, PropertyChangedEventArgs e)
        {
            var group = (GroupHeaderContext)sender;
            if (group.IsExpanded)
                collapsedGroups.Remove(group.Key);
            else
                collapsedGroups.Add(group.Key);
            RebuildRows();
        }

        void OnItemTapped(object item)
        {
            if (SelectionMode != SelectionMode.None)
                SetValueFromRenderer(SelectedItemProperty, item);
        }

        void OnPullToRefresh()
        {
            IsPullToRefreshActive = true;
            var args = new PullToRefreshRequestedEventArgs();
            RefreshRequested?.Invoke(this, args);
            PullToRefreshRequested?.Invoke(this, args);
        }

        async void OnLoadMore()
        {
            LoadOnDemand?.Invoke(this, EventArgs.Empty);
            if (ItemsSource is ListViewLoadOnDemandCollection collection)
            {
                try
                {
                    await collection.LoadMoreAsync();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("RadListView: loading more items failed: " + ex.Message);
                }
            }
        }
    }
}
