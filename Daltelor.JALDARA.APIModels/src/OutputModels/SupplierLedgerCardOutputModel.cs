/*
 * Holds one supplier ledger line: date, type description and code, transaction number, currency,
 * the line amount and the running balance. Several read-only views of the date and amount are
 * computed on each read.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SupplierLedgerCardOutputModel : BindableBase
    {
        private DateTime _dtTrxDate;
        private string _varTypeDesc;
        private string _varTrxNo;
        private string _charCurrCode;
        private decimal _decLedgerAmt;
        private decimal _decBalanceAmt;
        private string _charType;

        public DateTime dtTrxDate { get => _dtTrxDate; set => SetProperty(ref _dtTrxDate, value); }
        public string varTypeDesc { get => _varTypeDesc; set => SetProperty(ref _varTypeDesc, value); }
        public string varTrxNo { get => _varTrxNo; set => SetProperty(ref _varTrxNo, value); }
        public string charCurrCode { get => _charCurrCode; set => SetProperty(ref _charCurrCode, value); }
        public decimal decLedgerAmt { get => _decLedgerAmt; set => SetProperty(ref _decLedgerAmt, value); }
        public decimal decBalanceAmt { get => _decBalanceAmt; set => SetProperty(ref _decBalanceAmt, value); }
        /// <summary>
        /// Text form of dtTrxDate. The getter uses the current culture's default format, and the
        /// setter parses with TryParse, leaving the date unchanged when the text does not parse.
        /// </summary>
        public string dtTrxDateString
        {
            get => dtTrxDate.ToString();
            set
            {
                if (DateTime.TryParse(value, out DateTime result))
                {
                    dtTrxDate = result;
                }
            }
        }
        public string charType { get => _charType; set => SetProperty(ref _charType, value); }

        /// <summary>
        /// The same day at midnight, with the time of day dropped.
        /// </summary>
        public DateTime dtTrxDateWithoutTime { get => dtTrxDate.Date; }

        /// <summary>
        /// Green only for a positive amount; zero and negative amounts are red.
        /// </summary>
        [JsonIgnore]
        public Color varStatusColor { get => decLedgerAmt > 0 ? Color.Green : Color.Red; }

        /// <summary>
        /// Gives only the four-digit year, so every date within one year yields the same text.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate { get => dtTrxDate.ToString("yyyy"); }
    }
}
