/*
 * Pairs one packing header with its item lines. Each property assignment goes through the base
 * class's SetProperty, while additions and removals inside Items are raised by the
 * ObservableCollection itself.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PackingDOOutputModel : BindableBase
    {
        private PackingGeneralOutputModel _general;
        public PackingGeneralOutputModel General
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
