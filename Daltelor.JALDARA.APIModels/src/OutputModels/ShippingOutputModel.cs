/*
 * Pairs a ShippingGeneralOutputModel header with a collection of ShippingItemOutputModel lines.
 * Both start null, so a caller must assign them before reading through them.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ShippingOutputModel : BindableBase
    {
        #region Private Member

        private ShippingGeneralOutputModel _general;
        private ObservableCollection<ShippingItemOutputModel> _items;

        #endregion Private Member

        #region Property

        public ShippingGeneralOutputModel General
        {
            get { return _general; }
            set { SetProperty(ref _general, value); }
        }

        public ObservableCollection<ShippingItemOutputModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        #endregion
    }
}
