/*
 * Holds one related item's code, description, model, brand, list price and on-hand quantity, with
 * each write routed through SetProperty and no other logic.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemRelatedItemsOutputModel : BindableBase
    {
        /// <summary>
        /// Fields without an access modifier are private by default, and none of these strings is
        /// initialised, so each starts as null.
        /// </summary>
        string _charItemCode;
        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        string _varDesc;
        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        string _varModel;
        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        string _varBrandNm;
        public string varBrandNm
        {
            get { return _varBrandNm; }
            set { SetProperty(ref _varBrandNm, value); }
        }

        decimal _decListPrice;
        public decimal decListPrice
        {
            get { return _decListPrice; }
            set { SetProperty(ref _decListPrice, value); }
        }
        decimal _decQtyOnHand;
        public decimal decQtyOnHand
        {
            get { return _decQtyOnHand; }
            set { SetProperty(ref _decQtyOnHand, value); }
        }
    }
}
