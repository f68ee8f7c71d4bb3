/*
 * Holds one row for a supplier pick list with the same data as the listing row, but every string
 * starts as string.Empty instead of null. Here the status colour follows charStatus, not
 * varStatus, and is a System.Drawing.Color.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using System.Drawing;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SupplierPopupSearchOutputModel : BindableBase
    {
        private long _intSuppID;
        private string _varSuppShortNm = string.Empty;
        private decimal _decCurrRate;
        private string _charCurrCode = string.Empty;
        private string _charRef = string.Empty;
        private string _charStatus = string.Empty;
        /// <summary>
        /// Stored separately from charStatus, so the word shown and the colour can disagree if the
        /// two are set inconsistently.
        /// </summary>
        private string _varStatus = string.Empty;
        private string _charSuppType = string.Empty;
        private string _varSuppGrpNm = string.Empty;
        private decimal _decCreditLimit;
        private long _intRecordCount;

        public long intSuppID { get => _intSuppID; set => SetProperty(ref _intSuppID, value); }
        public string varSuppShortNm { get => _varSuppShortNm; set => SetProperty(ref _varSuppShortNm, value); }
        public decimal decCurrRate { get => _decCurrRate; set => SetProperty(ref _decCurrRate, value); }
        public string charCurrCode { get => _charCurrCode; set => SetProperty(ref _charCurrCode, value); }
        public string charRef { get => _charRef; set => SetProperty(ref _charRef, value); }
        /// <summary>
        /// Drives varStatusColor after culture-sensitive upper-casing: "a" or "A" gives green,
        /// while the empty default or any other code gives red. The colour is recomputed on each
        /// read.
        /// </summary>
        public string charStatus { get => _charStatus; set => SetProperty(ref _charStatus, value); }
        public string varStatus { get => _varStatus; set => SetProperty(ref _varStatus, value); }
        public string charSuppType { get => _charSuppType; set => SetProperty(ref _charSuppType, value); }
        public string varSuppGrpNm { get => _varSuppGrpNm; set => SetProperty(ref _varSuppGrpNm, value); }
        public decimal decCreditLimit { get => _decCreditLimit; set => SetProperty(ref _decCreditLimit, value); }
        public long intRecordCount { get => _intRecordCount; set => SetProperty(ref _intRecordCount, value); }

        /// <summary>
        /// A null charStatus shows as red.
        /// The Color here is System.Drawing.Color, not the Xamarin.Forms colour.
        /// </summary>
        [JsonIgnore]
        public Color varStatusColor { get => charStatus?.ToUpper() == "A" ? Color.Green : Color.Red; }
    }
}
