/*
 * Holds one warehouse's stock figures for an item, with each write routed through SetProperty.
 * blnIsShowSeparator is the one member other code here sets. ItemPriceQtyOutputModel's
 * WarehouseQty setter assigns it when a list of these is stored, giving true for each entry except
 * the last.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemWarehouseQtyOutputModel : BindableBase
    {
        private long _intInvID;
        public long intInvID
        {
            get { return _intInvID; }
            set { SetProperty(ref _intInvID, value); }
        }
        private string _charItemCode;
        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }
        private long _intWarehouseID;
        public long intWarehouseID
        {
            get { return _intWarehouseID; }
            set { SetProperty(ref _intWarehouseID, value); }
        }
        private string _varWarehouseNm;
        public string varWarehouseNm
        {
            get { return _varWarehouseNm; }
            set { SetProperty(ref _varWarehouseNm, value); }
        }
        /// <summary>
        /// Quantities are plain decimals with no checks, so fractions and negative values are
        /// stored as given, and none is derived from another.
        /// </summary>
        private decimal _decQtyOnHand;
        public decimal decQtyOnHand
        {
            get { return _decQtyOnHand; }
            set { SetProperty(ref _decQtyOnHand, value); }
        }
        private decimal _decQtyOnFaulty;
        public decimal decQtyOnFaulty
        {
            get { return _decQtyOnFaulty; }
            set { SetProperty(ref _decQtyOnFaulty, value); }
        }
        private decimal _decQtyOnSO;
        public decimal decQtyOnSO
        {
            get { return _decQtyOnSO; }
            set { SetProperty(ref _decQtyOnSO, value); }
        }
        private decimal _decQtyOnPO;
        public decimal decQtyOnPO
        {
            get { return _decQtyOnPO; }
            set { SetProperty(ref _decQtyOnPO, value); }
        }
        private decimal _decQtyOnPendRtn;
        public decimal decQtyOnPendRtn
        {
            get { return _decQtyOnPendRtn; }
            set { SetProperty(ref _decQtyOnPendRtn, value); }
        }
        private decimal _decQtyOnPurRtn;
        public decimal decQtyOnPurRtn
        {
            get { return _decQtyOnPurRtn; }
            set { SetProperty(ref _decQtyOnPurRtn, value); }
        }

        /// <summary>
        /// Starts false, so an item never passed through WarehouseQty's setter shows no separator.
        /// Assigning the list it sits in to WarehouseQty overwrites any value set here directly.
        /// </summary>
        private bool _blnIsShowSeparator = false;
        public bool blnIsShowSeparator
        {
            get => _blnIsShowSeparator;
            set => SetProperty(ref _blnIsShowSeparator, value);
        }
    }
}
