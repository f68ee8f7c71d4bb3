/*
 * Holds one line of an item ledger listing. The transaction date can be reached both as a DateTime
 * and as a string, and two read-only display helpers are computed from the stored values on each
 * read.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemLedgerListOutputModel : BindableBase
    {
        #region Variable
        private DateTime _dtTrxDate;
        private string _charType;
        private string _charRef;
        private string _varTrxType;
        private long _intTrxNo;
        private string _varTrxNo;
        /// <summary>
        /// decOrderQty is nullable, unlike the quantities in the other models, so a ledger line can
        /// carry no quantity at all.
        /// </summary>
        private decimal? _decOrderQty;
        private string _varCustNm;
        private decimal _decBalance;
        private long _intRecordCount;

        #endregion

        #region Property

        public DateTime dtTrxDate
        {
            get { return _dtTrxDate; }
            set { SetProperty(ref _dtTrxDate, value); }
        }

        /// <summary>
        /// Round-trips the date through text in the current culture: the getter uses
        /// DateTime.ToString() and the setter uses DateTime.TryParse. Text that does not parse is
        /// ignored, and the previous date stays.
        /// </summary>
        public string dtTrxDateString
        {
            get { return dtTrxDate.ToString(); }
            set
            {
                DateTime dtValue;
                if (DateTime.TryParse(value, out dtValue))
                {
                    dtTrxDate = dtValue;
                }
            }
        }

        public string charType
        {
            get { return _charType; }
            set { SetProperty(ref _charType, value); }
        }

        public string charRef
        {
            get { return _charRef; }
            set { SetProperty(ref _charRef, value); }
        }

        public string varTrxType
        {
            get { return _varTrxType; }
            set { SetProperty(ref _varTrxType, value); }
        }

        public long intTrxNo
        {
            get { return _intTrxNo; }
            set { SetProperty(ref _intTrxNo, value); }
        }

        public string varTrxNo
        {
            get { return _varTrxNo; }
            set { SetProperty(ref _varTrxNo, value); }
        }

        public decimal? decOrderQty
        {
            get { return _decOrderQty; }
            set { SetProperty(ref _decOrderQty, value); }
        }

        [JsonIgnore]
        public Color varStatusColor
        {
            // This is a lifted comparison: null and 0 both fail "> 0" and give Red, so only a
            // positive quantity, say 5, gives Green.
            get { return decOrderQty > 0 ? Color.Green : Color.Red; }
        }

        public string varCustNm
        {
            get { return _varCustNm; }
            set { SetProperty(ref _varCustNm, value); }
        }

        public decimal decBalance
        {
            get { return _decBalance; }
            set { SetProperty(ref _decBalance, value); }
        }

        public long intRecordCount
        {
            get { return _intRecordCount; }
            set { SetProperty(ref _intRecordCount, value); }
        }

        [JsonIgnore]
        public string varFormattedDate
        {
            // The "yyyy" format keeps only the four-digit year, dropping the month, day and time.
            get { return dtTrxDate.ToString("yyyy"); }
        }

        #endregion
    }
}
