/*
 * Keeps the header of a delivery order created offline as a bindable sqlite-net row keyed by the
 * auto-incremented intDONo. Two getters ignore what was stored: varTrxNo is rebuilt from
 * dtCreatedDate and intDONo on every read, and varTrxStatus always reads "Pending". Setting
 * decTotalAmt or decRoundAmt recalculates decNetAmt through GetNetAmount. The net figure therefore
 * follows those two inputs as long as they change through their properties.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalDeliveryOrderGeneralModel : BindableBase
    {
        private string _varTrxNo = string.Empty;
        private string _varTrxStatus = string.Empty;
        private string _varRefNo = string.Empty;
        private string _varRemarks = string.Empty;
        private string _varCustOrderNo = string.Empty;
        private string _varCustShortNm = string.Empty;
        private string _charCustType = string.Empty;
        private string _charCurrCode = string.Empty;
        private string _charRef = string.Empty;
        private string _varCreatedBy = string.Empty;
        private decimal? _decDOAfterCalcAmt = 0.00M;

        [PrimaryKey, AutoIncrement]
        public long intDONo
        {
            get { return _intDONo; }
            set { SetProperty(ref _intDONo, value); }
        }

        public string varTrxNo
        {
            // The number is built on each read, so it changes whenever the key or the created date
            // changes. yyMM gives a two-digit year and month, and D4 pads the key, so key 7 ends
            // in /0007 while key 12345 keeps all five digits. Before insert the key is 0, giving
            // /0000, and an unset created date gives 0101.
            get { return $"OFFLINEDO_{this.dtCreatedDate:yyMM}/{this.intDONo:D4}"; }
            set { SetProperty(ref _varTrxNo, value); }
        }

        public string varTrxStatus
        {
            // A value that is set is kept in the field, but reads always give "Pending".
            get { return "Pending"; }
            set { SetProperty(ref _varTrxStatus, value); }
        }

        public DateTime dtCustDODate
        {
            get { return _dtCustDODate; }
            set { SetProperty(ref _dtCustDODate, value); }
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
            set { SetProperty(ref _varRefNo , value); }
        }

        public string varRemarks
        {
            get { return _varRemarks; }
            set { SetProperty(ref _varRemarks, value); }
        }

        public long intCustID
        {
            get { return _intCustID; }
            set { SetProperty(ref _intCustID , value); }
        }

        public string varCustOrderNo
        {
            get { return _varCustOrderNo; }
            set { SetProperty(ref _varCustOrderNo , value); }
        }

        public string varCustShortNm
        {
            get { return _varCustShortNm; }
            set { SetProperty(ref _varCustShortNm , value); }
        }

        public string charCustType
        {
            get { return _charCustType; }
            set { SetProperty(ref _charCustType, value); }
        }

        public decimal decCurrRate
        {
            get { return _decCurrRate; }
            set { SetProperty(ref _decCurrRate , value); }
        }

        public string charCurrCode
        {
            get { return _charCurrCode; }
            set { SetProperty(ref _charCurrCode, value); }
        }

        public string charRef
        {
            get { return _charRef; }
            set { SetProperty(ref _charRef , value); }
        }

        public DateTime dtCreatedDate
        {
            get { return _dtCreatedDate; }
            set { SetProperty(ref _dtCreatedDate , value); }
        }

        public string varCreatedBy
        {
            get { return _varCreatedBy; }
            set { SetProperty(ref _varCreatedBy , value); }
        }

        /// <summary>
        /// The setter stores its input before recomputing, so GetNetAmount sees the new value. A
        /// total of 100.00 with a rounding of -0.03 gives a net of 99.97.
        /// </summary>
        public decimal decTotalAmt
        {
            get { return _decTotalAmt; }
            set
            {
                SetProperty(ref _decTotalAmt, value);
                this.decNetAmt = this.GetNetAmount();
            }
        }

        public decimal decRoundAmt
        {
            get { return _decRoundAmt; }
            set
            {
                SetProperty(ref _decRoundAmt , value);
                this.decNetAmt = this.GetNetAmount();
            }
        }

        /// <summary>
        /// Newtonsoft.Json leaves this property out when writing JSON and does not fill it when
        /// reading, so its value comes only from the two setters above or from code that assigns
        /// it.
        /// </summary>
        [JsonIgnore]
        public decimal decNetAmt
        {
            get { return _decNetAmt; }
            set { SetProperty(ref _decNetAmt, value); }
        }

        /// <summary>
        /// This is nullable, but it starts at 0.00 rather than null.
        /// </summary>
        public decimal? decDOAfterCalcAmt
        {
            get { return _decDOAfterCalcAmt; }
            set { SetProperty(ref _decDOAfterCalcAmt , value); }
        }

        /// <summary>
        /// Only the total and the rounding take part, and both are read from their backing fields.
        /// </summary>
        private decimal GetNetAmount()
        {
            return this._decTotalAmt + this._decRoundAmt;
        }

        private long _intDONo = 0;
        /// <summary>
        /// The date fields have no initializer, so they start at DateTime's default value.
        /// </summary>
        private DateTime _dtCustDODate;
        private long _intProjectCodeID = 0;
        private long _intRefCodeID = 0;
        private long _intCustID = 0;
        private decimal _decCurrRate = 0.00M;
        private DateTime _dtCreatedDate;
        private decimal _decTotalAmt = 0.0000M;
        private decimal _decRoundAmt = 0.0000M;
        private decimal _decNetAmt = 0.0000M;
    }
}
