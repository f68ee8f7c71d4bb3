/*
 * Holds a bindable collection of cart items and raises change notifications for its computed count
 * and emptiness properties whenever the collection's contents change, so bound views stay current.
 */
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Daltelor.APSMobile.Models
{
    public class CartModel : BindableBase
    {
        private ObservableCollection<CartItemModel> _items = new ObservableCollection<CartItemModel>();
        public ObservableCollection<CartItemModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value, "Items"); }
        }

        public int ItemCount => Items.Count;
        public bool IsItemsEmpty => Items.IsNullOrEmpty();

        public CartModel()
        {
            Items.CollectionChanged += Items_CollectionChanged;
        }

        /// <summary>
        /// ItemCount and IsItemsEmpty are computed rather than stored, so bindings see new values
        /// only through these explicit notifications.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("ItemCount");
            OnPropertyChanged("IsItemsEmpty");
        }
    }
}
