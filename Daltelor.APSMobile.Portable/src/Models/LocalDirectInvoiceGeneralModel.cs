/*
 * Keeps the header of a direct invoice created offline as a bindable sqlite-net row keyed by the
 * auto-incremented intDONo. varTrxNo is rebuilt from the created date and key on every read.
 * Setting decTotalAmt or decRoundAmt refreshes decNetAmt through GetNetAmount. Discount, transport
 * and other-charge amounts are only stored and do not take part in that sum.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Daltelor.APSMobile.Portable.Models
{
    public class LocalDirectInvoiceGeneralModel : BindableBase
    {
        private string _varTrxNo = string.Empty;
        private string _varCustOrderNo = string.Empty;
        private string _varRefNo = string.Empty;
        private string _varRemarks = string.Empty;
        private string _charCustType = string.Empty;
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
            // The number uses an OFFLINEDI_ prefix and the same shape as the delivery order
            // number. A key of 42 ends in /0042, and before insert the key reads as /0000. Any
            // value passed to the setter is never returned.
            get { return $"OFFLINEDI_{this.dtCreatedDate:yyMM}/{this.intDONo:D4}"; }
            set { SetProperty(ref _varTrxNo, value); }
        }

        public DateTime dtCustDODate
        {
            get { return _dtCustDODate; }
            set { SetProperty(ref _dtCustDODate, value); }
        }

        public string varCustOrderNo
        {
            get { return _varCustOrderNo; }
            set { SetProperty(ref _varCustOrderNo , value); }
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

        public long intCurrID
        {
            get { return _intCurrID; }
            set { SetProperty(ref _intCurrID, value); }
        }

        public decimal decCurrRate
        {
            get { return _decCurrRate; }
            set { SetProperty(ref _decCurrRate , value); }
        }

        public string charCurrCode
        {
            get { return _charCurrCode; }
            set { SetProperty(ref _charCurrCode , value); }
        }

        public DateTime dtCreatedDate
        {
            get { return _dtCreatedDate; }
            set { SetProperty(ref _dtCreatedDate , value); }
        }

        public string varCreatedBy
        {
            get { return _varCreatedBy; }
            set { SetProperty(ref _varCreatedBy, value); }
        }

        /// <summary>
        /// The setter stores the new total first, so GetNetAmount adds the rounding to it. A total
        /// of 250.00 with a rounding of 0.02 gives 250.02.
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
                SetProperty(ref _decRoundAmt, value);
                this.decNetAmt = this.GetNetAmount();
            }
        }

        /// <summary>
        /// This, decTransportAmt and decOthCharges have plain setters, so changing them leaves
        /// decNetAmt as it was.
        /// </summary>
        public decimal decDiscountAmt
        {
            get { return _decDiscountAmt; }
            set { SetProperty(ref _decDiscountAmt , value); }
        }

        public decimal decTransportAmt
        {
            get { return _decTransportAmt; }
            set { SetProperty(ref _decTransportAmt , value); }
        }

        public decimal decOthCharges
        {
            get { return _decOthCharges; }
            set { SetProperty(ref _decOthCharges, value); }
        }

        /// <summary>
        /// Unlike the delivery order header, this net amount has no JsonIgnore, so it is serialized
        /// like any other property. A direct write here lasts only until the total or rounding
        /// changes.
        /// </summary>
        public decimal decNetAmt
        {
            get { return _decNetAmt; }
            set { SetProperty(ref _decNetAmt, value); }
        }

        /// <summary>
        /// This starts at 0.00 even though the type allows null.
        /// </summary>
        public decimal? decDOAfterCalcAmt
        {
            get { return _decDOAfterCalcAmt; }
            set { SetProperty(ref _decDOAfterCalcAmt, value); }
        }

        /// <summary>
        /// The result is total plus rounding only, read from the backing fields.
        /// </summary>
        private decimal GetNetAmount()
        {
            return this._decTotalAmt + this._decRoundAmt;
        }


        private long _intDONo = 0;
        private DateTime _dtCustDODate;
        private long _intRefCodeID = 0;
        private long _intCustID = 0;
        /// <summary>
        /// These two strings have no initializer, so they are null until assigned, unlike the
        /// fields at the top, which start empty.
        /// </summary>
        private string _varCustShortNm;
        private long _intCurrID = 0;
        private decimal _decCurrRate = 0.00M;
        private string _charCurrCode;
        private DateTime _dtCreatedDate;
        private decimal _decTotalAmt = 0.0000M;
        private decimal _decRoundAmt = 0.0000M;
        private decimal _decDiscountAmt = 0.0000M;
        private decimal _decTransportAmt = 0.0000M;
        private decimal _decOthCharges = 0.0000M;
        private decimal _decNetAmt = 0.0000M;
    }
}
