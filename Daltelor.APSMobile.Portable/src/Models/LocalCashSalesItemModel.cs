/*
 * Holds one line of a locally stored cash sale as a bindable object whose properties sqlite-net
 * maps to table columns, with intCSDetailsNo as the auto-incremented key. Most properties just
 * store a value through SetProperty. Quantity, unit price, subtotal and the two discount
 * percentages form a chain: quantity or price recomputes decSubTotal, and any change to the
 * subtotal or a discount recomputes decAfterDiscAmt. The derived amounts stay current only while
 * inputs are changed through these setters and not by writing the backing fields.
 */
using Daltelor.MCore.ViewModels;
using SQLite;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalCashSalesItemModel : BindableBase
    {
        /// <summary>
        /// Text fields start as empty strings, so their getters return "" rather than null until
        /// something is assigned.
        /// </summary>
        private string _charItemCode = string.Empty;
        private string _varDesc = string.Empty;
        private string _varModel = string.Empty;
        private string _varBrandNm = string.Empty;
        private string _varStockUnitNm = string.Empty;
        private string _varAssemLinkKey = string.Empty;

        public long intCSNo
        {
            get { return _intCSNo; }
            set { SetProperty(ref _intCSNo, value); }
        }

        /// <summary>
        /// The SQLite table fills this in when the row is inserted. Until then it holds the 0 from
        /// its field initializer.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long intCSDetailsNo
        {
            get { return _intCSDetailsNo; }
            set { SetProperty(ref _intCSDetailsNo, value); }
        }

        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode , value); }
        }

        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc , value); }
        }

        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel , value); }
        }

        public string varBrandNm
        {
            get { return _varBrandNm; }
            set { SetProperty(ref _varBrandNm , value); }
        }

        /// <summary>
        /// The two discounts are applied one after the other, not added together. With a subtotal
        /// of 60, 10 here and 5 in decDiscPercent2, the result is 0.90 × 0.95 × 60 = 51.30. A value
        /// of 100 in either discount makes the amount zero.
        /// </summary>
        public decimal decDiscPercent1
        {
            get { return _decDiscPercent1; }
            set
            {
                SetProperty(ref _decDiscPercent1, value);
                this.decAfterDiscAmt = ((100 - value) / 100) * ((100 - this.decDiscPercent2) / 100) * this.decSubTotal;
            }
        }

        /// <summary>
        /// This is the same formula with the roles swapped. Because the factors multiply, it does
        /// not matter which discount is set last.
        /// </summary>
        public decimal decDiscPercent2
        {
            get { return _decDiscPercent2; }
            set
            {
                SetProperty(ref _decDiscPercent2, value);
                this.decAfterDiscAmt = ((100 - value) / 100) * ((100 - this.decDiscPercent1) / 100) * this.decSubTotal;
            }
        }

        /// <summary>
        /// The new quantity is written through the decSubTotal setter rather than its field, so the
        /// after-discount amount is refreshed too. For example, quantity 3 at unit price 20 gives
        /// 60.
        /// </summary>
        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set
            {
                SetProperty(ref _decOrderQty, value);
                this.decSubTotal = value * this.decUnitPrice;
            }
        }

        /// <summary>
        /// This is a plain store. A value written here directly is replaced the next time the
        /// quantity, price, subtotal or either discount is set.
        /// </summary>
        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set { SetProperty(ref _decAfterDiscAmt , value); }
        }

        /// <summary>
        /// Because the quantity starts at 0, setting the price before the quantity leaves the
        /// subtotal at 0 until the quantity is set.
        /// </summary>
        public decimal decUnitPrice
        {
            get { return _decUnitPrice; }
            set
            {
                SetProperty(ref _decUnitPrice, value);
                this.decSubTotal = this.decOrderQty * value;
            }
        }

        /// <summary>
        /// The subtotal can also be set directly, and then it need not equal quantity × price.
        /// Either way it becomes the base for decAfterDiscAmt.
        /// </summary>
        public decimal decSubTotal
        {
            get { return _decSubTotal; }
            set
            {
                SetProperty(ref _decSubTotal, value);
                this.decAfterDiscAmt = ((100 - this.decDiscPercent2) / 100) * ((100 - this.decDiscPercent1) / 100) * value;
            }
        }

        public long intCurrID
        {
            get { return _intCurrID; }
            set { SetProperty(ref _intCurrID, value); }
        }

        /// <summary>
        /// None of the amount calculations in this class use the rate; it is only stored.
        /// </summary>
        public decimal decCurrRate
        {
            get { return _decCurrRate; }
            set { SetProperty(ref _decCurrRate, value); }
        }

        public long intBrandID
        {
            get { return _intBrandID; }
            set { SetProperty(ref _intBrandID, value); }
        }

        public long intGrpID
        {
            get { return _intGrpID; }
            set { SetProperty(ref _intGrpID, value); }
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

        public string varStockUnitNm
        {
            get { return _varStockUnitNm; }
            set { SetProperty(ref _varStockUnitNm, value); }
        }

        public long intSODetailsNo
        {
            get { return _intSODetailsNo; }
            set { SetProperty(ref _intSODetailsNo, value); }
        }

        public string varAssemLinkKey
        {
            get { return _varAssemLinkKey; }
            set { SetProperty(ref _varAssemLinkKey , value); }
        }

        public decimal decRecommendedPrice
        {
            get { return _decRecommendedPrice; }
            set { SetProperty(ref _decRecommendedPrice, value); }
        }

        public decimal decMinimumSP
        {
            get { return _decMinimumSP; }
            set { SetProperty(ref _decMinimumSP , value); }
        }

        public decimal decAvgCost
        {
            get { return _decAvgCost; }
            set { SetProperty(ref _decAvgCost , value); }
        }

        public decimal decCost
        {
            get { return _decCost; }
            set { SetProperty(ref _decCost, value); }
        }

        /// <summary>
        /// This is a read-only alias for charItemCode, with no field or setter of its own.
        /// </summary>
        public string varAlternateItemCode
        {
            get { return this.charItemCode; }
        }


        private long _intCSNo = 0;
        private long _intCSDetailsNo = 0;
        private long _intInvID = 0;
        private decimal _decDiscPercent1 = 0;
        private decimal _decDiscPercent2 = 0;
        private decimal _decOrderQty = 0;
        private decimal _decAfterDiscAmt = 0;
        private decimal _decUnitPrice = 0;
        private decimal _decSubTotal = 0;
        private long _intCurrID = 0;
        private decimal _decCurrRate = 0;
        private long _intBrandID = 0;
        private long _intGrpID = 0;
        private long _intItemTypeID = 0;
        private long _intStockUnitID = 0;
        private long _intSODetailsNo = 0;
        private decimal _decRecommendedPrice = 0;
        private decimal _decMinimumSP = 0;
        private decimal _decAvgCost = 0;
        private decimal _decCost = 0;

    }
}
