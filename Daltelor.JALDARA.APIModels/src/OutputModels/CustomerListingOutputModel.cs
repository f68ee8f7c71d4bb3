/*
 * Holds one row of a customer list: id, short name, currency code and rate, reference, status code
 * and status text, customer type, group name, credit limit, office phone, and a record count. The
 * stored values are set through SetProperty from BindableBase. One JsonIgnore-marked property
 * turns the status code into a display colour.
 */
using System;

using Newtonsoft.Json;

using Xamarin.Forms;

using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerListingOutputModel : BindableBase
    {
        private Int64 _intCustID;
        private string _varCustShortNm;
        private decimal _decCurrRate;
        private string _charCurrCode;
        private string _charRef;
        private string _charStatus;
        private string _varStatus;
        private string _charCustType;
        private string _varCustGrpNm;
        private decimal _decCreditLimit;
        /// <summary>
        /// The record count is repeated on each row. Nothing in this class computes it or keeps it
        /// in line with how many rows were returned.
        /// </summary>
        private Int64 _intRecordCount;
        private string _varOfficePhone;

        public Int64 intCustID
        {
            get => _intCustID;
            set => SetProperty(ref _intCustID, value);
        }
        public string varCustShortNm
        {
            get => _varCustShortNm;
            set => SetProperty(ref _varCustShortNm, value);
        }
        public decimal decCurrRate
        {
            get => _decCurrRate;
            set => SetProperty(ref _decCurrRate, value);
        }
        public string charCurrCode
        {
            get => _charCurrCode;
            set => SetProperty(ref _charCurrCode, value);
        }
        public string charRef
        {
            get => _charRef;
            set => SetProperty(ref _charRef, value);
        }
        public string charStatus
        {
            get => _charStatus;
            set => SetProperty(ref _charStatus, value);
        }
        /// <summary>
        /// Here the status text is stored as received. It is not derived from charStatus, unlike
        /// the computed varStatus in CustomerDetailsInfoOutputModel, so the two fields can
        /// disagree.
        /// </summary>
        public string varStatus
        {
            get => _varStatus;
            set => SetProperty(ref _varStatus, value);
        }
        public string charCustType
        {
            get => _charCustType;
            set => SetProperty(ref _charCustType, value);
        }
        public string varCustGrpNm
        {
            get => _varCustGrpNm;
            set => SetProperty(ref _varCustGrpNm, value);
        }
        public decimal decCreditLimit
        {
            get => _decCreditLimit;
            set => SetProperty(ref _decCreditLimit, value);
        }
        public Int64 intRecordCount
        {
            get => _intRecordCount;
            set => SetProperty(ref _intRecordCount, value);
        }

        [JsonIgnore]
        public Xamarin.Forms.Color varStatusColor
        {
            get
            {
                // Colour comes from charStatus only, never from varStatus. charStatus must not be
                // null, or ToUpper throws. "A" in either case is green and anything else is red.
                if (charStatus.ToUpper() == "A")
                    return Xamarin.Forms.Color.Green;
                else
                    return Xamarin.Forms.Color.Red;
            }
        }
        /// <summary>
        /// Office phone is stored as plain text with no formatting or validation.
        /// </summary>
        public string varOfficePhone
        {
            get => _varOfficePhone;
            set => SetProperty(ref _varOfficePhone, value);
        }

    }
}
