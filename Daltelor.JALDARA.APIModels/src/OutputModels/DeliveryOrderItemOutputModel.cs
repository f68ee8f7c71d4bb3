/*
 * Holds one delivery order line and keeps its money fields in step through a chain of setters.
 * Quantity or unit price recomputes decSubTotal, which recomputes decAfterDiscAmt, which
 * recomputes decTaxAmount. Either discount percent enters the chain at the after-discount step,
 * and the GST rate enters at the tax step. Each recalculation reads all its inputs again, so the
 * final amounts do not depend on which input is set first. Identification and reference fields are
 * plain auto-properties with no cascade.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DeliveryOrderItemOutputModel : BindableBase
    {
        public long intDONo { get; set; }
        public long intDODetailsNo { get; set; }
        public long intInvID { get; set; }

        public string charItemCode { get; set; }

        public string varDesc { get; set; }

        public string varModel { get; set; }

        public string varBrandNm { get; set; }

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
                // Multiplies the new quantity by the current price; while the price is still 0 the
                // subtotal stays 0 until decUnitPrice is set.
                decSubTotal = value * decUnitPrice;
            }
        }

        decimal _decAfterDiscAmt;
        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set
            {
                // A value assigned here directly stands until a later change to the subtotal or a
                // discount replaces it; decTaxAmount is refreshed either way.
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
                SetProperty(ref _decGSTRate, value);
                decTaxAmount = GetTaxAmount();
            }
        }

        public string charAssemblyType { get; set; }

        public string varARValidationMsg { get; set; }

        /// <summary>
        /// Discounts compound rather than add: a subtotal of 200 with 10 and 5 gives 200 × 0.90 ×
        /// 0.95 = 171, which is 14.5% off, not 15%. The result keeps six places, and decimal.Round
        /// uses banker's rounding on midpoints.
        /// </summary>
        private decimal GetAfterDiscountAmount()
        {
            return decimal.Round(decSubTotal * ((100 - decDiscPercent1) / 100) * ((100 - decDiscPercent2) / 100), 6);
        }

        /// <summary>
        /// Rebuilds the discounted base from the inputs instead of reading decAfterDiscAmt, then
        /// multiplies it by the rate as given: 171 at 0.06 gives 10.26.
        /// </summary>
        private decimal GetTaxAmount()
        {
            return decimal.Round((GetAfterDiscountAmount() * decGSTRate), 6);
        }

        decimal _decTaxAmount;

        /// <summary>
        /// Left out of JSON in both directions; the value is rebuilt from the deserialized inputs
        /// as their setters run.
        /// </summary>
        [JsonIgnore]
        public decimal decTaxAmount
        {
            get { return _decTaxAmount; }
            set { SetProperty(ref _decTaxAmount, value); }
        }
        
        public long intBrandID { get; set; }
        public long intGrpID { get; set; }
        public long intItemTypeID { get; set; }
        public long intStockUnitID { get; set; }
        public long intSODetailsNo { get; set; }
        public string varStockUnitNm { get; set; }
        public string varAssemLinkKey { get; set; }
        public decimal decRecommendedPrice { get; set; }
        public decimal decMinimumSP { get; set; }
        public decimal decAvgCost { get; set; }
        public decimal decCost { get; set; }
        /// <summary>
        /// Read-only mirror of charItemCode with no setter of its own.
        /// </summary>
        public string varAlternateItemCode => charItemCode;
    }
}
