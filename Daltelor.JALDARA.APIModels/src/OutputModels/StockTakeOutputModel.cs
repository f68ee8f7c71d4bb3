/*
 * Pairs a StockTakeGeneralOutputModel header with a collection of StockTakeItemOutputModel lines.
 * Both start null and must be assigned before a caller reads through them.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class StockTakeOutputModel : BindableBase
    {
        #region Private Member

        private StockTakeGeneralOutputModel _general;
        private ObservableCollection<StockTakeItemOutputModel> _items;

        #endregion

        #region Property

        public StockTakeGeneralOutputModel General
        {
            get { return _general; }
            set { SetProperty(ref _general, value); }
        }

        public ObservableCollection<StockTakeItemOutputModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        #endregion Property
    }
}
