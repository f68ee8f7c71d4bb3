/*
 * Holds a supplier's two address blocks as plain string fields, each stored through SetProperty.
 * The first nine fields form one block: three address lines, postcode, city, state, country,
 * office phone and fax. The last nine form a Ship-prefixed block with the same shape and its own
 * phone and fax. Nothing copies or compares one block against the other, so each block must be
 * filled separately.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SupplierDetailsAddressesOutputModel : BindableBase
    {
        #region Private Member

        /// <summary>
        /// The first block's address lines are named charAddr, charAddr1 and charAddr2, while the
        /// ship block numbers its lines charShipAddr1 to charShipAddr3. When mapping one block to
        /// the other, match the lines by position, not by their numbers.
        /// </summary>
        private string _charAddr;
        private string _charAddr1;
        private string _charAddr2;
        private string _charPostCode;
        private string _varCity;
        /// <summary>
        /// State and country are carried as names only, with no ID fields beside them.
        /// </summary>
        private string _varBillStateNm;
        private string _varBillCountryNm;
        private string _varOfficePhone;
        private string _varOfficeFax;
        /// <summary>
        /// The Ship-prefixed block begins here. Like every field in this class, these start null
        /// rather than empty, so bindings see null until a value is assigned.
        /// </summary>
        private string _charShipAddr1;
        private string _charShipAddr2;
        private string _charShipAddr3;
        private string _charShipPostCode;
        private string _varShipCity;
        private string _varShipStateNm;
        private string _varShipCountryNm;
        private string _varShipPhone;
        private string _varShipFax;

        #endregion Private Member

        #region Property

        public string charAddr
        {
            get { return _charAddr; }
            set { SetProperty(ref _charAddr, value); }
        }

        public string charAddr1
        {
            get { return _charAddr1; }
            set { SetProperty(ref _charAddr1, value); }
        }

        public string charAddr2
        {
            get { return _charAddr2; }
            set { SetProperty(ref _charAddr2, value); }
        }

        public string charPostCode
        {
            get { return _charPostCode; }
            set { SetProperty(ref _charPostCode, value); }
        }

        public string varCity
        {
            get { return _varCity; }
            set { SetProperty(ref _varCity, value); }
        }

        public string varBillStateNm
        {
            get { return _varBillStateNm; }
            set { SetProperty(ref _varBillStateNm, value); }
        }

        public string varBillCountryNm
        {
            get { return _varBillCountryNm; }
            set { SetProperty(ref _varBillCountryNm, value); }
        }

        public string varOfficePhone
        {
            get { return _varOfficePhone; }
            set { SetProperty(ref _varOfficePhone, value); }
        }

        public string varOfficeFax
        {
            get { return _varOfficeFax; }
            set { SetProperty(ref _varOfficeFax, value); }
        }

        public string charShipAddr1
        {
            get { return _charShipAddr1; }
            set { SetProperty(ref _charShipAddr1, value); }
        }

        public string charShipAddr2
        {
            get { return _charShipAddr2; }
            set { SetProperty(ref _charShipAddr2, value); }
        }

        public string charShipAddr3
        {
            get { return _charShipAddr3; }
            set { SetProperty(ref _charShipAddr3, value); }
        }

        public string charShipPostCode
        {
            get { return _charShipPostCode; }
            set { SetProperty(ref _charShipPostCode, value); }
        }

        public string varShipCity
        {
            get { return _varShipCity; }
            set { SetProperty(ref _varShipCity, value); }
        }

        public string varShipStateNm
        {
            get { return _varShipStateNm; }
            set { SetProperty(ref _varShipStateNm, value); }
        }

        public string varShipCountryNm
        {
            get { return _varShipCountryNm; }
            set { SetProperty(ref _varShipCountryNm, value); }
        }

        public string varShipPhone
        {
            get { return _varShipPhone; }
            set { SetProperty(ref _varShipPhone, value); }
        }

        public string varShipFax
        {
            get { return _varShipFax; }
            set { SetProperty(ref _varShipFax, value); }
        }

        #endregion Property
    }
}
