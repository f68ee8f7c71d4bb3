/*
 * Holds a collection of packing headers alongside one collection of items, unlike
 * PackingDOOutputModel's single header; nothing here links an item to a header beyond the IDs each
 * carries.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PackingOutputModel : BindableBase
    {
        private ObservableCollection<PackingGeneralOutputModel> _general;
        public ObservableCollection<PackingGeneralOutputModel> General
        {
            get
            {
                return _general;
            }
            set
            {
                SetProperty(ref _general, value);
            }
        }

        private ObservableCollection<PackingItemOutputModel> _items;
        public ObservableCollection<PackingItemOutputModel> Items
        {
            get
            {
                return _items;
            }
            set
            {
                SetProperty(ref _items, value);
            }
        }
    }
}
