/*
 * Holds the general section of a delivery order: order and customer ids, dates, reference numbers,
 * remarks, amounts, currency, flags and a timestamp number. The total, GST and rounding setters
 * each recompute decNetAmt as their sum. The last of the three to be set therefore leaves the net
 * amount consistent, whatever order a deserializer uses. Identifier and text fields are plain
 * auto-properties, while amounts and flags go through SetProperty from BindableBase.
 */
using System;

using Newtonsoft.Json;
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DeliveryOrderGeneralOutputModel : BindableBase
    {
        private decimal _decTotalAmt;
        private decimal _decGSTAmt;
        private decimal _decRoundAmt;
        private bool _blnIsReadOnly;
        /// <summary>
        /// Deletion is held as a string here, while read-only state is a bool.
        /// </summary>
        private string _blnIsDelete;

        [JsonIgnore]
        private decimal _decNetAmt;

        [JsonIgnore]
        private string _varCustShortNm;

        private string _charCurrCode;
        private Int64 _intTimeStamp;

        // int
        public Int64 intDONo { get; set; }

        /// <summary>
        /// This and the other auto-properties, such as intDONo, dtCustDODate and intCurrID, bypass
        /// SetProperty. Only the backing-field properties below go through it.
        /// </summary>
        public Int64 intCustID { get; set; }

        // DateTime
        public DateTime dtCustDODate { get; set; }

        // string
        public string varCustOrderNo { get; set; }

        public Int64 intRefCodeID { get; set; }

        // string
        public string varRefNo { get; set; }

        // string
        public string varRemarks { get; set; }

        // decimal
        public decimal decTotalAmt
        {
            get => _decTotalAmt;
            set
            {
                SetProperty(ref _decTotalAmt, value);
                // The net amount is total plus rounding plus GST, for example 100 + 0.02 + 6 =
                // 106.02. Each of the three setters recomputes it.
                decNetAmt = value + decRoundAmt + decGSTAmt;
            }
        }

        // decimal
        public decimal decGSTAmt
        {
            get => _decGSTAmt;
            set
            {
                SetProperty(ref _decGSTAmt, value);
                // Same formula as in decTotalAmt, using the new GST value.
                decNetAmt = decTotalAmt + decRoundAmt + value;
            }
        }

        // decimal
        public decimal decRoundAmt
        {
            get => _decRoundAmt;
            set
            {
                SetProperty(ref _decRoundAmt, value);
                // The same sum uses the new rounding value. Rounding can be negative, for example
                // 100 + (-0.02) + 6 = 105.98.
                decNetAmt = decTotalAmt + value + decGSTAmt;
            }
        }

        public Int64 intCurrID { get; set; }

        public decimal decCurrRate { get; set; }


        // bool
        public bool blnIsReadOnly
        {
            get => _blnIsReadOnly;
            set => SetProperty(ref _blnIsReadOnly, value);
        }

        // bit
        public string blnIsDelete
        {
            get => _blnIsDelete;
            set => SetProperty(ref _blnIsDelete, value);
        }

        /// <summary>
        /// decNetAmt has a public setter, but any later set of decTotalAmt, decGSTAmt or
        /// decRoundAmt replaces the value with their sum. For example, a JSON value read before
        /// those fields does not survive.
        /// </summary>
        public decimal decNetAmt
        {
            get => _decNetAmt;
            set => SetProperty(ref _decNetAmt, value);
        }

        public string varCustShortNm
        {
            get => _varCustShortNm;
            set => SetProperty(ref _varCustShortNm, value);
        }

        // char
        public string charCurrCode
        {
            get => _charCurrCode;
            set => SetProperty(ref _charCurrCode, value);
        }

        // int
        public Int64 intTimeStamp
        {
            get => _intTimeStamp;
            set => SetProperty(ref _intTimeStamp, value);
        }

    }
}
