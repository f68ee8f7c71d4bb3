/*
 * Describes one stock take line: an item identified by intInvID and charItemCode, with its
 * description and model, an adjustment reason ID and a quantity. Unlike the sales order line, no
 * setter here derives other values, so setting the quantity stores only the quantity.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class StockTakeItemOutputModel : BindableBase
    {
        #region Private Member

        private long _intInvID;
        private string _charItemCode = string.Empty;
        private string _varDesc = string.Empty;
        private string _varModel = string.Empty;
        /// <summary>
        /// Only the reason's ID is held here, with no matching name field.
        /// </summary>
        private long _intAdjReasonID;
        private decimal _decOrderQty;

        #endregion Private Member

        #region Property

        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        public long intAdjReasonID
        {
            get { return _intAdjReasonID; }
            set { SetProperty(ref _intAdjReasonID, value); }
        }

        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set { SetProperty(ref _decOrderQty, value); }
        }

        #endregion Property
    }
}
