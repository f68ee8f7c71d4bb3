/*
 * Holds one line of an offline direct invoice as a bindable sqlite-net row keyed by the
 * auto-incremented intDODetailsNo. Quantity and unit price feed decSubTotal. The subtotal and the
 * two discount percentages feed decAfterDiscAmt, so one input change flows through to both derived
 * amounts. Beyond that chain, the class carries item, brand, group, type, stock unit and
 * sales-order-line identifiers, which are stored only.
 */
using Daltelor.MCore.ViewModels;
using SQLite;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalDirectInvoiceItemModel : BindableBase
    {
        private string _charItemCode = string.Empty;
        private string _varDesc = string.Empty;
        private string _varModel = string.Empty;
        private string _varBrandNm = string.Empty;

        /// <summary>
        /// All string fields start empty so bound text is never null before assignment.
        /// </summary>
        private string _charAssemblyType = string.Empty;
        private string _varARValidationMsg = string.Empty;

        private string _varAssemLinkKey = string.Empty;

        private string _varStockUnitNm = string.Empty;
        
        /// <summary>
        /// This is 0 until the table assigns it on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long intDODetailsNo
        {
            get { return _intDODetailsNo; }
            set { SetProperty(ref _intDODetailsNo, value); }
        }

        /// <summary>
        /// This shares its name and type with the key of LocalDirectInvoiceGeneralModel, but no
        /// attribute here ties the two together.
        /// </summary>
        public long intDONo
        {
            get { return _intDONo; }
            set { SetProperty(ref _intDONo, value); }
        }

        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID , value); }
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
        /// Each discount is taken off what the previous one left. A subtotal of 80 with 25 here and
        /// 10 in decDiscPercent2 gives 0.75 × 0.90 × 80 = 54. Setting either discount to 100 gives
        /// 0.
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
        /// This is the same formula with the roles swapped, so the result does not depend on which
        /// discount is set last.
        /// </summary>
        public decimal decDiscPercent2
        {
            get { return _decDiscPercent2; }
            set 
            { 
                SetProperty(ref _decDiscPercent2 , value);
                this.decAfterDiscAmt = ((100 - value) / 100) * ((100 - this.decDiscPercent1) / 100) * this.decSubTotal;
            }
        }

        /// <summary>
        /// The product is assigned through decSubTotal, which in turn refreshes the discounted
        /// amount. For example, 2.5 × 40 gives 100.
        /// </summary>
        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set 
            { 
                SetProperty(ref _decOrderQty , value);
                this.decSubTotal = value * this.decUnitPrice;
            }
        }

        /// <summary>
        /// Nothing recomputes from this value, and a direct write is replaced by the next change to
        /// any input of the chain.
        /// </summary>
        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set { SetProperty(ref _decAfterDiscAmt , value); }
        }

        /// <summary>
        /// The price is multiplied by the current quantity, so the subtotal stays 0 until a
        /// quantity is set.
        /// </summary>
        public decimal decUnitPrice
        {
            get { return _decUnitPrice; }
            set 
            { 
                SetProperty(ref _decUnitPrice , value);
                this.decSubTotal = this.decOrderQty * value;
            }
        }

        /// <summary>
        /// A subtotal set directly need not match quantity × price. It still becomes the base for
        /// the discounted amount.
        /// </summary>
        public decimal decSubTotal
        {
            get { return _decSubTotal; }
            set 
            { 
                SetProperty(ref _decSubTotal , value);
                this.decAfterDiscAmt = ((100 - this.decDiscPercent2) / 100) * ((100 - this.decDiscPercent1) / 100) * value;
            }
        }

        public string charAssemblyType
        {
            get { return _charAssemblyType; }
            set { SetProperty(ref _charAssemblyType, value); }
        }

        public string varARValidationMsg
        {
            get { return _varARValidationMsg; }
            set { SetProperty(ref _varARValidationMsg , value); }
        }

        public string varAssemLinkKey
        {
            get { return _varAssemLinkKey; }
            set { SetProperty(ref _varAssemLinkKey , value); }
        }

        /// <summary>
        /// Price limits and costs are stored alongside the line; no code here compares them with
        /// decUnitPrice.
        /// </summary>
        public decimal decRecommendedPrice
        {
            get { return _decRecommendedPrice; }
            set { SetProperty(ref _decRecommendedPrice , value); }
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
            set { SetProperty(ref _decCost , value); }
        }

        /// <summary>
        /// These identifiers and intSODetailsNo are plain numeric columns that start at 0 and have
        /// no derived behaviour.
        /// </summary>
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

        public long intSODetailsNo
        {
            get { return _intSODetailsNo; }
            set { SetProperty(ref _intSODetailsNo, value); }
        }

        public string varStockUnitNm
        {
            get { return _varStockUnitNm; }
            set { SetProperty(ref _varStockUnitNm , value); }
        }

        /// <summary>
        /// This is read-only and always mirrors charItemCode.
        /// </summary>
        public string varAlternateItemCode
        {
            get { return this.charItemCode; }
        }


        private long _intDODetailsNo = 0;
        private long _intDONo = 0;
        private long _intInvID = 0;
        private decimal _decDiscPercent1 = 0;
        private decimal _decDiscPercent2 = 0;
        private decimal _decOrderQty = 0;
        private decimal _decAfterDiscAmt = 0;
        private decimal _decUnitPrice = 0;
        private decimal _decSubTotal = 0;
        private decimal _decRecommendedPrice = 0;
        private decimal _decMinimumSP = 0;
        private decimal _decAvgCost = 0;
        private decimal _decCost = 0;
        private long _intBrandID = 0;
        private long _intGrpID = 0;
        private long _intItemTypeID = 0;
        private long _intStockUnitID = 0;
        private long _intSODetailsNo = 0;
    }
}
