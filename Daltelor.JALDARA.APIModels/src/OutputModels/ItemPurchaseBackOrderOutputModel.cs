/*
 * Holds one purchase back-order line for an item, with writes passing through SetProperty. The PO
 * date can be set as a DateTime or as a string parsed into the same field. dtTrxDateWithoutTime
 * and varFormattedDate are recomputed from that date on each read, while varTrxDate is a separate
 * string.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemPurchaseBackOrderOutputModel : BindableBase
    {
        private DateTime _dtPODate;
        /// <summary>
        /// Has no field of its own. Reads format dtPODate with ToString() under the current
        /// culture, and writes use DateTime.TryParse, so null or unparseable text leaves the date
        /// unchanged without error. If JSON supplies both this and dtPODate, both write _dtPODate
        /// and the one assigned last wins.
        /// </summary>
        public string dtPODateString
        {
            get { return dtPODate.ToString() ; }
            set { if (DateTime.TryParse(value, out DateTime result)) { dtPODate = result; } }
        }
        public DateTime dtPODate
        {
            get => _dtPODate;
            set => SetProperty(ref _dtPODate, value);
        }
        private string _varSuppNm;
        public string varSuppNm
        {
            get => _varSuppNm;
            set => SetProperty(ref _varSuppNm, value);
        }
        private string _varSuppShortNm;
        public string varSuppShortNm
        {
            get => _varSuppShortNm;
            set => SetProperty(ref _varSuppShortNm, value);
        }
        private string _varTrxNo;
        public string varTrxNo
        {
            get => _varTrxNo;
            set => SetProperty(ref _varTrxNo, value);
        }
        private string _charRef;
        public string charRef
        {
            get => _charRef;
            set => SetProperty(ref _charRef, value);
        }
        private string _charCurrCode;
        public string charCurrCode
        {
            get => _charCurrCode;
            set => SetProperty(ref _charCurrCode, value);
        }
        private decimal _decTotalAmt;
        public decimal decTotalAmt
        {
            get => _decTotalAmt;
            set => SetProperty(ref _decTotalAmt, value);
        }
        private decimal _decOSQty;
        public decimal decOSQty
        {
            get => _decOSQty;
            set => SetProperty(ref _decOSQty, value);
        }
        private decimal _decOrderQty;
        public decimal decOrderQty
        {
            get => _decOrderQty;
            set => SetProperty(ref _decOrderQty, value);
        }
        private decimal _decDeliverQty;
        public decimal decDeliverQty
        {
            get => _decDeliverQty;
            set => SetProperty(ref _decDeliverQty, value);
        }
        private decimal _decUnitPrice;
        public decimal decUnitPrice
        {
            get => _decUnitPrice;
            set => SetProperty(ref _decUnitPrice, value);
        }
        private long _intRecordCount;
        public long intRecordCount
        {
            get => _intRecordCount;
            set => SetProperty(ref _intRecordCount, value);
        }
        /// <summary>
        /// Drops the time of day, giving midnight of the PO date; it has no setter, so
        /// deserialization cannot set it.
        /// </summary>
        public DateTime dtTrxDateWithoutTime => dtPODate.Date;

        /// <summary>
        /// Two-digit day, abbreviated month name from the current culture and four-digit year; the
        /// attribute keeps it out of JSON.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate => dtPODate.ToString("dd MMM yyyy");
        /// <summary>
        /// The attribute marks the private field, not varTrxDate, so the public property is still
        /// serialized.
        /// </summary>
        [JsonIgnore]
        private string _varTrxDate;
        public string varTrxDate
        {
            get { return _varTrxDate; }
            set { SetProperty(ref _varTrxDate, value); }
        }

    }
}
