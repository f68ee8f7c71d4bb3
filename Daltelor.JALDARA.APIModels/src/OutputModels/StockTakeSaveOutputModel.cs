/*
 * Holds the single transaction number from a stock take save. It starts as an empty string rather
 * than null.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class StockTakeSaveOutputModel : BindableBase
    {
        #region Private Member

        private string _varTrxNo = string.Empty;

        #endregion

        #region Property

        public string varTrxNo
        {
            get { return _varTrxNo; }
            set { SetProperty(ref _varTrxNo, value); }
        }

        #endregion Property
    }
}
