/*
 * Holds one cash sale item line whose setters chain recomputations. Quantity or unit price sets
 * decSubTotal. The subtotal or either discount then sets decAfterDiscAmt, and that amount or the
 * GST rate sets decTaxAmount. Each setter stores its own value before the next derived value is
 * computed from the stored fields. Discounts compound, and each derived amount is rounded to six
 * decimal places.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CashSalesItemOutputModel : BindableBase
    {
        decimal _decDiscPercent1 = 0;
        public decimal decDiscPercent1
        {
            get { return _decDiscPercent1; }
            set
            {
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
                // Uses the stored unit price, so setting quantity 3 before any price gives a
                // subtotal of 0. The unit price setter later makes it 3 × price.
                decSubTotal = value * decUnitPrice;
            }
        }

        decimal _decAfterDiscAmt = 0;
        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set
            {
                SetProperty(ref _decAfterDiscAmt, value);
                // Tax is recomputed from the subtotal and discount fields, not from the value just
                // stored. Assigning this property directly therefore changes the tax only through
                // what those fields produce.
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

        decimal _decSubTotal = 0;
        public decimal decSubTotal
        {
            get { return _decSubTotal; }
            set
            {
                SetProperty(ref _decSubTotal, value);
                decAfterDiscAmt = GetAfterDiscountAmount();
            }
        }

        long _intGSTGrpID = 0;
        public long intGSTGrpID { get { return _intGSTGrpID; } set { SetProperty(ref _intGSTGrpID, value); } }

        decimal _decGSTRate = 0;
        public decimal decGSTRate
        {
            get { return _decGSTRate; }
            set
            {
                SetProperty(ref _decGSTRate, value);
                // The rate is multiplied as given, with no division by 100. An after-discount
                // amount of 200 with rate 0.06 gives tax 12.
                decTaxAmount = GetTaxAmount();
            }
        }

        /// <summary>
        /// Plain properties that bypass SetProperty and feed none of the calculations above.
        /// </summary>
        public long intCSNo { get; set; }
        public long intCSDetailsNo { get; set; }
        public long intInvID { get; set; }
        public string charItemCode { get; set; }
        public string varDesc { get; set; }
        public string varModel { get; set; }
        public string varBrandNm { get; set; }
        public string charAssemblyType { get; set; }
        public string varARValidationMsg { get; set; }
        public long intCurrID { get; set; }
        public decimal decCurrRate { get; set; }
        public long intBrandID { get; set; }
        public long intGrpID { get; set; }
        public long intItemTypeID { get; set; }
        public long intStockUnitID { get; set; }
        public string varStockUnitNm { get; set; }
        public long intSODetailsNo { get; set; }
        public string varAssemLinkKey { get; set; }
        public decimal decRecommendedPrice { get; set; }
        public decimal decMinimumSP { get; set; }
        public decimal decAvgCost { get; set; }
        public decimal decCost { get; set; }

        [JsonIgnore()]
        public string varAlternateItemCode { get { return charItemCode; } }

        /// <summary>
        /// Subtotal 100 with discounts of 10 and 5 percent gives 100 × 0.90 × 0.95 = 85.5.
        /// decimal.Round to 6 places uses banker's rounding at midpoints.
        /// </summary>
        decimal GetAfterDiscountAmount()
        {
            return decimal.Round(decSubTotal * ((100 - decDiscPercent1) / 100) * ((100 - decDiscPercent2) / 100), 6);
        }

        decimal GetTaxAmount()
        {
            // Reruns the discount calculation rather than reading decAfterDiscAmt.
            return decimal.Round(GetAfterDiscountAmount() * decGSTRate, 6);
        }

        decimal _decTaxAmount = 0;
        /// <summary>
        /// Excluded from JSON, so a deserialized line gets its tax only from the setters that
        /// recompute it.
        /// </summary>
        [JsonIgnore()]
        public decimal decTaxAmount { get { return _decTaxAmount; } set { SetProperty(ref _decTaxAmount, value); } }
    }
}
