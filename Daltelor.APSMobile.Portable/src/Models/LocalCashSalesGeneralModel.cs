/*
 * A bindable cash-sales header for offline use, stored in a SQLite table whose key SQLite assigns
 * on insert, with change notification through SetProperty. The transaction number is not read from
 * storage but built from the creation date and that key. The net amount is kept equal to total
 * plus rounding by the setters of those two amounts. The trailing account-code properties are
 * plain auto-properties and raise no change notification.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalCashSalesGeneralModel : BindableBase
    {
        private long _intCSNo;
        /// <summary>
        /// The getter ignores _varTrxNo and formats the number on each read: yyMM gives a two-digit
        /// year and two-digit month, and D4 pads the key to at least four digits. A key of 7 ends
        /// in "/0007", while 12345 stays five digits. Before insert the key is 0, so the number
        /// ends in "/0000".
        /// </summary>
        public  string varTrxNo { get => $"OFFLINECS_{dtCreatedDate:yyMM}/{intCSNo:D4}"; set => SetProperty(ref _varTrxNo, value); }
        private DateTime _dtTransactionDate;
        private long _intProjectCodeID;
        private long _intRefCodeID;
        private bool _blnIsReadOnly;
        private long _intCustID;
        private decimal _decCurrRate;
        private decimal _decTotalAmt;
        private decimal _decNetAmt;
        private decimal _decRoundAmt;
        private DateTime _dtCreatedDate;

        /// <summary>
        /// SQLite fills this key when the row is inserted, and varTrxNo depends on it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long intCSNo { get => _intCSNo; set => SetProperty(ref _intCSNo, value); }
        
        public DateTime dtTransactionDate { get => _dtTransactionDate; set => SetProperty(ref _dtTransactionDate, value); }
        public long intProjectCodeID { get => _intProjectCodeID; set => SetProperty(ref _intProjectCodeID, value); }
        public long intRefCodeID { get => _intRefCodeID; set => SetProperty(ref _intRefCodeID, value); }
        public string varRefNo { get => _varRefNo; set => SetProperty(ref _varRefNo, value); }
        public string varRemarks { get => _varRemarks; set => SetProperty(ref _varRemarks, value); }
        public bool blnIsReadOnly { get => _blnIsReadOnly; set => SetProperty(ref _blnIsReadOnly, value); }
        public long intCustID { get => _intCustID; set => SetProperty(ref _intCustID, value); }
        public string varCustShortNm { get => _varCustShortNm; set => SetProperty(ref _varCustShortNm, value); }
        public string charCurrCode { get => _charCurrCode; set => SetProperty(ref _charCurrCode, value); }
        public decimal decCurrRate { get => _decCurrRate; set => SetProperty(ref _decCurrRate, value); }
        /// <summary>
        /// Each total change recomputes the net amount from the current rounding. For example, a
        /// total of 100.00 with rounding -0.02 gives a net of 99.98.
        /// </summary>
        public decimal decTotalAmt { get => _decTotalAmt; set { SetProperty(ref _decTotalAmt, value); decNetAmt = value + decRoundAmt; } }
        /// <summary>
        /// The net amount is left out of JSON because it is derived from total and rounding.
        /// </summary>
        [JsonIgnore]
        public decimal decNetAmt { get => _decNetAmt; set => SetProperty(ref _decNetAmt, value); }
        /// <summary>
        /// This mirrors the decTotalAmt setter, so setting the two amounts in either order ends
        /// with net equal to total plus rounding.
        /// </summary>
        public decimal decRoundAmt { get => _decRoundAmt; set { SetProperty(ref _decRoundAmt, value); decNetAmt = decTotalAmt + value; } }
        public decimal? decAfterCalcAmt { get => _decAfterCalcAmt; set => SetProperty(ref _decAfterCalcAmt, value); }
        public DateTime dtCreatedDate { get => _dtCreatedDate; set => SetProperty(ref _dtCreatedDate, value); }
        public string varCreatedBy { get => _varCreatedBy; set => SetProperty(ref _varCreatedBy, value); }
        private string _varTrxNo = String.Empty;
        private string _varRefNo = String.Empty;
        private string _varRemarks = String.Empty;
        private string _varCustShortNm = String.Empty;
        private string _charCurrCode = String.Empty;
        /// <summary>
        /// This starts at zero rather than null, although the type allows null.
        /// </summary>
        private decimal? _decAfterCalcAmt = 0M;
        private string _varCreatedBy = String.Empty;

        /// <summary>
        /// These account codes use auto-properties, so changing them raises no PropertyChanged.
        /// </summary>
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
