/*
 * Holds the header of a cash sale as a bindable model; CashSalesOutputModel pairs it with the item
 * lines. Setting the total, GST or rounding amount recomputes decNetAmt as the sum of the three
 * stored values. This means the net reflects whichever of them was set last, in any order.
 * decNetAmt is kept out of JSON. The account code properties at the end are plain values that
 * bypass SetProperty and trigger no recomputation.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CashSalesGeneralOutputModel : BindableBase
    {
        long _intCSNo = 0;
        public long intCSNo { get { return _intCSNo; } set { SetProperty(ref _intCSNo, value); } }

        /// <summary>
        /// Starts at DateTime.MinValue until a date is assigned.
        /// </summary>
        DateTime _dtTransactionDate = DateTime.MinValue;
        public DateTime dtTransactionDate { get { return _dtTransactionDate; } set { SetProperty(ref _dtTransactionDate, value); } }

        long _intProjectCodeID = 0;
        public long intProjectCodeID { get { return _intProjectCodeID; } set { SetProperty(ref _intProjectCodeID, value); } }

        long _intRefCodeID = 0;
        public long intRefCodeID { get { return _intRefCodeID; } set { SetProperty(ref _intRefCodeID, value); } }

        string _varRefNo = string.Empty;
        public string varRefNo { get { return _varRefNo; } set { SetProperty(ref _varRefNo, value); } }

        string _varRemarks = string.Empty;
        public string varRemarks { get { return _varRemarks; } set { SetProperty(ref _varRemarks, value); } }

        bool _blnIsReadOnly = false;
        public bool blnIsReadOnly { get { return _blnIsReadOnly; } set { SetProperty(ref _blnIsReadOnly, value); } }

        /// <summary>
        /// Typed as a string, not a bool, and starts null.
        /// </summary>
        string _blnIsDelete;
        public string blnIsDelete { get { return _blnIsDelete; } set { SetProperty(ref _blnIsDelete, value); } }

        long _intTimeStamp = 0;
        public long intTimeStamp { get { return _intTimeStamp; } set { SetProperty(ref _intTimeStamp, value); } }

        long _intCustID = 0;
        public long intCustID { get { return _intCustID; } set { SetProperty(ref _intCustID, value); } }

        [JsonIgnore()]
        string _varCustShortNm;
        public string varCustShortNm { get { return _varCustShortNm; } set { SetProperty(ref _varCustShortNm, value); } }

        string _charCurrCode;
        public string charCurrCode { get { return _charCurrCode; } set { SetProperty(ref _charCurrCode, value); } }

        /// <summary>
        /// Starts at 0 until a rate is assigned.
        /// </summary>
        decimal _decCurrRate = 0;
        public decimal decCurrRate { get { return _decCurrRate; } set { SetProperty(ref _decCurrRate, value); } }

        decimal _decTotalAmt = 0;
        public decimal decTotalAmt
        {
            get { return _decTotalAmt; }
            set
            {
                SetProperty(ref _decTotalAmt, value);
                // Net is refreshed here, in decRoundAmt and in decGSTAmt, so the order in which
                // they are set does not matter. Example: total 100, rounding -0.02, GST 6 gives
                // net 105.98.
                decNetAmt = value + decRoundAmt + decGSTAmt;
            }
        }

        decimal _decGSTAmt = 0;
        /// <summary>
        /// Combines the stored total and rounding with the new GST value. Total 100, rounding 0 and
        /// GST 6 give a net of 106.
        /// </summary>
        public decimal decGSTAmt { get { return _decGSTAmt; } set { SetProperty(ref _decGSTAmt, value); decNetAmt = decTotalAmt + decRoundAmt + value; } }

        decimal _decNetAmt = 0;
        /// <summary>
        /// Excluded from JSON. When a header is deserialized, Json.NET calls the total, GST and
        /// rounding setters, and those rebuild this value.
        /// </summary>
        [JsonIgnore()]
        public decimal decNetAmt { get { return _decNetAmt; } set { SetProperty(ref _decNetAmt, value); } }

        /// <summary>
        /// A negative rounding amount lowers the net. Total 10.03, rounding -0.03 and GST 0 give
        /// 10.00.
        /// </summary>
        decimal _decRoundAmt = 0;
        public decimal decRoundAmt
        {
            get { return _decRoundAmt; }
            set
            {
                SetProperty(ref _decRoundAmt, value);
                decNetAmt = decTotalAmt + value + decGSTAmt;
            }
        }

        /// <summary>
        /// Six pairs of credit and debit account codes plus a currency ID, held as plain properties
        /// that run no recomputation.
        /// </summary>
        public long intCurrID { get; set; }
        public long intCRAccCode { get; set; }
        public long intDRAccCode { get; set; }
        public long intGSTCRAccCode { get; set; }
        public long intGSTDRAccCode { get; set; }
        public long intDiscountDRAccCode { get; set; }
        public long intDiscountCRAccCode { get; set; }
        public long intTransCRAccCode { get; set; }
        public long intTransDRAccCode { get; set; }
        public long intRoundCRAccCode { get; set; }
        public long intRoundDRAccCode { get; set; }
        public long intTransGSTCRAccCode { get; set; }
        public long intTransGSTDRAccCode { get; set; }
    }
}
