/*
 * Groups one cash sale's header with its item lines. Both start null, and only replacing a whole
 * object goes through SetProperty; adding to the collection does not.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CashSalesOutputModel : BindableBase
    {
        CashSalesGeneralOutputModel _general = null;
        public CashSalesGeneralOutputModel General { get { return _general; } set { SetProperty(ref _general, value); } }
        ObservableCollection<CashSalesItemOutputModel> _items = null;
        public ObservableCollection<CashSalesItemOutputModel> Items { get { return _items; } set { SetProperty(ref _items, value); } }
    }
}
