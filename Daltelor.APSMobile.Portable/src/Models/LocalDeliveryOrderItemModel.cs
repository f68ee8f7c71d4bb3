/*
 * Holds one line of an offline delivery order as a bindable sqlite-net row keyed by the
 * auto-incremented intDODetailsNo. Changing the quantity or unit price recomputes decSubTotal.
 * That setter, and either discount setter, then recomputes decAfterDiscAmt by applying both
 * percentage discounts in turn. The remaining properties, including the assembly and validation
 * text, are plain stores.
 */
using Daltelor.MCore.ViewModels;
using SQLite;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalDeliveryOrderItemModel : BindableBase
    {
        private string _charItemCode = string.Empty;
        private string _varDesc = string.Empty;
        private string _varModel = string.Empty;
        private string _varBrandNm = string.Empty;

        /// <summary>
        /// These strings also start empty, so bound text shows "" and not null before assignment.
        /// </summary>
        private string _charAssemblyType = string.Empty;
        private string _varARValidationMsg = string.Empty;
        private string _varAssemLinkKey = string.Empty;
        

        /// <summary>
        /// The table assigns this on insert; before that it is 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long intDODetailsNo
        {
            get { return _intDODetailsNo; }
            set { SetProperty(ref _intDODetailsNo , value); }
        }

        /// <summary>
        /// This has the same name and type as the primary key of LocalDeliveryOrderGeneralModel,
        /// but no attribute here enforces a link.
        /// </summary>
        public long intDONo
        {
            get { return _intDONo; }
            set { SetProperty(ref _intDONo , value); }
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
        /// The percentages are turned into factors and multiplied. With a subtotal of 200, 20 here
        /// and 10 in decDiscPercent2, the result is 0.80 × 0.90 × 200 = 144. Zero in both leaves
        /// the subtotal unchanged.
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
        /// The product goes through the decSubTotal property, so one quantity change also updates
        /// the discounted amount. For example, 4 × 12.50 gives 50.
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
        /// Nothing is derived from this value, and any direct write is lost on the next quantity,
        /// price, subtotal or discount change.
        /// </summary>
        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set { SetProperty(ref _decAfterDiscAmt , value); }
        }

        /// <summary>
        /// The price is multiplied by whatever quantity is already set, which is 0 until a quantity
        /// is assigned.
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
        /// A directly set subtotal is accepted as is and becomes the base for the discounted
        /// amount.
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
        /// Recommended price, minimum selling price and the two cost figures are only stored;
        /// nothing here checks decUnitPrice against them.
        /// </summary>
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
            set { SetProperty(ref _decAvgCost , value); }
        }

        public decimal decCost
        {
            get { return _decCost; }
            set { SetProperty(ref _decCost, value); }
        }

        /// <summary>
        /// This alias always returns charItemCode and cannot be set.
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
    }
}
