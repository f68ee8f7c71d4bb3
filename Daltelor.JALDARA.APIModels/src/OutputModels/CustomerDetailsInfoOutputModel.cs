/*
 * Holds a customer's master record for display: status, names, reference, registration, tax and
 * bank details, limits, currency, payment term, and an extra payment term and credit limit that
 * each have an expiry date. The raw fields are set through SetProperty from BindableBase. The two
 * expiry dates are also exposed as strings that parse into the DateTime properties. Read-only
 * properties turn charStatus into a label and a colour and format the expiry dates for display.
 * Three of those read-only properties carry JsonIgnore and are left out of JSON; varStatus has no
 * JsonIgnore.
 */
using System;

using Newtonsoft.Json;

using Xamarin.Forms;

using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerDetailsInfoOutputModel : BindableBase
    {
        private string _charStatus;
        private string _varCustNm;
        private string _varCustShortNm;
        private string _charRef;
        private string _charCustType;
        private string _varRegNo;
        private string _varTax;
        private string _varBank;
        private string _varBankAccNo;
        /// <summary>
        /// Monthly and credit limits are plain decimals. Nothing here compares them with each other
        /// or with decAdtnCreditLimit.
        /// </summary>
        private decimal _decMthlyLimit;
        private decimal _decCreditLimit;
        private string _varAreaNm;
        private string _varCustGrpNm;
        private string _charPayTerm;
        private string _charCurrCode;
        private decimal _decCurrRate;
        private string _varStatementType;
        private string _varSalManNm;
        private string _varAdtnPayTerm;
        /// <summary>
        /// The expiry dates are non-nullable DateTime values. A customer with no extra term keeps
        /// DateTime.MinValue, and the formatted getters below display that value rather than a
        /// blank.
        /// </summary>
        private DateTime _dtAdtnPayTermExpDate;
        private decimal _decAdtnCreditLimit;
        private DateTime _dtAdtnCreditLimitExpDate;

        public string charStatus
        {
            get => _charStatus;
            set => SetProperty(ref _charStatus, value);
        }

        public string varCustNm
        {
            get => _varCustNm;
            set => SetProperty(ref _varCustNm, value);
        }
        public string varCustShortNm
        {
            get => _varCustShortNm;
            set => SetProperty(ref _varCustShortNm, value);
        }
        public string charRef
        {
            get => _charRef;
            set => SetProperty(ref _charRef, value);
        }
        public string charCustType
        {
            get => _charCustType;
            set => SetProperty(ref _charCustType, value);
        }
        public string varRegNo
        {
            get => _varRegNo;
            set => SetProperty(ref _varRegNo, value);
        }
        public string varTax
        {
            get => _varTax;
            set => SetProperty(ref _varTax, value);
        }
        public string varBank
        {
            get => _varBank;
            set => SetProperty(ref _varBank, value);
        }
        public string varBankAccNo
        {
            get => _varBankAccNo;
            set => SetProperty(ref _varBankAccNo, value);
        }
        public decimal decMthlyLimit
        {
            get => _decMthlyLimit;
            set => SetProperty(ref _decMthlyLimit, value);
        }
        public decimal decCreditLimit
        {
            get => _decCreditLimit;
            set => SetProperty(ref _decCreditLimit, value);
        }
        public string varAreaNm
        {
            get => _varAreaNm;
            set => SetProperty(ref _varAreaNm, value);
        }
        public string varCustGrpNm
        {
            get => _varCustGrpNm;
            set => SetProperty(ref _varCustGrpNm, value);
        }
        public string charPayTerm
        {
            get => _charPayTerm;
            set => SetProperty(ref _charPayTerm, value);
        }
        public string charCurrCode
        {
            get => _charCurrCode;
            set => SetProperty(ref _charCurrCode, value);
        }
        public decimal decCurrRate
        {
            get => _decCurrRate;
            set => SetProperty(ref _decCurrRate, value);
        }
        public string varStatementType
        {
            get => _varStatementType;
            set => SetProperty(ref _varStatementType, value);
        }
        public string varSalManNm
        {
            get => _varSalManNm;
            set => SetProperty(ref _varSalManNm, value);
        }

        public string varAdtnPayTerm
        {
            get => _varAdtnPayTerm;
            set => SetProperty(ref _varAdtnPayTerm, value);
        }
        public DateTime dtAdtnPayTermExpDate
        {
            get => _dtAdtnPayTermExpDate;
            set => SetProperty(ref _dtAdtnPayTermExpDate, value);
        }
        public decimal decAdtnCreditLimit
        {
            get => _decAdtnCreditLimit;
            set => SetProperty(ref _decAdtnCreditLimit, value);
        }
        public DateTime dtAdtnCreditLimitExpDate
        {
            get => _dtAdtnCreditLimitExpDate;
            set => SetProperty(ref _dtAdtnCreditLimitExpDate, value);
        }

        /// <summary>
        /// A string view of the pay-term expiry date. The getter uses DateTime.ToString() in the
        /// current culture's format, so the text differs between device cultures.
        /// </summary>
        public string dtAdtnPayTermExpDateString
        {
            get { return dtAdtnPayTermExpDate.ToString(); }
            set
            {
                DateTime date;
                // TryParse also follows the current culture. On text that does not parse,
                // including null or empty, the existing date is left unchanged and no error is
                // raised.
                if (DateTime.TryParse(value, out date))
                {
                    dtAdtnPayTermExpDate = date;
                }
            }
        }
        /// <summary>
        /// Mirrors dtAdtnPayTermExpDateString for the credit-limit expiry date, with the same
        /// culture-dependent format and the same silent keep-on-failure setter.
        /// </summary>
        public string dtAdtnCreditLimitExpDateString
        {
            get { return dtAdtnCreditLimitExpDate.ToString(); }
            set
            {
                DateTime date;
                if (DateTime.TryParse(value, out date))
                {
                    dtAdtnCreditLimitExpDate = date;
                }
            }
        }

        /// <summary>
        /// A computed label with no setter. Without JsonIgnore, Newtonsoft includes it when
        /// serializing, but deserialization cannot write it; it always reflects charStatus.
        /// </summary>
        public string varStatus
        {
            get
            {
                // charStatus must be non-null here, because ToUpper on null throws. "A" or "a"
                // gives ACTIVE. Any other value, including an empty string, gives INACTIVE.
                if (charStatus.ToUpper() == "A")
                    return "ACTIVE";
                else
                    return "INACTIVE";
            }
        }

        [JsonIgnore]
        public Xamarin.Forms.Color varStatusColor
        {
            get
            {
                // Uses the same test as varStatus, so the colour and the label always agree: green
                // for A, red otherwise. A null charStatus throws here too.
                if (charStatus.ToUpper() == "A")
                    return Xamarin.Forms.Color.Green;
                else
                    return Xamarin.Forms.Color.Red;
            }
        }

        [JsonIgnore]
        public string varFormattedAdtnPayTermExpDate
        {
            // The format gives a two-digit day, abbreviated month name and four-digit year. Month
            // names follow the current culture.
            get { return dtAdtnPayTermExpDate.ToString("dd MMM yyyy"); }
        }

        [JsonIgnore]
        public string varFormattedAdtnCreditLimitExpDate
        {
            get { return dtAdtnCreditLimitExpDate.ToString("dd MMM yyyy"); }
        }
    }
}
