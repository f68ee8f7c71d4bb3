/*
 * Holds the detail record of one supplier: names, reference, type, registration and tax text, bank
 * data, credit limit, area and group, payment term, currency and rate, statement type and salesman
 * name. Two members are derived from charStatus on every read: a status word that is serialized
 * and a display colour that JSON skips. Every other property just stores what it is given.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SupplierDetailsInfoOutputModel : BindableBase
    {
        private string _charStatus;
        private string _varSuppNm;
        private string _varSuppShortNm;
        private string _charRef;
        private string _charSuppType;
        private string _varRegNo;
        private string _varTax;
        private string _varBank;
        private string _varBankAccNo;
        private decimal _decCreditLimit;
        private string _varAreaNm;
        private string _varSuppGrpNm;
        private string _charPayTerm;
        private string _charCurrCode;
        private decimal _decCurrRate;
        private string _varStatementType;
        private string _varSalManNm;

        public string charStatus { get => _charStatus; set => SetProperty(ref _charStatus, value); }
        public string varSuppNm { get => _varSuppNm; set => SetProperty(ref _varSuppNm, value); }
        public string varSuppShortNm { get => _varSuppShortNm; set => SetProperty(ref _varSuppShortNm, value); }
        public string charRef { get => _charRef; set => SetProperty(ref _charRef, value); }
        public string charSuppType { get => _charSuppType; set => SetProperty(ref _charSuppType, value); }
        public string varRegNo { get => _varRegNo; set => SetProperty(ref _varRegNo, value); }
        public string varTax { get => _varTax; set => SetProperty(ref _varTax, value); }
        public string varBank { get => _varBank; set => SetProperty(ref _varBank, value); }
        public string varBankAccNo { get => _varBankAccNo; set => SetProperty(ref _varBankAccNo, value); }
        public decimal decCreditLimit { get => _decCreditLimit; set => SetProperty(ref _decCreditLimit, value); }
        public string varAreaNm { get => _varAreaNm; set => SetProperty(ref _varAreaNm, value); }
        public string varSuppGrpNm { get => _varSuppGrpNm; set => SetProperty(ref _varSuppGrpNm, value); }
        public string charPayTerm { get => _charPayTerm; set => SetProperty(ref _charPayTerm, value); }
        public string charCurrCode { get => _charCurrCode; set => SetProperty(ref _charCurrCode, value); }
        public decimal decCurrRate { get => _decCurrRate; set => SetProperty(ref _decCurrRate, value); }
        public string varStatementType { get => _varStatementType; set => SetProperty(ref _varStatementType, value); }
        public string varSalManNm { get => _varSalManNm; set => SetProperty(ref _varSalManNm, value); }
        /// <summary>
        /// The code is upper-cased with the current culture first, so "a" and "A" both give
        /// "ACTIVE"; null, empty or any other code gives "INACTIVE".
        /// </summary>
        public string varStatus { get => charStatus?.ToUpper() == "A" ? "ACTIVE" : "INACTIVE"; }

        /// <summary>
        /// A Xamarin.Forms colour, green exactly when varStatus reads "ACTIVE" and red otherwise;
        /// JsonIgnore keeps it out of the JSON.
        /// </summary>
        [JsonIgnore]
        public Color varStatusColor { get => charStatus?.ToUpper() == "A" ? Color.Green : Color.Red; }
    }
}
