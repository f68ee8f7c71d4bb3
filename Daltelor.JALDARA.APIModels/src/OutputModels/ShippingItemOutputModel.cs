/*
 * Describes one shipping line as plain bindable fields: a reference detail number, a box number, a
 * type, an item code, a quantity, a flag, and a transaction number. Every string starts empty, and
 * every setter stores what it is given, with no derived values.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ShippingItemOutputModel : BindableBase
    {
        #region Private Member

        private long _intRefDetailsNo;
        private string _varBoxNo = string.Empty;
        private string _charType = string.Empty;
        private string _charItemCode = string.Empty;
        /// <summary>
        /// This is a plain stored flag. No code here reads it, and decOrderQty does not change
        /// because of it.
        /// </summary>
        private bool _blnIsManualEnterQty;
        private decimal _decOrderQty;
        private string _varDOTrxNo = string.Empty;

        #endregion Private Member

        #region Property

        public long intRefDetailsNo
        {
            get { return _intRefDetailsNo; }
            set { SetProperty(ref _intRefDetailsNo, value); }
        }

        public bool blnIsManualEnterQty
        {
            get { return _blnIsManualEnterQty; }
            set { SetProperty(ref _blnIsManualEnterQty, value); }
        }

        public string varBoxNo
        {
            get { return _varBoxNo; }
            set { SetProperty(ref _varBoxNo, value); }
        }

        public string charType
        {
            get { return _charType; }
            set { SetProperty(ref _charType, value); }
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

        public string varDOTrxNo
        {
            get { return _varDOTrxNo; }
            set { SetProperty(ref _varDOTrxNo, value); }
        }

        #endregion Property
    }
}
