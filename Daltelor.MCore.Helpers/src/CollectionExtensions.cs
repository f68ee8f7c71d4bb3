/*
 * Extension helpers for collections. AddRange and RemoveRange change an ObservableCollection one
 * item at a time, so each change raises its own notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Daltelor.MCore.Helpers
{
    /// <summary>
    /// Collection shortcuts used throughout the view models.
    /// </summary>
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            // ToList takes a snapshot first, so a query over the target collection itself does not
            // fail for being modified while enumerated.
            foreach (var item in items.ToList())
            {
                collection.Add(item);
            }
        }

        public static void RemoveRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                collection.Remove(item);
            }
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            // Returns true for null or for no elements; Any reads at most the first element.
            return items == null || !items.Any();
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
