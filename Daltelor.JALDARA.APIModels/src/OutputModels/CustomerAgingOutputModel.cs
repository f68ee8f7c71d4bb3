/*
 * Holds one customer's aging summary. It covers reference, name and payment terms, totals, credit
 * and monthly limits, and the amounts dec0 through decMoreThan150, plus two expiry dates. Each
 * expiry date also has a string property: its setter parses text and ignores anything that fails
 * to parse, and its getter returns default ToString text. The two formatted properties at the end
 * give "dd MMM yyyy" display text and are kept out of JSON.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CustomerAgingOutputModel : BindableBase
    {
        string _charRef;
        public string charRef { get { return _charRef; } set { SetProperty(ref _charRef, value); } }
        string _varCustShortNm;
        public string varCustShortNm { get { return _varCustShortNm; } set { SetProperty(ref _varCustShortNm, value); } }
        string _varPayTerm;
        public string varPayTerm { get { return _varPayTerm; } set { SetProperty(ref _varPayTerm, value); } }
        string _varAdtnPayTerm;
        public string varAdtnPayTerm { get { return _varAdtnPayTerm; } set { SetProperty(ref _varAdtnPayTerm, value); } }
        decimal _decTotalPDChqAmt = decimal.Zero;
        public decimal decTotalPDChqAmt { get { return _decTotalPDChqAmt; } set { SetProperty(ref _decTotalPDChqAmt, value); } }
        decimal _decTotalAmt = decimal.Zero;
        public decimal decTotalAmt { get { return _decTotalAmt; } set { SetProperty(ref _decTotalAmt, value); } }
        decimal _decCreditLimit = decimal.Zero;
        public decimal decCreditLimit { get { return _decCreditLimit; } set { SetProperty(ref _decCreditLimit, value); } }
        decimal _decAdtnCreditLimit = decimal.Zero;
        public decimal decAdtnCreditLimit { get { return _decAdtnCreditLimit; } set { SetProperty(ref _decAdtnCreditLimit, value); } }
        decimal _decTotalOverdueAmt = decimal.Zero;
        public decimal decTotalOverdueAmt { get { return _decTotalOverdueAmt; } set { SetProperty(ref _decTotalOverdueAmt, value); } }
        decimal _dec0 = decimal.Zero;
        public decimal dec0 { get { return _dec0; } set { SetProperty(ref _dec0, value); } }
        decimal _dec30 = decimal.Zero;
        public decimal dec30 { get { return _dec30; } set { SetProperty(ref _dec30, value); } }
        decimal _dec60 = decimal.Zero;
        public decimal dec60 { get { return _dec60; } set { SetProperty(ref _dec60, value); } }
        decimal _dec90 = decimal.Zero;
        public decimal dec90 { get { return _dec90; } set { SetProperty(ref _dec90, value); } }
        decimal _dec120 = decimal.Zero;
        public decimal dec120 { get { return _dec120; } set { SetProperty(ref _dec120, value); } }
        decimal _dec150 = decimal.Zero;
        public decimal dec150 { get { return _dec150; } set { SetProperty(ref _dec150, value); } }
        decimal _decMoreThan150 = decimal.Zero;
        public decimal decMoreThan150 { get { return _decMoreThan150; } set { SetProperty(ref _decMoreThan150, value); } }
        /// <summary>
        /// Stays DateTime.MinValue until set, including when the string setter below receives text
        /// it cannot parse.
        /// </summary>
        DateTime _dtAdtnPayTermExpDate = DateTime.MinValue;
        public DateTime dtAdtnPayTermExpDate { get { return _dtAdtnPayTermExpDate; } set { SetProperty(ref _dtAdtnPayTermExpDate, value); } }
        decimal _decMthlyLimit = decimal.Zero;
        public decimal decMthlyLimit { get { return _decMthlyLimit; } set { SetProperty(ref _decMthlyLimit, value); } }
        DateTime _dtAdtnCreditLimitExpDate = DateTime.MinValue;
        public DateTime dtAdtnCreditLimitExpDate { get { return _dtAdtnCreditLimitExpDate; } set { SetProperty(ref _dtAdtnCreditLimitExpDate, value); } }
        /// <summary>
        /// Getter uses current-culture ToString, so an unset date yields the text of
        /// DateTime.MinValue. If JSON supplies both this and the DateTime property, whichever
        /// Json.NET sets last wins.
        /// </summary>
        public string dtAdtnCreditLimitExpDateString
        {
            get { return dtAdtnCreditLimitExpDate.ToString(); }
            set
            {
                DateTime tmpDt;
                // TryParse uses the current culture. Null, empty or unparseable text leaves the
                // date unchanged instead of throwing.
                if (DateTime.TryParse(value, out tmpDt))
                {
                    dtAdtnCreditLimitExpDate = tmpDt;
                }
            }
        }
        /// <summary>
        /// Works like the credit limit pair above, for the pay term expiry date.
        /// </summary>
        public string dtAdtnPayTermExpDateString
        {
            get { return dtAdtnPayTermExpDate.ToString(); }
            set
            {
                DateTime tmpDt;
                if (DateTime.TryParse(value, out tmpDt))
                {
                    dtAdtnPayTermExpDate = tmpDt;
                }
            }
        }

        [JsonIgnore()]
        public string varFormattedAdtnPayTermExpDate
        {
            get
            {
                // An unset date prints as DateTime.MinValue in this format.
                return dtAdtnPayTermExpDate.ToString("dd MMM yyyy");
            }
        }
        [JsonIgnore()]
        public string varFormattedAdtnCreditLimitExpDate
        {
            get
            {
                return dtAdtnCreditLimitExpDate.ToString("dd MMM yyyy");
            }
        }
    }
}
