/*
 * Models one direct invoice line. Unlike the delivery order line, every field, including codes,
 * names and cost references, goes through SetProperty, and strings start empty rather than null.
 * Money fields follow a fixed cascade: quantity and unit price feed decSubTotal, the subtotal and
 * both discount percents feed decAfterDiscAmt, and that amount with the GST rate feeds
 * decTaxAmount. Each recalculation reads its inputs afresh, so the final amounts are the same
 * whatever order the inputs are set in.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DirectInvoiceItemOutputModel : BindableBase
    {
        long _intDONo;
        public long intDONo
        {
            get { return _intDONo; }
            set { SetProperty(ref _intDONo, value); }
        }
        
        long _intDODetailsNo;
        public long intDODetailsNo
        {
            get { return _intDODetailsNo; }
            set { SetProperty(ref _intDODetailsNo, value); }
        }

        long _intInvID;
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        string _charItemCode = string.Empty;
        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        string _varDesc = string.Empty;
        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        string _varModel = string.Empty;
        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        string _varBrandNm = string.Empty;
        public string varBrandNm
        {
            get { return _varBrandNm; }
            set { SetProperty(ref _varBrandNm, value); }
        }

        decimal _decDiscPercent1 = 0;
        public decimal decDiscPercent1
        {
            get { return _decDiscPercent1; }
            set
            {
                // A change to either discount skips the subtotal step and goes straight to the
                // after-discount and tax figures.
                SetProperty(ref _decDiscPercent1, value);
                decAfterDiscAmt = GetAfterDiscountAmount();
            }
        }

        decimal _decDiscPercent2 = 0;
        public decimal decDiscPercent2
        {
            get { return _decDiscPercent2; }
            set
            {
                SetProperty(ref _decDiscPercent2, value);
                decAfterDiscAmt = GetAfterDiscountAmount();
            }
        }

        decimal _decOrderQty = 0;
        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set
            {
                SetProperty(ref _decOrderQty, value);
                // Multiplies the new quantity by the stored price: quantity 4 at price 25.5 sets
                // the subtotal to 102, which then flows on to discount and tax.
                decSubTotal = value * decUnitPrice;
            }
        }

        decimal _decAfterDiscAmt;
        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set
            {
                // Can also be assigned directly, and such a value stays until a later subtotal or
                // discount change recomputes it. Tax is refreshed right away from the inputs, not
                // from this value.
                SetProperty(ref _decAfterDiscAmt, value);
                decTaxAmount = GetTaxAmount();
            }
        }

        decimal _decUnitPrice = 0;
        public decimal decUnitPrice
        {
            get { return _decUnitPrice; }
            set
            {
                SetProperty(ref _decUnitPrice, value);
                decSubTotal = decOrderQty * value;
            }
        }

        decimal _decSubTotal;
        public decimal decSubTotal
        {
            get { return _decSubTotal; }
            set
            {
                // A subtotal set directly, without quantity or price, still drives discount and
                // tax; it is overwritten the next time quantity or price changes.
                SetProperty(ref _decSubTotal, value);
                decAfterDiscAmt = GetAfterDiscountAmount();
            }
        }

        long _intGSTGrpID;
        public long intGSTGrpID
        {
            get { return _intGSTGrpID; }
            set { SetProperty(ref _intGSTGrpID, value); }
        }

        decimal _decGSTRate = 0;
        public decimal decGSTRate
        {
            get { return _decGSTRate; }
            set
            {
                // The rate is a fraction applied as is, so 0.06 gives 6% tax while 6 would give
                // six times the amount.
                SetProperty(ref _decGSTRate, value);
                decTaxAmount = GetTaxAmount();
            }
        }

        string _charAssemblyType = string.Empty;
        public string charAssemblyType
        {
            get { return _charAssemblyType; }
            set { SetProperty(ref _charAssemblyType, value); }
        }

        string _varARValidationMsg = string.Empty;
        public string varARValidationMsg
        {
            get { return _varARValidationMsg; }
            set { SetProperty(ref _varARValidationMsg, value); }
        }

        string _varAssemLinkKey = string.Empty;
        public string varAssemLinkKey
        {
            get { return _varAssemLinkKey; }
            set { SetProperty(ref _varAssemLinkKey, value); }
        }

        decimal _decRecommendedPrice;
        public decimal decRecommendedPrice { get { return _decRecommendedPrice; } set { SetProperty(ref _decRecommendedPrice, value); } }

        decimal _decMinimumSP;
        public decimal decMinimumSP { get { return _decMinimumSP; } set { SetProperty(ref _decMinimumSP, value); } }

        decimal _decAvgCost;
        public decimal decAvgCost { get { return _decAvgCost; } set { SetProperty(ref _decAvgCost, value); } }

        decimal _decCost;
        public decimal decCost { get { return _decCost; } set { SetProperty(ref _decCost, value); } }

        long _intBrandID;
        public long intBrandID { get { return _intBrandID; } set { SetProperty(ref _intBrandID, value); } }

        long _intGrpID;
        public long intGrpID { get { return _intGrpID; } set { SetProperty(ref _intGrpID, value); } }

        long _intItemTypeID;
        public long intItemTypeID { get { return _intItemTypeID; } set { SetProperty(ref _intItemTypeID, value); } }

        long _intStockUnitID;
        public long intStockUnitID { get { return _intStockUnitID; } set { SetProperty(ref _intStockUnitID, value); } }

        long _intSODetailsNo;
        public long intSODetailsNo { get { return _intSODetailsNo; } set { SetProperty(ref _intSODetailsNo, value); } }

        string _varStockUnitNm = string.Empty;
        public string varStockUnitNm { get { return _varStockUnitNm; } set { SetProperty(ref _varStockUnitNm, value); } }

        /// <summary>
        /// Mirrors charItemCode and cannot be set.
        /// </summary>
        public string varAlternateItemCode => charItemCode;

        /// <summary>
        /// Applies the two percents one after the other: a subtotal of 200 with 10 and 5 gives 200
        /// × 0.90 × 0.95 = 171, which is 14.5% off overall. decimal.Round keeps six places with
        /// banker's rounding on midpoints. A percent above 100 makes its factor negative.
        /// </summary>
        private decimal GetAfterDiscountAmount()
        {
            return decimal.Round(decSubTotal * ((100 - decDiscPercent1) / 100) * ((100 - decDiscPercent2) / 100), 6);
        }

        /// <summary>
        /// Rebuilds the discounted base instead of reading decAfterDiscAmt, then rounds the product
        /// to six places: 171 × 0.06 = 10.26.
        /// </summary>
        private decimal GetTaxAmount()
        {
            return decimal.Round((GetAfterDiscountAmount() * decGSTRate), 6);
        }

        decimal _decTaxAmount;

        /// <summary>
        /// Excluded from JSON, so it is rebuilt from the deserialized inputs as their setters run.
        /// </summary>
        [JsonIgnore]
        public decimal decTaxAmount
        {
            get { return _decTaxAmount; }
            set { SetProperty(ref _decTaxAmount, value); }
        }
    }
}
