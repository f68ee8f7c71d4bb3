/*
 * Holds one row of an item's sales history, with each write routed through SetProperty. dtTrxDate
 * feeds both computed members, dtTrxDateWithoutTime and varFormattedDate, on every read.
 * varTrxDate is a separate string that nothing here fills from the date.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemSalesHistoryOutputModel : BindableBase
    {
        private string _varTrxNo;
        public string varTrxNo
        {
            get => _varTrxNo;
            set => SetProperty(ref _varTrxNo, value);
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
        /// <summary>
        /// Unlike the order quantities in the other models here, this one is nullable. A missing
        /// quantity therefore stays null instead of becoming zero, and consumers must handle null
        /// before doing arithmetic.
        /// </summary>
        private decimal? _decOrderQty;
        public decimal? decOrderQty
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
        /// Midnight of dtTrxDate, computed on each read, with no setter.
        /// </summary>
        public DateTime dtTrxDateWithoutTime => dtTrxDate.Date;
        /// <summary>
        /// Two-digit day, abbreviated month in the current culture, four-digit year; not
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate => dtTrxDate.ToString("dd MMM yyyy");
        /// <summary>
        /// Marks only the private field, so varTrxDate is still serialized.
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
