// Stand-in for Telerik UI for Xamarin (PropertyGroupDescriptor and the group header context) written for this project; not the vendor's code.
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Telerik.XamarinForms.Common;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>Groups the items of a RadListView by the value of one of their properties.</summary>
    public class PropertyGroupDescriptor
    {
        public string PropertyName { get; set; }

        public SortOrder SortOrder { get; set; }

        internal object GetKey(object item)
        {
            if (item == null || string.IsNullOrEmpty(PropertyName))
                return null;
            return item.GetType().GetRuntimeProperty(PropertyName)?.GetValue(item);
        }
    }

    /// <summary>
    /// The BindingContext of a group header: the group's Key, its Items and whether it is
    /// expanded (a collapsed group shows no rows).
    /// </summary>
    public class GroupHeaderContext : INotifyPropertyChanged
    {
        bool isExpanded;

        internal GroupHeaderContext(object key, IReadOnlyList<object> items, bool isExpanded)
        {
            Key = key;
            Items = items;
            this.isExpanded = isExpanded;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Key { get; }

        public IReadOnlyList<object> Items { get; }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value)
                    return;
                isExpanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));
            }
        }

        public override string ToString() => Key?.ToString() ?? string.Empty;
    }
}
