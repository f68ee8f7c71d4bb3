/*
 * Holds one sales back-order line for an item, with each write passing through SetProperty. The SO
 * date can be set as a DateTime or as a string parsed into the same field. dtTrxDateWithoutTime
 * and varFormattedDate derive from that date, while varTrxDate is an independent string.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemSalesBackOrderOutputModel : BindableBase
    {
        private string _charCurrCode;
        public string charCurrCode
        {
            get => _charCurrCode;
            set => SetProperty(ref _charCurrCode, value);
        }
        private string _charRef;
        public string charRef
        {
            get => _charRef;
            set => SetProperty(ref _charRef, value);
        }
        private DateTime _dtSODate;
        /// <summary>
        /// Spelled dtSoDateString with a lower-case o, unlike dtSODate. It reads dtSODate via
        /// ToString() in the current culture and writes only when DateTime.TryParse succeeds; null
        /// or unparseable text is silently ignored and the old date remains.
        /// </summary>
        public string dtSoDateString
        {
            get { return dtSODate.ToString(); }
            // This setter and dtSODate both write _dtSODate, so the value assigned last wins when
            // both are supplied.
            set { if (DateTime.TryParse(value, out DateTime result)) { dtSODate = result; } }
        }
        public DateTime dtSODate
        {
            get => _dtSODate;
            set => SetProperty(ref _dtSODate, value);
        }
        private string _varCustNm;
        public string varCustNm
        {
            get => _varCustNm;
            set => SetProperty(ref _varCustNm, value);
        }
        private string _varCustShortNm;
        public string varCustShortNm
        {
            get => _varCustShortNm;
            set => SetProperty(ref _varCustShortNm, value);
        }
        private string _varTrxNo;
        public string varTrxNo
        {
            get => _varTrxNo;
            set => SetProperty(ref _varTrxNo, value);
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
        /// The SO date at midnight; it has no setter, so deserialization leaves it alone.
        /// </summary>
        public DateTime dtTrxDateWithoutTime => dtSODate.Date;
        /// <summary>
        /// Formatted as a two-digit day, an abbreviated month from the current culture and a
        /// four-digit year; skipped by JSON.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate => dtSODate.ToString("dd MMM yyyy");
        /// <summary>
        /// This attribute applies to the private field, so the public varTrxDate is still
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
