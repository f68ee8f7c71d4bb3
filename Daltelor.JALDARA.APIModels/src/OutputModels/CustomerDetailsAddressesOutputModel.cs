/*
 * Carries one customer's billing and shipping address blocks as parallel sets of bindable string
 * properties. The billing set has address lines, post code, city, state name, country name, office
 * phone and fax. The shipping set has matching fields plus its own phone and fax. Every setter
 * goes through SetProperty from BindableBase. No initializers are present, so any field the
 * producer leaves out reads as null, not as an empty string.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerDetailsAddressesOutputModel : BindableBase
    {
        /// <summary>
        /// The billing address lines are numbered from no suffix: charAddr, charAddr1, charAddr2.
        /// The shipping lines below start at 1: charShipAddr1 to charShipAddr3. Code that pairs
        /// billing and shipping lines by index must shift by one.
        /// </summary>
        private string _charAddr;
        private string _charAddr1;
        private string _charAddr2;
        private string _charPostCode;
        private string _varCity;
        /// <summary>
        /// Billing state and country are held as display names, not codes. No lookup or validation
        /// happens here.
        /// </summary>
        private string _varBillStateNm;
        private string _varBillCountryNm;
        /// <summary>
        /// Office phone and fax sit with the billing block. Shipping has its own varShipPhone and
        /// varShipFax, and the two are not linked.
        /// </summary>
        private string _varOfficePhone;
        private string _varOfficeFax;
        /// <summary>
        /// The shipping block starts here. Its fields are independent of the billing ones: setting
        /// a billing value never copies it into the shipping side or the reverse.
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

        /// <summary>
        /// The first billing address line. It has no numeric suffix, unlike the shipping lines.
        /// </summary>
        public string charAddr
        {
            get => _charAddr;
            set => SetProperty(ref _charAddr, value);
        }
        public string charAddr1
        {
            get => _charAddr1;
            set => SetProperty(ref _charAddr1, value);
        }
        public string charAddr2
        {
            get => _charAddr2;
            set => SetProperty(ref _charAddr2, value);
        }
        public string charPostCode
        {
            get => _charPostCode;
            set => SetProperty(ref _charPostCode, value);
        }
        public string varCity
        {
            get => _varCity;
            set => SetProperty(ref _varCity, value);
        }
        public string varBillStateNm
        {
            get => _varBillStateNm;
            set => SetProperty(ref _varBillStateNm, value);
        }
        public string varBillCountryNm
        {
            get => _varBillCountryNm;
            set => SetProperty(ref _varBillCountryNm, value);
        }
        public string varOfficePhone
        {
            get => _varOfficePhone;
            set => SetProperty(ref _varOfficePhone, value);
        }
        public string varOfficeFax
        {
            get => _varOfficeFax;
            set => SetProperty(ref _varOfficeFax, value);
        }
        /// <summary>
        /// The first shipping address line. It pairs with charAddr in the billing block, not with
        /// charAddr1.
        /// </summary>
        public string charShipAddr1
        {
            get => _charShipAddr1;
            set => SetProperty(ref _charShipAddr1, value);
        }
        public string charShipAddr2
        {
            get => _charShipAddr2;
            set => SetProperty(ref _charShipAddr2, value);
        }
        public string charShipAddr3
        {
            get => _charShipAddr3;
            set => SetProperty(ref _charShipAddr3, value);
        }
        public string charShipPostCode
        {
            get => _charShipPostCode;
            set => SetProperty(ref _charShipPostCode, value);
        }
        public string varShipCity
        {
            get => _varShipCity;
            set => SetProperty(ref _varShipCity, value);
        }
        public string varShipStateNm
        {
            get => _varShipStateNm;
            set => SetProperty(ref _varShipStateNm, value);
        }
        public string varShipCountryNm
        {
            get => _varShipCountryNm;
            set => SetProperty(ref _varShipCountryNm, value);
        }
        public string varShipPhone
        {
            get => _varShipPhone;
            set => SetProperty(ref _varShipPhone, value);
        }
        public string varShipFax
        {
            get => _varShipFax;
            set => SetProperty(ref _varShipFax, value);
        }
    }
}
