using System;

using Newtonsoft.Json;

using Xamarin.Forms;

using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    /// <summary>
    /// Represents one ledger-card line for a customer: transaction date, type code and description,
    /// transaction number, currency, the line amount and the running balance. The date can also be
    /// set from a string that must parse, and read-only helpers give a sign-based colour, the year,
    /// and the date without its time. The stored fields go through SetProperty from BindableBase.
    /// </summary>
    public class CustomerLedgerCardOutputModel : BindableBase
    {
        private DateTime _dtTrxDate;
        private string _varTypeDesc;
        private string _varTrxNo;
        private string _charCurrCode;
        private decimal _decLedgerAmt;
        private decimal _decBalanceAmt;
        private string _charType;

        public DateTime dtTrxDate
        {
            get => _dtTrxDate;
            set => SetProperty(ref _dtTrxDate, value);
        }
        public string varTypeDesc
        {
            get => _varTypeDesc;
            set => SetProperty(ref _varTypeDesc, value);
        }
        public string varTrxNo
        {
            get => _varTrxNo;
            set => SetProperty(ref _varTrxNo, value);
        }
        public string charCurrCode
        {
            get => _charCurrCode;
            set => SetProperty(ref _charCurrCode, value);
        }
        public decimal decLedgerAmt
        {
            get => _decLedgerAmt;
            set => SetProperty(ref _decLedgerAmt, value);
        }
        public decimal decBalanceAmt
        {
            get => _decBalanceAmt;
            set => SetProperty(ref _decBalanceAmt, value);
        }

        /// <summary>
        /// The string form of dtTrxDate. The getter uses current-culture ToString(). The setter
        /// writes dtTrxDate only when TryParse succeeds and otherwise leaves the date unchanged. If
        /// JSON carries both keys, the one applied later wins.
        /// </summary>
        public string dtTrxDateString
        {
            get { return dtTrxDate.ToString(); }
            set
            {
                DateTime date;
                if (DateTime.TryParse(value, out date))
                {
                    dtTrxDate = date;
                }
            }
        }
        public string charType
        {
            get => _charType;
            set => SetProperty(ref _charType, value);
        }

        [JsonIgnore]
        public Xamarin.Forms.Color varStatusColor
        {
            get
            {
                // A strictly positive amount is green. Zero and negative amounts are both red, so
                // a zero line shows the same colour as a debit.
                if (decLedgerAmt > 0)
                    return Xamarin.Forms.Color.Green;
                else
                    return Xamarin.Forms.Color.Red;
            }
        }

        [JsonIgnore]
        public string varFormattedDate
        {
            // Despite the name, this returns only the four-digit year, for example 2 for nothing
            // else but the year component of dtTrxDate.
            get => dtTrxDate.ToString("yyyy");
        }

        /// <summary>
        /// Returns dtTrxDate truncated to midnight, which suits grouping lines by day. It has no
        /// JsonIgnore, so Newtonsoft writes it out when serializing but never reads it back.
        /// </summary>
        public DateTime dtTrxDateWithoutTime
        {
            get => dtTrxDate.Date;
        }
    }
}
