/*
 * Holds a stock take header: a warehouse given by both ID and name, plus remarks. Strings start
 * empty, and the ID and name are separate fields that nothing here keeps in step.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class StockTakeGeneralOutputModel : BindableBase
    {
        #region Private Member

        private long _intWarehouseID;
        private string _varWarehouseNm = string.Empty;
        private string _varRemarks = string.Empty;

        #endregion

        #region Property

        public long intWarehouseID
        {
            get { return _intWarehouseID; }
            set { SetProperty(ref _intWarehouseID, value); }
        }


        public string varWarehouseNm
        {
            get { return _varWarehouseNm; }
            set { SetProperty(ref _varWarehouseNm, value); }
        }

        public string varRemarks
        {
            get { return _varRemarks; }
            set { SetProperty(ref _varRemarks, value); }
        }

        #endregion
    }
}
