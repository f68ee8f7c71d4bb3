/*
 * Sales order header that stores the order's identity, customer, currency and amounts, and keeps a
 * net amount in step with three amount fields. Setting decTotalAmt, decGSTAmt or decRoundAmt
 * stores the value and then recomputes decNetAmt from the three backing fields, so the net
 * reflects whichever was set last. The net amount is excluded from JSON and is rebuilt as the
 * amounts arrive. All other properties are stored through SetProperty with no derivation, and its
 * strings start empty rather than null.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SalesOrderGeneralOutputModel : BindableBase
    {
        private long _intSONo;
        public long intSONo
        {
            get
            {
                return _intSONo;
            }
            set
            {
                SetProperty(ref _intSONo, value);
            }
        }

        private string _varTrxNo = string.Empty;
        public string varTrxNo
        {
            get
            {
                return _varTrxNo;
            }
            set
            {
                SetProperty(ref _varTrxNo, value);
            }
        }

        private string _varTrxStatus = string.Empty;
        public string varTrxStatus
        {
            get
            {
                return _varTrxStatus;
            }
            set
            {
                SetProperty(ref _varTrxStatus, value);
            }
        }

        /// <summary>
        /// Left at default(DateTime) until assigned; varSODate is a separate text property and is
        /// not derived from this date.
        /// </summary>
        private DateTime _dtSODate;
        public DateTime dtSODate
        {
            get
            {
                return _dtSODate;
            }
            set
            {
                SetProperty(ref _dtSODate, value);
            }
        }

        private long _intProjectCodeID;
        public long intProjectCodeID
        {
            get
            {
                return _intProjectCodeID;
            }
            set
            {
                SetProperty(ref _intProjectCodeID, value);
            }
        }

        private long _intRefCodeID;
        public long intRefCodeID
        {
            get
            {
                return _intRefCodeID;
            }
            set
            {
                SetProperty(ref _intRefCodeID, value);
            }
        }

        private string _varRefNo = string.Empty;
        public string varRefNo
        {
            get
            {
                return _varRefNo;
            }
            set
            {
                SetProperty(ref _varRefNo, value);
            }
        }

        private string _varRemarks = string.Empty;
        public string varRemarks
        {
            get
            {
                return _varRemarks;
            }
            set
            {
                SetProperty(ref _varRemarks, value);
            }
        }

        /// <summary>
        /// Stored as a bool while blnIsDelete is text, and in this class neither one sets the
        /// other.
        /// </summary>
        private bool _blnIsReadOnly;
        public bool blnIsReadOnly
        {
            get
            {
                return _blnIsReadOnly;
            }
            set
            {
                SetProperty(ref _blnIsReadOnly, value);
            }
        }

        /// <summary>
        /// Kept as text with no side effects, unlike the approval listing model, where a TRUE value
        /// marks the row rejected.
        /// </summary>
        private string _blnIsDelete;
        public string blnIsDelete
        {
            get
            {
                return _blnIsDelete;
            }
            set
            {
                SetProperty(ref _blnIsDelete, value);
            }
        }

        /// <summary>
        /// A plain long stored through SetProperty; nothing here reads or compares it.
        /// </summary>
        private long _intTimeStamp;
        public long intTimeStamp
        {
            get
            {
                return _intTimeStamp;
            }
            set
            {
                SetProperty(ref _intTimeStamp, value);
            }
        }

        private long _intCustID;
        public long intCustID
        {
            get
            {
                return _intCustID;
            }
            set
            {
                SetProperty(ref _intCustID, value);
            }
        }

        private string _charCustPONo = string.Empty;
        public string charCustPONo
        {
            get
            {
                return _charCustPONo;
            }
            set
            {
                SetProperty(ref _charCustPONo, value);
            }
        }

        private string _varCustShortNm = string.Empty;
        public string varCustShortNm
        {
            get
            {
                return _varCustShortNm;
            }
            set
            {
                SetProperty(ref _varCustShortNm, value);
            }
        }

        private string _charCustType = string.Empty;
        public string charCustType
        {
            get
            {
                return _charCustType;
            }
            set
            {
                SetProperty(ref _charCustType, value);
            }
        }

        private string _charRef = string.Empty;
        public string charRef
        {
            get
            {
                return _charRef;
            }
            set
            {
                SetProperty(ref _charRef, value);
            }
        }

        /// <summary>
        /// Stored only; neither the amounts nor the net amount here are multiplied by this rate.
        /// </summary>
        private decimal _decCurrRate;
        public decimal decCurrRate
        {
            get
            {
                return _decCurrRate;
            }
            set
            {
                SetProperty(ref _decCurrRate, value);
            }
        }

        private string _charCurrCode = string.Empty;
        public string charCurrCode
        {
            get
            {
                return _charCurrCode;
            }
            set
            {
                SetProperty(ref _charCurrCode, value);
            }
        }

        private decimal _decTotalAmt;
        public decimal decTotalAmt
        {
            get
            {
                return _decTotalAmt;
            }
            set
            {
                SetProperty(ref _decTotalAmt, value);
                // Runs after the store so that GetNetAmount sees the new total; for example, a
                // total of 100 with GST 6 and rounding -0.05 gives 105.95.
                decNetAmt = GetNetAmount();
            }
        }

        private decimal _decGSTAmt;
        public decimal decGSTAmt
        {
            get
            {
                return _decGSTAmt;
            }
            // Setting GST recomputes the net amount, so it may be assigned in any order.
            set
            {
                SetProperty(ref _decGSTAmt, value);
                decNetAmt = GetNetAmount();
            }
        }

        private decimal _decRoundAmt;
        public decimal decRoundAmt
        {
            get
            {
                return _decRoundAmt;
            }
            set
            {
                SetProperty(ref _decRoundAmt, value);
                // Rounding is added, not subtracted, so a downward adjustment must arrive
                // negative; a total of 100 with GST 0 and rounding -0.05 gives 99.95.
                decNetAmt = GetNetAmount();
            }
        }

        /// <summary>
        /// Has a public setter, so a direct assignment holds only until the next change to the
        /// total, GST or rounding overwrites it.
        /// </summary>
        private decimal _decNetAmt;
        [JsonIgnore]
        public decimal decNetAmt
        {
            get
            {
                return _decNetAmt;
            }
            set
            {
                SetProperty(ref _decNetAmt, value);
            }
        }

        /// <summary>
        /// Sums the backing fields rather than the properties and applies no rounding; with nothing
        /// assigned, all three are zero and the net is zero.
        /// </summary>
        private decimal GetNetAmount()
        {
            return (_decTotalAmt + _decRoundAmt + _decGSTAmt);
        }

        /// <summary>
        /// Text form of the SO date, kept separately; nothing here fills it from dtSODate.
        /// </summary>
        [JsonIgnore]
        private string _varSODate;
        /// <summary>
        /// SO Date.
        /// </summary>
        public string varSODate
        {
            get
            {
                return _varSODate;
            }
            set
            {
                SetProperty(ref _varSODate, value);
            }
        }
    }
}
