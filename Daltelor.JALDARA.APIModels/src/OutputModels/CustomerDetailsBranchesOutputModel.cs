/*
 * Describes one branch of a customer as bindable strings: the branch name, three address lines,
 * post code, city, state and country names, phone and fax. Each setter routes through SetProperty
 * from BindableBase. No field has an initializer, so unset values read as null.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerDetailsBranchesOutputModel : BindableBase
    {
        private string _varCustBranchNm;
        /// <summary>
        /// These address fields use the var prefix, where CustomerDetailsAddressesOutputModel uses
        /// char for the same kind of line. Mapping code therefore cannot reuse property names
        /// between the two models.
        /// </summary>
        private string _varAddr;
        private string _varAddr1;
        private string _varAddr2;
        private string _varPostCode;
        private string _varCity;
        private string _varStateNm;
        /// <summary>
        /// State and country are names, not codes, and are stored exactly as received.
        /// </summary>
        private string _varCountryNm;
        private string _varBranchPhone;
        private string _varBranchFax;

        public string varCustBranchNm
        {
            get => _varCustBranchNm;
            set => SetProperty(ref _varCustBranchNm, value);
        }
        public string varAddr
        {
            get => _varAddr;
            set => SetProperty(ref _varAddr, value);
        }
        public string varAddr1
        {
            get => _varAddr1;
            set => SetProperty(ref _varAddr1, value);
        }
        public string varAddr2
        {
            get => _varAddr2;
            set => SetProperty(ref _varAddr2, value);
        }
        public string varPostCode
        {
            get => _varPostCode;
            set => SetProperty(ref _varPostCode, value);
        }
        public string varCity
        {
            get => _varCity;
            set => SetProperty(ref _varCity, value);
        }
        public string varStateNm
        {
            get => _varStateNm;
            set => SetProperty(ref _varStateNm, value);
        }
        public string varCountryNm
        {
            get => _varCountryNm;
            set => SetProperty(ref _varCountryNm, value);
        }
        public string varBranchPhone
        {
            get => _varBranchPhone;
            set => SetProperty(ref _varBranchPhone, value);
        }
        public string varBranchFax
        {
            get => _varBranchFax;
            set => SetProperty(ref _varBranchFax, value);
        }
    }
}
