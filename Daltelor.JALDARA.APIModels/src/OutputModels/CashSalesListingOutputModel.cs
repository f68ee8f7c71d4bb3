/*
 * Holds one row of a cash sales listing. The leading fields are plain properties, while the flags,
 * status and local-mode marker go through SetProperty. varFormattedDate gives the transaction date
 * as display text and is left out of JSON.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CashSalesListingOutputModel : BindableBase
    {
        public long intCSNo { get; set; }
        public DateTime dtTransactionDate { get; set; }
        public string varTrxNo { get; set; }
        public string varCustShortNm { get; set; }
        public string charCustType { get; set; }
        public string charRef { get; set; }
        public string charCurrCode { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no amount at all.
        /// </summary>
        public decimal? decAfterCalcAmt { get; set; }
        public long intRecordCount { get; set; }

        bool _blnIsReadOnly = false;
        public bool blnIsReadOnly { get { return _blnIsReadOnly; } set { SetProperty(ref _blnIsReadOnly, value); } }

        bool _blnIsAllowDelete = false;
        public bool blnIsAllowDelete { get { return _blnIsAllowDelete; } set { SetProperty(ref _blnIsAllowDelete, value); } }

        [JsonIgnore()]
        public string varFormattedDate
        {
            get
            {
                // Two-digit day, month abbreviation in the current culture, four-digit year.
                return dtTransactionDate.ToString("dd MMM yyyy");
            }
        }

        string _varTrxStatus = string.Empty;
        /// <summary>
        /// Stored in upper case; assigning null stores an empty string.
        /// </summary>
        public string varTrxStatus { get { return _varTrxStatus; } set { SetProperty(ref _varTrxStatus, value?.ToUpper() ?? string.Empty); } }

        bool _bitIsDelete = false;
        public bool bitIsDelete { get { return _bitIsDelete; } set { SetProperty(ref _bitIsDelete, value); } }

        bool _isLocalData = false;
        /// <summary>
        /// The property name differs from its backing field _isLocalData.
        /// </summary>
        public bool IsLocalMode { get { return _isLocalData; } set { SetProperty(ref _isLocalData, value); } }

    }
}
