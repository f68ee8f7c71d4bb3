/*
 * Models one sales order line for binding, and keeps its money fields consistent by recomputing
 * them inside setters rather than when they are read. Quantity and unit price feed decSubTotal,
 * decSubTotal and the two discount percents feed decAfterDiscAmt, and that amount together with
 * decGSTRate feeds decTaxAmount. One assignment to an input therefore runs down the whole chain.
 * The two private helpers do the arithmetic from the current property values and round each result
 * to six decimal places. Every other property is stored as given through the base class's
 * SetProperty.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SalesOrderItemOutputModel : BindableBase
    {
        #region Private Member

        private long _intSONo;
        private long _intSODetailsNo;
        private long _intInvID;
        /// <summary>
        /// Strings start empty so they can be read without null checks, but no setter stops a null
        /// from being assigned later.
        /// </summary>
        private string _charItemCode = string.Empty;
        private string _varDesc = string.Empty;
        private string _varModel = string.Empty;
        private string _varBrandNm = string.Empty;
        private decimal _decDiscPercent1;
        private decimal _decDiscPercent2;
        private decimal _decOrderQty;
        private decimal _decOSQty;
        private decimal _decAfterDiscAmt;
        private decimal _decUnitPrice;
        private decimal _decSubTotal;
        private string _charAssemblyType = string.Empty;
        private long _intGrpID;
        private long _intBrandID;
        private long _intItemTypeID;
        private long _intStockUnitID;
        private string _varARValidationMsg = string.Empty;
        private string _varAssemLinkKey = string.Empty;
        /// <summary>
        /// The price and cost fields and intGSTGrpID are plain stored values. Only decGSTRate among
        /// them takes part in the derived chain.
        /// </summary>
        private decimal _decRecommendedPrice;
        private decimal _decMinimumSP;
        private decimal _decAvgCost;
        private decimal _decCost;
        private long _intGSTGrpID;
        private decimal _decGSTRate;
        private decimal _decTaxAmount;

        #endregion Private Member

        #region Property

        public long intSONo
        {
            get { return _intSONo; }
            set { SetProperty(ref _intSONo, value); }
        }

        public long intSODetailsNo
        {
            get { return _intSODetailsNo; }
            set { SetProperty(ref _intSODetailsNo, value); }
        }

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

        public string varBrandNm
        {
            get { return _varBrandNm; }
            set { SetProperty(ref _varBrandNm, value); }
        }

        public decimal decDiscPercent1
        {
            get { return _decDiscPercent1; }
            set
            {
                // Each discount setter reapplies both percents to the current subtotal. The
                // percents compound, so 10 and then 5 turn 100 into 100 × 0.90 × 0.95 = 85.5, a
                // 14.5% cut rather than 15%.
                SetProperty(ref _decDiscPercent1, value);

                decAfterDiscAmt = GetAfterDiscountAmount();
            }
        }

        public decimal decDiscPercent2
        {
            get { return _decDiscPercent2; }
            set
            {
                SetProperty(ref _decDiscPercent2, value);

                decAfterDiscAmt = GetAfterDiscountAmount();
            }
        }

        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set
            {
                SetProperty(ref _decOrderQty, value);

                // This uses the incoming value with the stored unit price, so quantity 2 at price
                // 50 gives 100. Assigning the decSubTotal property here, and not its field, is
                // what carries the change on to the discount and tax amounts.
                decSubTotal = value * decUnitPrice;
            }
        }

        public decimal decOSQty
        {
            get { return _decOSQty; }
            set { SetProperty(ref _decOSQty, value); }
        }

        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set
            {
                // Tax follows every assignment here. GetTaxAmount rebuilds the discounted figure
                // from decSubTotal and the percents instead of reading this property, so a value
                // assigned here directly is stored but does not change the tax.
                SetProperty(ref _decAfterDiscAmt, value);

                decTaxAmount = GetTaxAmount();
            }
        }

        public decimal decUnitPrice
        {
            get { return _decUnitPrice; }
            set
            {
                SetProperty(ref _decUnitPrice, value);

                // This mirrors the quantity setter, so the subtotal is right whichever of the two
                // is set last. During deserialization, an input that arrives first simply gives a
                // zero subtotal until the other one arrives.
                decSubTotal = decOrderQty * value;
            }
        }

        public decimal decSubTotal
        {
            get { return _decSubTotal; }
            set
            {
                // An assigned subtotal overrides quantity × price until either input changes
                // again. Newtonsoft.Json sets properties in document order, so a decSubTotal or
                // decAfterDiscAmt that appears after the inputs in the JSON replaces the derived
                // value.
                SetProperty(ref _decSubTotal, value);

                decAfterDiscAmt = GetAfterDiscountAmount();
            }
        }

        public string charAssemblyType
        {
            get { return _charAssemblyType; }
            set { SetProperty(ref _charAssemblyType, value); }
        }

        public long intGrpID
        {
            get { return _intGrpID; }
            set { SetProperty(ref _intGrpID, value); }
        }

        public long intBrandID
        {
            get { return _intBrandID; }
            set { SetProperty(ref _intBrandID, value); }
        }

        public long intItemTypeID
        {
            get { return _intItemTypeID; }
            set { SetProperty(ref _intItemTypeID, value); }
        }

        public long intStockUnitID
        {
            get { return _intStockUnitID; }
            set { SetProperty(ref _intStockUnitID, value); }
        }

        public string varARValidationMsg
        {
            get { return _varARValidationMsg; }
            set { SetProperty(ref _varARValidationMsg, value); }
        }

        public string varAssemLinkKey
        {
            get { return _varAssemLinkKey; }
            set { SetProperty(ref _varAssemLinkKey, value); }
        }

        public decimal decRecommendedPrice
        {
            get { return _decRecommendedPrice; }
            set { SetProperty(ref _decRecommendedPrice, value); }
        }

        public decimal decMinimumSP
        {
            get { return _decMinimumSP; }
            set { SetProperty(ref _decMinimumSP, value); }
        }

        public decimal decAvgCost
        {
            get { return _decAvgCost; }
            set { SetProperty(ref _decAvgCost, value); }
        }

        public decimal decCost
        {
            get { return _decCost; }
            set { SetProperty(ref _decCost, value); }
        }

        public long intGSTGrpID
        {
            get { return _intGSTGrpID; }
            set { SetProperty(ref _intGSTGrpID, value); }
        }

        public decimal decGSTRate
        {
            get { return _decGSTRate; }
            set
            {
                SetProperty(ref _decGSTRate, value);

                // The rate is used as a multiplier, not as a percent. On 85.5, a rate of 0.06
                // gives a tax of 5.13, while a rate of 6 would give 513.
                decTaxAmount = GetTaxAmount();
            }
        }

        /// <summary>
        /// JsonIgnore keeps the tax out of Newtonsoft.Json input and output. It exists only in
        /// memory, recomputed from the rate and the amounts.
        /// </summary>
        [JsonIgnore]
        public decimal decTaxAmount
        {
            get { return _decTaxAmount; }
            set { SetProperty(ref _decTaxAmount, value); }
        }

        /// <summary>
        /// This is a read-only alias of charItemCode with no backing field. Newtonsoft.Json writes
        /// it out but has no setter to fill when reading.
        /// </summary>
        public string varAlternateItemCode
        {
            get { return charItemCode; }
        }

        #endregion Property

        #region Method

        /// <summary>
        /// Takes decSubTotal, reduces it by discount 1 and then by discount 2, each applied as (100
        /// − percent) / 100. It rounds the result to six decimals using Decimal.Round's default
        /// to-even rule for midpoints. A percent of 100 gives zero, and since nothing clamps the
        /// value, a percent above 100 gives a negative amount.
        /// </summary>
        private decimal GetAfterDiscountAmount()
        {
            return Decimal.Round(decSubTotal * ((Convert.ToDecimal(100) - decDiscPercent1) / Convert.ToDecimal(100)) * ((Convert.ToDecimal(100) - decDiscPercent2) / Convert.ToDecimal(100)), 6);
        }

        /// <summary>
        /// Multiplies a freshly computed discounted amount, not the stored decAfterDiscAmt, by
        /// decGSTRate and rounds the result to six decimals. For example, 85.5 × 0.06 = 5.13.
        /// </summary>
        private decimal GetTaxAmount()
        {
            return Decimal.Round(GetAfterDiscountAmount() * decGSTRate, 6);
        }

        #endregion Method
    }
}
