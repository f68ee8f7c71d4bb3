/*
 * Holds shipping header values: a lorry number and driver name, a transport company given by both
 * ID and name, a box count, and remarks. Strings start empty, and each setter stores its value as
 * given.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ShippingGeneralOutputModel : BindableBase
    {
        #region Private Member

        private string _varLorryNo = string.Empty;
        private string _varDriverNm = string.Empty;
        /// <summary>
        /// The company ID and the company name are separate fields, and nothing here keeps them in
        /// step when one of them changes.
        /// </summary>
        private long _intTransCompanyID;
        private string _varTransCompanyNm = string.Empty;
        private long _intNoOfBox;
        private string _varRemarks = string.Empty;

        #endregion Private Member

        #region Property

        public string varLorryNo
        {
            get { return _varLorryNo; }
            set { SetProperty(ref _varLorryNo, value); }
        }

        public string varDriverNm
        {
            get { return _varDriverNm; }
            set { SetProperty(ref _varDriverNm, value); }
        }

        public long intTransCompanyID
        {
            get { return _intTransCompanyID; }
            set { SetProperty(ref _intTransCompanyID, value); }
        }

        public string varTransCompanyNm
        {
            get { return _varTransCompanyNm; }
            set { SetProperty(ref _varTransCompanyNm, value); }
        }

        public long intNoOfBox
        {
            get { return _intNoOfBox; }
            set { SetProperty(ref _intNoOfBox, value); }
        }

        public string varRemarks
        {
            get { return _varRemarks; }
            set { SetProperty(ref _varRemarks, value); }
        }

        #endregion Property
    }
}
