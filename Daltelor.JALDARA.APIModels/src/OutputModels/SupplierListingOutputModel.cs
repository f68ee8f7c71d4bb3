/*
 * Holds one supplier row of a listing: id, short name, currency and rate, reference, status code
 * and word, type, group, credit limit and a record count. Everything is stored as received except
 * the colour, which is computed from varStatus on every read and kept out of the JSON.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SupplierListingOutputModel : BindableBase
    {
        private long _intSuppID;
        private string _varSuppShortNm;
        private decimal _decCurrRate;
        private string _charCurrCode;
        private string _charRef;
        private string _charStatus;
        private string _charSuppType;
        private string _varSuppGrpNm;
        private decimal _decCreditLimit;
        private long _intRecordCount;
        private string _varStatus;

        public long intSuppID { get => _intSuppID; set => SetProperty(ref _intSuppID, value); }
        public string varSuppShortNm { get => _varSuppShortNm; set => SetProperty(ref _varSuppShortNm, value); }
        public decimal decCurrRate { get => _decCurrRate; set => SetProperty(ref _decCurrRate, value); }
        public string charCurrCode { get => _charCurrCode; set => SetProperty(ref _charCurrCode, value); }
        public string charRef { get => _charRef; set => SetProperty(ref _charRef, value); }
        public string charStatus { get => _charStatus; set => SetProperty(ref _charStatus, value); }
        public string charSuppType { get => _charSuppType; set => SetProperty(ref _charSuppType, value); }
        public string varSuppGrpNm { get => _varSuppGrpNm; set => SetProperty(ref _varSuppGrpNm, value); }
        public decimal decCreditLimit { get => _decCreditLimit; set => SetProperty(ref _decCreditLimit, value); }
        public long intRecordCount { get => _intRecordCount; set => SetProperty(ref _intRecordCount, value); }
        public string varStatus { get => _varStatus; set => SetProperty(ref _varStatus, value); }

        [JsonIgnore]
        public Color varStatusColor { get => varStatus?.ToUpper() == "ACTIVE" ? Color.Green : Color.Red; }
    }
}
