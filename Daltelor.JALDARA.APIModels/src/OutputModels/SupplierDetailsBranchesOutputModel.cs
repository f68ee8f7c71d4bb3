/*
 * Holds one supplier branch's contact details as ten string fields: branch name, three address
 * lines, postcode, city, state name, country name, phone and fax. Each setter stores its value
 * through SetProperty, with no checks and no derived values.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SupplierDetailsBranchesOutputModel : BindableBase
    {
        #region Private Member

        /// <summary>
        /// Every field starts null, unlike the shipping and stock take models, whose strings start
        /// empty.
        /// </summary>
        private string _varSuppBranchNm;
        /// <summary>
        /// The address lines are named varAddr, varAddr1 and varAddr2. This follows the first block
        /// in SupplierDetailsAddressesOutputModel rather than the 1-to-3 numbering of its ship
        /// block.
        /// </summary>
        private string _varAddr;
        private string _varAddr1;
        private string _varAddr2;
        private string _varPostCode;
        private string _varCity;
        private string _varStateNm;
        private string _varCountryNm;
        private string _varBranchPhone;
        private string _varBranchFax;

        #endregion Private Member

        #region Property

        public string varSuppBranchNm
        {
            get { return _varSuppBranchNm; }
            set { SetProperty(ref _varSuppBranchNm, value); }
        }

        public string varAddr
        {
            get { return _varAddr; }
            set { SetProperty(ref _varAddr, value); }
        }

        public string varAddr1
        {
            get { return _varAddr1; }
            set { SetProperty(ref _varAddr1, value); }
        }

        public string varAddr2
        {
            get { return _varAddr2; }
            set { SetProperty(ref _varAddr2, value); }
        }

        public string varPostCode
        {
            get { return _varPostCode; }
            set { SetProperty(ref _varPostCode, value); }
        }

        public string varCity
        {
            get { return _varCity; }
            set { SetProperty(ref _varCity, value); }
        }

        public string varStateNm
        {
            get { return _varStateNm; }
            set { SetProperty(ref _varStateNm, value); }
        }

        public string varCountryNm
        {
            get { return _varCountryNm; }
            set { SetProperty(ref _varCountryNm, value); }
        }

        public string varBranchPhone
        {
            get { return _varBranchPhone; }
            set { SetProperty(ref _varBranchPhone, value); }
        }

        public string varBranchFax
        {
            get { return _varBranchFax; }
            set { SetProperty(ref _varBranchFax, value); }
        }

        #endregion
    }
}
