/*
 * Represents one row of a delivery order listing. Identifying and display fields are plain
 * auto-properties, while the read-only, delete and local-mode flags and the status go through
 * SetProperty. varFormattedDate is derived from dtCustDODate for display and kept out of JSON.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DeliveryOrderListingOutputModel : BindableBase
    {
        public long intDONo { get; set; }
        public DateTime dtCustDODate { get; set; }
        public string varTrxNo { get; set; }
        public string varCustShortNm { get; set; }
        public string charCustType { get; set; }
        public string charRef { get; set; }
        public string charCurrCode { get; set; }
        public long intRecordCount { get; set; }
        /// <summary>
        /// Nullable with no initial value, so it is null until assigned.
        /// </summary>
        public decimal? decDOAfterCalcAmt { get; set; }

        bool _blnIsReadOnly;
        public bool blnIsReadOnly
        {
            get { return _blnIsReadOnly; }
            set { SetProperty(ref _blnIsReadOnly, value); }
        }

        bool _blnIsAllowDelete;
        public bool blnIsAllowDelete
        {
            get { return _blnIsAllowDelete; }
            set { SetProperty(ref _blnIsAllowDelete, value); }
        }
                
        /// <summary>
        /// Formats with the current culture as a two-digit day, abbreviated month name and
        /// four-digit year.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate => dtCustDODate.ToString("dd MMM yyyy");

        string _varTrxStatus = string.Empty;
        public string varTrxStatus
        {
            get { return _varTrxStatus; }
            // Stored upper-cased so status comparisons are not affected by case. A null value
            // is stored as an empty string.
            set { SetProperty(ref _varTrxStatus, value?.ToUpper() ?? string.Empty); }
        }

        bool _bitIsDelete;
        public bool bitIsDelete
        {
            get { return _bitIsDelete; }
            set { SetProperty(ref _bitIsDelete, value); }
        }

        /// <summary>
        /// The backing field is named _isLocalData but it backs IsLocalMode.
        /// </summary>
        bool _isLocalData;
        public bool IsLocalMode
        {
            get { return _isLocalData; }
            set { SetProperty(ref _isLocalData, value); }
        }
    }

}
