/*
 * Describes one result row of a customer search popup: id, short name, currency, reference, status
 * code and text, type, group name, credit limit and record count. All string fields start as
 * string.Empty instead of null. A JsonIgnore-marked property maps the status code to a colour.
 * Setters pass through SetProperty from BindableBase.
 */
using System;

using Newtonsoft.Json;

using System.Drawing;

using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerPopupSearchOutputModel : BindableBase
    {
        private Int64 _intCustID;

        /// <summary>
        /// The empty-string initializers mean a row built without these values reads as "" rather
        /// than null. In particular, varStatusColor works on a fresh instance, as long as nothing
        /// later assigns null.
        /// </summary>
        private string _varCustShortNm = string.Empty;

        private decimal _decCurrRate;

        private string _charCurrCode = string.Empty;

        private string _charRef = string.Empty;

        private string _charStatus = string.Empty;

        /// <summary>
        /// The status text is stored independently of charStatus, and nothing here keeps the two in
        /// step.
        /// </summary>
        private string _varStatus = string.Empty;

        private string _charCustType = string.Empty;

        private string _varCustGrpNm = string.Empty;

        private decimal _decCreditLimit;
        private Int64 _intRecordCount;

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
        public Color varStatusColor
        {
            get
            {
                // With the default empty status, the result is Red. Assigning null to charStatus
                // makes this getter throw at ToUpper.
                if (charStatus.ToUpper() == "A")
                    return Color.Green;
                else
                    return Color.Red;
            }
        }
    }
}
