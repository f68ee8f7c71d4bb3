/*
 * Pairs one picking header with an observable list of its item lines. Each property assignment
 * goes through the base class's SetProperty, and additions or removals inside Items are raised by
 * the ObservableCollection itself.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PickingOutputModel : BindableBase
    {
        private PickingGeneralOutputModel _general;
        public PickingGeneralOutputModel General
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

        private ObservableCollection<PickingItemOutputModel> _items;
        public ObservableCollection<PickingItemOutputModel> Items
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
