/*
 * Holds one row of an item's purchase history, with each write routed through SetProperty.
 * dtTrxDate is the only date source: dtTrxDateWithoutTime and varFormattedDate derive from it on
 * each read. varTrxDate is an unrelated string stored as given.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemPurchaseHistoryOutputModel : BindableBase
    {
        private string _varTrxNo;
        public string varTrxNo
        {
            get => _varTrxNo;
            set => SetProperty(ref _varTrxNo, value);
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
        private decimal _decOrderQty;
        public decimal decOrderQty
        {
            get => _decOrderQty;
            set => SetProperty(ref _decOrderQty, value);
        }
        private decimal _decUnitPrice;
        public decimal decUnitPrice
        {
            get => _decUnitPrice;
            set => SetProperty(ref _decUnitPrice, value);
        }
        private DateTime _dtTrxDate;
        public DateTime dtTrxDate
        {
            get => _dtTrxDate;
            set => SetProperty(ref _dtTrxDate, value);
        }
        private long _intRecordCount;
        public long intRecordCount
        {
            get => _intRecordCount;
            set => SetProperty(ref _intRecordCount, value);
        }
        /// <summary>
        /// Renders dtTrxDate as a two-digit day, the abbreviated month name in the current culture
        /// and a four-digit year, and is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate => dtTrxDate.ToString("dd MMM yyyy");
        /// <summary>
        /// Midnight of dtTrxDate; being read-only, it is serialized but never set by
        /// deserialization.
        /// </summary>
        public DateTime dtTrxDateWithoutTime => dtTrxDate.Date;
        /// <summary>
        /// The attribute is on the private field, so varTrxDate itself still takes part in JSON.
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
