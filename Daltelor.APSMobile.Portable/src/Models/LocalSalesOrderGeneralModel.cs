/*
 * Holds a sales order header mapped for sqlite-net, with every setter routed through the inherited
 * SetProperty. The transaction number is rebuilt on each get from the current user id, creation
 * date and order number, and the status always reads Pending. The net amount is recalculated as
 * total plus rounding whenever either of those is assigned. It is left out of JSON, so it is
 * rebuilt from them when deserialization sets them.
 */
using System;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using SQLite;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalSalesOrderGeneralModel : BindableBase
    {
        #region Class variables initialization

        private long _intSONo;
        private string _varTrxNo = string.Empty;
        private string _varTrxStatus = string.Empty;
        private DateTime _dtSODate;
        private long _intProjectCodeID;
        private long _intRefCodeID;
        private string _varRefNo = string.Empty;
        private string _varRemarks = string.Empty;
        private long _intCustID;
        private string _charCustPONo = string.Empty;
        private string _varCustShortNm = string.Empty;
        private string _charCustType = string.Empty;
        private decimal _decCurrRate;
        private string _charCurrCode = string.Empty;
        private string _charRef = string.Empty;
        private DateTime _dtCreatedDate;
        private string _varCreatedBy = string.Empty;
        private decimal _decTotalAmt;
        private decimal _decRoundAmt;
        private decimal _decNetAmt;
        /// <summary>
        /// Starts at 0 rather than null, so a fresh order reports a zero after-calculation amount
        /// until null is assigned explicitly.
        /// </summary>
        private decimal? _decSOAfterCalcAmt = 0;

        #endregion

        #region Class general properties

        /// <summary>
        /// sqlite-net treats this as the table key and lets SQLite number new rows; before that it
        /// is 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long intSONo
        {
            get { return _intSONo; }
            set { SetProperty(ref _intSONo, value); }
        }

        public string varTrxNo
        {
            // Built on every get from the user id on AppHelper's current server, the creation date
            // as two-digit year and month, and intSONo padded to at least four digits. Order 12
            // ends in /0012, while order 12345 keeps all five digits. A value passed to the setter
            // does not change what this returns.
            get { return $"OF-SO-{AppHelper.CurrentApp.CurrentServer.intUserID}-{dtCreatedDate:yyMM}/{intSONo:D4}"; }
            set { SetProperty(ref _varTrxNo, value); }
        }

        public string varTrxStatus
        {
            // Returns the fixed text Pending regardless of any value assigned.
            get { return "Pending"; }
            set { SetProperty(ref _varTrxStatus, value); }
        }

        public DateTime dtSODate
        {
            get { return _dtSODate; }
            set { SetProperty(ref _dtSODate, value); }
        }

        public long intProjectCodeID
        {
            get { return _intProjectCodeID; }
            set { SetProperty(ref _intProjectCodeID, value); }
        }

        public long intRefCodeID
        {
            get { return _intRefCodeID; }
            set { SetProperty(ref _intRefCodeID, value); }
        }

        public string varRefNo
        {
            get { return _varRefNo; }
            set { SetProperty(ref _varRefNo, value); }
        }

        public string varRemarks
        {
            get { return _varRemarks; }
            set { SetProperty(ref _varRemarks, value); }
        }

        public long intCustID
        {
            get { return _intCustID; }
            set { SetProperty(ref _intCustID, value); }
        }

        public string charCustPONo
        {
            get { return _charCustPONo; }
            set { SetProperty(ref _charCustPONo, value); }
        }

        public string varCustShortNm
        {
            get { return _varCustShortNm; }
            set { SetProperty(ref _varCustShortNm, value); }
        }

        public string charCustType
        {
            get { return _charCustType; }
            set { SetProperty(ref _charCustType, value); }
        }

        public decimal decCurrRate
        {
            get { return _decCurrRate; }
            set { SetProperty(ref _decCurrRate, value); }
        }

        public string charCurrCode
        {
            get { return _charCurrCode; }
            set { SetProperty(ref _charCurrCode, value); }
        }

        public string charRef
        {
            get { return _charRef; }
            set { SetProperty(ref _charRef, value); }
        }

        public DateTime dtCreatedDate
        {
            get { return _dtCreatedDate; }
            set { SetProperty(ref _dtCreatedDate, value); }
        }

        public string varCreatedBy
        {
            get { return _varCreatedBy; }
            set { SetProperty(ref _varCreatedBy, value); }
        }

        public decimal decTotalAmt
        {
            get { return _decTotalAmt; }
            set
            {
                // The field is updated first so GetNetAmount reads the new total, not the previous
                // one.
                SetProperty(ref _decTotalAmt, value);
                decNetAmt = GetNetAmount();
            }
        }

        public decimal decRoundAmt
        {
            get { return _decRoundAmt; }
            set
            {
                SetProperty(ref _decRoundAmt, value);
                decNetAmt = GetNetAmount();
            }
        }

        /// <summary>
        /// Left out of Newtonsoft JSON. Its public setter can override the sum, but the next change
        /// to decTotalAmt or decRoundAmt recomputes it.
        /// </summary>
        [JsonIgnore]
        public decimal decNetAmt
        {
            get { return _decNetAmt; }
            set { SetProperty(ref _decNetAmt, value); }
        }

        public decimal? decSOAfterCalcAmt
        {
            get { return _decSOAfterCalcAmt; }
            set { SetProperty(ref _decSOAfterCalcAmt, value); }
        }

        #endregion

        #region Class internal functions

        private decimal GetNetAmount()
        {
            // Reads the backing fields, so it reflects the latest total and rounding; a total of
            // 100.00 with a rounding of -0.02 gives a net of 99.98.
            return _decTotalAmt + _decRoundAmt;
        }

        #endregion
    }
}
