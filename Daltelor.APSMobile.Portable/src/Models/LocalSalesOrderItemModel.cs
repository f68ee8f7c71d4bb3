/*
 * Holds one sales order line for sqlite-net, with setters routed through the inherited
 * SetProperty, and keeps its amounts chained. Changing quantity or unit price rewrites the
 * subtotal, and each change to the subtotal or to either discount rewrites the after-discount
 * amount. Each setter recalculates from the other values present at that moment, so the
 * after-discount amount left after loading depends on which property was assigned last. A direct
 * assignment to decAfterDiscAmt or decSubTotal holds only until the next upstream change.
 */
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Daltelor.Standard.Library;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalSalesOrderItemModel : BindableBase
    {
        #region Class variables

        private long _intSODetailsNo;
        private long _intSONo;
        private long _intInvID;
        private string _charItemCode = string.Empty;
        private string _varDesc = string.Empty;
        private string _varModel = string.Empty;
        private string _varBrandNm = string.Empty;
        private decimal _decDiscPercent1;
        private decimal _decDiscPercent2;
        private decimal _decOrderQty;
        private decimal _decAfterDiscAmt;
        private decimal _decUnitPrice;
        private decimal _decSubTotal;
        private string _charAssemblyType = string.Empty;
        private string _varARValidationMsg = string.Empty;
        private string _varAssemLinkKey = string.Empty;
        private decimal _decRecommendedPrice;
        private decimal _decMinimumSP;
        private decimal _decAvgCost;
        private decimal _decCost;

        #endregion

        #region Class properties

        /// <summary>
        /// sqlite-net key that SQLite numbers on insert; it is 0 on a new line.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public long intSODetailsNo
        {
            get { return _intSODetailsNo; }
            set { SetProperty(ref _intSODetailsNo, value); }
        }

        /// <summary>
        /// Same name and type as the auto-incremented key of LocalSalesOrderGeneralModel.
        /// </summary>
        public long intSONo
        {
            get { return _intSONo; }
            set { SetProperty(ref _intSONo, value); }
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
                SetProperty(ref _decDiscPercent1, value);
                // The two discounts compound rather than add: with a subtotal of 60, discounts of
                // 10 and 5 percent give 0.90 × 0.95 × 60 = 51.30, a 14.5 percent reduction. A
                // discount of 0 leaves its factor at 1.
                decAfterDiscAmt = (100 - value) / 100 * ((100 - decDiscPercent2) / 100) * decSubTotal;
            }
        }

        public decimal decDiscPercent2
        {
            get { return _decDiscPercent2; }
            set
            {
                SetProperty(ref _decDiscPercent2, value);
                // Same formula as for decDiscPercent1 with the roles swapped, so the result is the
                // same whichever discount is set first.
                decAfterDiscAmt = (100 - value) / 100 * ((100 - decDiscPercent1) / 100) * decSubTotal;
            }
        }

        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set
            {
                SetProperty(ref _decOrderQty, value);
                // Assigning through decSubTotal rather than its field also triggers the discount
                // recalculation; 3 units at 20 give a subtotal of 60.
                decSubTotal = value * decUnitPrice;
            }
        }

        public decimal decAfterDiscAmt
        {
            get { return _decAfterDiscAmt; }
            set { SetProperty(ref _decAfterDiscAmt, value); }
        }

        public decimal decUnitPrice
        {
            get { return _decUnitPrice; }
            set
            {
                SetProperty(ref _decUnitPrice, value);
                // Mirrors decOrderQty, so quantity and price may be set in either order and the
                // last assignment gives quantity times price.
                decSubTotal = decOrderQty * value;
            }
        }

        public decimal decSubTotal
        {
            get { return _decSubTotal; }
            set
            {
                SetProperty(ref _decSubTotal, value);
                // Uses the incoming value because the subtotal is what just changed; the discounts
                // are on a 0 to 100 scale.
                decAfterDiscAmt = (100 - decDiscPercent2) / 100 * ((100 - decDiscPercent1) / 100) * value;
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

        /// <summary>
        /// Read-only alias that always returns the current item code.
        /// </summary>
        public string varAlternateItemCode => charItemCode;

        #endregion
    }
}
