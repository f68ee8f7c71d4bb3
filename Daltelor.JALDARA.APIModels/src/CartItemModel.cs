/*
 * Holds one cart line as a model derived from BindableBase, storing most values through the
 * inherited SetProperty. Setting the unit price or either discount percentage recomputes
 * UnitPriceAfterDiscount from all three stored values. An order quantity below 1 is raised to 1.
 * The plain auto-properties at the end carry item and costing figures that feed no calculation
 * here.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class CartItemModel : Daltelor.MCore.ViewModels.BindableBase
    {
        string _charItemCode = string.Empty;
        public string charItemCode { get { return _charItemCode; } set { SetProperty(ref _charItemCode, value); } }

        long _intInvID = 0;
        public long intInvID { get { return _intInvID; } set { SetProperty(ref _intInvID, value); } }

        string _charAssemblyType = string.Empty;
        public string charAssemblyType { get { return _charAssemblyType; } set { SetProperty(ref _charAssemblyType, value); } }

        string _varDesc = string.Empty;
        public string varDesc { get { return _varDesc; } set { SetProperty(ref _varDesc, value); } }

        string _varModel = string.Empty;
        public string varModel { get { return _varModel; } set { SetProperty(ref _varModel, value); } }

        string _varBrandNm = string.Empty;
        public string varBrandNm { get { return _varBrandNm; } set { SetProperty(ref _varBrandNm, value); } }

        decimal _decOrderQty = decimal.Zero;
        /// <summary>
        /// Values below 1 are stored as 1, including zero and negatives, so 0.5 becomes 1. The
        /// field keeps its initial zero until a value is assigned.
        /// </summary>
        public decimal decOrderQty { get { return _decOrderQty; } set { SetProperty(ref _decOrderQty, value < 1 ? 1 : value); } }

        decimal _decQtyOnHand = decimal.Zero;
        public decimal decQtyOnHand { get { return _decQtyOnHand; } set { SetProperty(ref _decQtyOnHand, value); } }

        decimal _decUnitPrice = decimal.Zero;
        /// <summary>
        /// The price is stored first and the discounted price is then recomputed. Both discount
        /// setters do the same, so price and discounts can be assigned in any order.
        /// </summary>
        public decimal decUnitPrice { get { return _decUnitPrice; } set { SetProperty(ref _decUnitPrice, value); UnitPriceAfterDiscount = GetAfterDiscountPrice(); } }

        decimal _decDiscPercent1 = decimal.Zero;
        public decimal decDiscPercent1 { get { return _decDiscPercent1; } set { SetProperty(ref _decDiscPercent1, value); UnitPriceAfterDiscount = GetAfterDiscountPrice(); } }

        decimal _decDiscPercent2 = decimal.Zero;
        public decimal decDiscPercent2 { get { return _decDiscPercent2; } set { SetProperty(ref _decDiscPercent2, value); UnitPriceAfterDiscount = GetAfterDiscountPrice(); } }

        decimal _unitPriceAfterDiscount = decimal.Zero;
        public decimal UnitPriceAfterDiscount { get { return _unitPriceAfterDiscount; } set { SetProperty(ref _unitPriceAfterDiscount, value); } }

        /// <summary>
        /// New cart lines start checked.
        /// </summary>
        bool _blnIsChecked = true;
        public bool blnIsChecked { get { return _blnIsChecked; } set { SetProperty(ref _blnIsChecked, value); } }

        long _intGSTGrpID = 0;
        public long intGSTGrpID { get { return _intGSTGrpID; } set { SetProperty(ref _intGSTGrpID, value); } }

        decimal _decGSTRate = decimal.Zero;
        public decimal decGSTRate { get { return _decGSTRate; } set { SetProperty(ref _decGSTRate, value); } }

        /// <summary>
        /// Applies the two discounts one after another, not as a sum. Price 200 with 10 and 5
        /// percent gives 200 × 0.90 × 0.95 = 171, not 170. The result is not rounded, and a
        /// percentage above 100 makes its factor negative.
        /// </summary>
        decimal GetAfterDiscountPrice()
        {
            return decUnitPrice * (decimal.One - decDiscPercent1 / 100) * (decimal.One - decDiscPercent2 / 100);
        }

        /// <summary>
        /// These plain properties bypass SetProperty, and changing them does not touch
        /// UnitPriceAfterDiscount.
        /// </summary>
        public long intBrandID { get; set; }
        public long intGrpID { get; set; }
        public long intItemTypeID { get; set; }
        public long intStockUnitID { get; set; }
        public decimal decMinimumSP { get; set; }
        public decimal decRecommendedPrice { get; set; }
        public decimal decAvgCost { get; set; }
        public decimal decCost { get; set; }
    }
}
