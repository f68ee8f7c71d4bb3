/*
 * Holds one inventory enquiry row as a set of bindable properties with no logic of their own.
 * Every setter passes its backing field by reference to the inherited SetProperty, and every
 * getter returns the field unchanged. Nothing here derives one value from another, checks a range
 * or keeps fields consistent with each other. Whatever code fills the object must therefore keep
 * its prices, quantities and flags in step.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class InventoryEnquiryOutputModel : BindableBase
    {
        #region Variable
        /// <summary>
        /// varInput has no initializer, so it reads as null until something assigns it; the same
        /// holds for every string field in this class.
        /// </summary>
        private string _varInput;
        private string _charItemCode;
        /// <summary>
        /// Decimal fields default to 0 and bool fields to false, so an object that was never filled
        /// reads as zero quantity, zero price and every flag off.
        /// </summary>
        private decimal _decOrderQty;
        /// <summary>
        /// intRunningNo is an int while the ID fields below are long, so it has the smaller range
        /// of the two.
        /// </summary>
        private int _intRunningNo;
        private bool _bitIsParent;
        private long _intInvID;
        private string _varBrand;
        private string _varDesc;
        /// <summary>
        /// varAvailWH and varAvail are strings kept apart from the decimals decAvailQtyWH and
        /// decAvailQty; no code here converts between them or keeps them matched.
        /// </summary>
        private string _varAvailWH;
        private string _varAvail;
        /// <summary>
        /// List price, sell price, discount and tax rate are stored as independent values and the
        /// class never computes one from the others, so setting decDiscount alone leaves
        /// decUnitSellPrice as it was.
        /// </summary>
        private decimal _decUnitListPrice;
        private decimal _decUnitSellPrice;
        private decimal _decDiscount;
        private decimal _decTaxRate;
        /// <summary>
        /// bitIsStockExist is not derived from decAvailQty, so an object can report stock existing
        /// with a zero quantity, or the reverse, depending purely on what was assigned.
        /// </summary>
        private bool _bitIsStockExist;
        /// <summary>
        /// bitIsEnquired changes only when outside code assigns it; no member of this class sets
        /// it.
        /// </summary>
        private bool _bitIsEnquired;
        private decimal _decAvailQty;
        private decimal _decAvailQtyWH;
        private long _intBrandID;
        private long _intGrpID;
        private string _varModel;
        private string _charAssemblyType;
        private long _intStockUnitID;
        private long _intItemTypeID;
        private long _intSalGSTGrpID;
        /// <summary>
        /// decAvgCost and decCost are two separate figures, and neither is computed from the other.
        /// </summary>
        private decimal _decAvgCost;
        private decimal _decCost;

        #region Stock RSP View
        /// <summary>
        /// decMinimumSP sits apart from decUnitSellPrice and no setter compares them, so a sell
        /// price below this value is accepted as is.
        /// </summary>
        private decimal _decMinimumSP;
        #endregion
        #endregion

        #region Property

        /// <summary>
        /// Every property has this shape: the getter returns the field and the setter hands the new
        /// value to SetProperty with the field by reference. Any change handling that BindableBase
        /// provides therefore applies alike to every field.
        /// </summary>
        public string varInput
        {
            get { return _varInput; }
            set { SetProperty(ref _varInput, value); }
        }

        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        public decimal decOrderQty
        {
            get { return _decOrderQty; }
            set { SetProperty(ref _decOrderQty, value); }
        }

        public int intRunningNo
        {
            get { return _intRunningNo; }
            set { SetProperty(ref _intRunningNo, value); }
        }

        public bool bitIsParent
        {
            get { return _bitIsParent; }
            set { SetProperty(ref _bitIsParent, value); }
        }

        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }

        public string varBrand
        {
            get { return _varBrand; }
            set { SetProperty(ref _varBrand, value); }
        }

        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        public string varAvailWH
        {
            get { return _varAvailWH; }
            set { SetProperty(ref _varAvailWH, value); }
        }

        public string varAvail
        {
            get { return _varAvail; }
            set { SetProperty(ref _varAvail, value); }
        }

        public decimal decUnitListPrice
        {
            get { return _decUnitListPrice; }
            set { SetProperty(ref _decUnitListPrice, value); }
        }

        public decimal decUnitSellPrice
        {
            get { return _decUnitSellPrice; }
            set { SetProperty(ref _decUnitSellPrice, value); }
        }

        public decimal decDiscount
        {
            get { return _decDiscount; }
            set { SetProperty(ref _decDiscount, value); }
        }

        public decimal decTaxRate
        {
            get { return _decTaxRate; }
            set { SetProperty(ref _decTaxRate, value); }
        }

        public bool bitIsStockExist
        {
            get { return _bitIsStockExist; }
            set { SetProperty(ref _bitIsStockExist, value); }
        }

        public bool bitIsEnquired
        {
            get { return _bitIsEnquired; }
            set { SetProperty(ref _bitIsEnquired, value); }
        }

        public decimal decAvailQty
        {
            get { return _decAvailQty; }
            set { SetProperty(ref _decAvailQty, value); }
        }

        public decimal decAvailQtyWH
        {
            get { return _decAvailQtyWH; }
            set { SetProperty(ref _decAvailQtyWH, value); }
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

        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        public string charAssemblyType
        {
            get { return _charAssemblyType; }
            set { SetProperty(ref _charAssemblyType, value); }
        }

        public long intStockUnitID
        {
            get { return _intStockUnitID; }
            set { SetProperty(ref _intStockUnitID, value); }
        }

        public long intItemTypeID
        {
            get { return _intItemTypeID; }
            set { SetProperty(ref _intItemTypeID, value); }
        }

        public long intSalGSTGrpID
        {
            get { return _intSalGSTGrpID; }
            set { SetProperty(ref _intSalGSTGrpID, value); }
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

        #region Stock RSP View
        public decimal decMinimumSP
        {
            get { return _decMinimumSP; }
            set { SetProperty(ref _decMinimumSP, value); }
        }
        #endregion
        #endregion
    }
}
