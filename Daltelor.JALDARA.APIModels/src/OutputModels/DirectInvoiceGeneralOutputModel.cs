/*
 * Holds the header of a direct invoice, with every property routed through SetProperty. Its one
 * derived value is decNetAmt, the sum of total, rounding and GST, which is recomputed from the
 * backing fields whenever any of those three setters runs. Because of this, the order in which
 * they are assigned does not change the final figure. Discount, transport and other charges are
 * stored alongside but do not enter that sum. Most string fields start empty, while
 * varCustShortNm, charCurrCode and blnIsDelete start as null.
 */
using System;
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DirectInvoiceGeneralOutputModel : BindableBase
    {
        long _intDONo;
        public long intDONo
        {
            get { return _intDONo; }
            set
            {
                SetProperty(ref _intDONo, value);
            }
        }
        
        DateTime _dtCustDODate;
        public DateTime dtCustDODate
        {
            get { return _dtCustDODate; }
            set { SetProperty(ref _dtCustDODate, value); }
        }

        string _varCustOrderNo = string.Empty;
        public string varCustOrderNo
        {
            get { return _varCustOrderNo; }
            set { SetProperty(ref _varCustOrderNo, value); }
        }

        long _intRefCodeID;
        public long intRefCodeID
        {
            get { return _intRefCodeID; }
            set { SetProperty(ref _intRefCodeID, value); }
        }

        string _varRefNo = string.Empty;
        public string varRefNo
        {
            get { return _varRefNo; }
            set { SetProperty(ref _varRefNo, value); }
        }

        string _varRemarks = string.Empty;
        public string varRemarks
        {
            get { return _varRemarks; }
            set { SetProperty(ref _varRemarks, value); }
        }

        bool _blnIsReadOnly;
        public bool blnIsReadOnly
        {
            get { return _blnIsReadOnly; }
            set { SetProperty(ref _blnIsReadOnly, value); }
        }

        /// <summary>
        /// Typed as string rather than bool, so it holds whatever text is assigned and starts as
        /// null.
        /// </summary>
        string _blnIsDelete;
        public string blnIsDelete
        {
            get { return _blnIsDelete; }
            set { SetProperty(ref _blnIsDelete, value); }
        }
        
        /// <summary>
        /// Stored and returned unchanged; nothing here updates it when other fields change.
        /// </summary>
        long _intTimeStamp;
        public long intTimeStamp
        {
            get { return _intTimeStamp; }
            set { SetProperty(ref _intTimeStamp, value); }
        }
        
        long _intCustID;
        public long intCustID
        {
            get { return _intCustID; }
            set { SetProperty(ref _intCustID, value); }
        }

        string _varCustShortNm;
        public string varCustShortNm
        {
            get { return _varCustShortNm; }
            set { SetProperty(ref _varCustShortNm, value); }
        }

        string _charCustType = string.Empty;
        public string charCustType
        {
            get { return _charCustType; }
            set { SetProperty(ref _charCustType, value); }
        }

        long _intCurrID;
        public long intCurrID
        {
            get { return _intCurrID; }
            set { SetProperty(ref _intCurrID, value); }
        }

        decimal _decCurrRate;
        /// <summary>
        /// Stored as given; none of the amounts in this class are multiplied by it.
        /// </summary>
        public decimal decCurrRate
        {
            get { return _decCurrRate; }
            set { SetProperty(ref _decCurrRate, value); }
        }

        string _charCurrCode;
        public string charCurrCode
        {
            get { return _charCurrCode; }
            set { SetProperty(ref _charCurrCode, value); }
        }

        DateTime _dtCreatedDate;
        public DateTime dtCreatedDate
        {
            get { return _dtCreatedDate; }
            set { SetProperty(ref _dtCreatedDate, value); }
        }

        string _varCreatedBy = string.Empty;
        public string varCreatedBy
        {
            get { return _varCreatedBy; }
            set { SetProperty(ref _varCreatedBy, value); }
        }
        
        decimal _decTotalAmt;
        public decimal decTotalAmt
        {
            get
            {
                return _decTotalAmt;
            }
            set
            {
                SetProperty(ref _decTotalAmt, value);
                // Net amount is recomputed whenever total, GST or rounding changes.
                decNetAmt = GetNetAmount();
            }
        }

        decimal _decGSTAmt;
        public decimal decGSTAmt
        {
            get { return _decGSTAmt; }
            // Setting GST first and the total later still ends with the full sum, because each
            // recomputation reads all three backing fields again.
            set { SetProperty(ref _decGSTAmt, value); decNetAmt = GetNetAmount(); }
        }

        decimal _decRoundAmt;
        public decimal decRoundAmt
        {
            get { return _decRoundAmt; }
            // May be negative: a total of 100, rounding of -0.02 and GST of 6 give a net of
            // 105.98.
            set { SetProperty(ref _decRoundAmt, value);
                decNetAmt = GetNetAmount();
            }
        }

        /// <summary>
        /// Stored only; it does not reduce decNetAmt.
        /// </summary>
        decimal _decDiscountAmt;
        public decimal decDiscountAmt
        {
            get { return _decDiscountAmt; }
            set { SetProperty(ref _decDiscountAmt, value); }
        }

        decimal _decTransportAmt;
        public decimal decTransportAmt
        {
            get { return _decTransportAmt; }
            set { SetProperty(ref _decTransportAmt, value); }
        }

        decimal _decOthCharges;
        public decimal decOthCharges
        {
            get { return _decOthCharges; }
            set { SetProperty(ref _decOthCharges, value); }
        }

        [JsonIgnore]
        decimal _decNetAmt;
        /// <summary>
        /// Has a public setter, so a value assigned directly holds only until the next change to
        /// total, rounding or GST overwrites it.
        /// </summary>
        public decimal decNetAmt
        {
            get { return _decNetAmt; }
            set { SetProperty(ref _decNetAmt, value); }
        }

        /// <summary>
        /// Nullable but starts at zero, and a null can still be assigned later.
        /// </summary>
        decimal? _decDOAfterCalcAmt = decimal.Zero;
        public decimal? decDOAfterCalcAmt
        {
            get { return _decDOAfterCalcAmt; }
            set { SetProperty(ref _decDOAfterCalcAmt, value); }
        }

        /// <summary>
        /// Reads the backing fields rather than the properties and applies plain decimal addition
        /// with no rounding.
        /// </summary>
        private decimal GetNetAmount()
        {
            return _decTotalAmt + _decRoundAmt + _decGSTAmt;
        }
    }
}
