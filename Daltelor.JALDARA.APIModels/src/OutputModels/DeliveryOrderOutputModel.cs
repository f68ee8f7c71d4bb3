/*
 * Bundles a delivery order header with its line items. Replacing General or Items goes through
 * SetProperty, while added or removed lines are reported only by the ObservableCollection itself.
 * Both are null until assigned.
 */
using System.Collections.ObjectModel;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DeliveryOrderOutputModel : BindableBase
    {
        DeliveryOrderGeneralOutputModel _general;
        public DeliveryOrderGeneralOutputModel General
        {
            get { return _general; }
            set { SetProperty(ref _general, value); }
        }

        ObservableCollection<DeliveryOrderItemOutputModel> _items;
        public ObservableCollection<DeliveryOrderItemOutputModel> Items
        {
            get { return _items; }
            set
            {
                SetProperty(ref _items, value);
            }
        }
    }
}
