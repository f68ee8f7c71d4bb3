/*
 * Represents one row of the direct invoice listing, with every property going through SetProperty
 * and string fields starting empty. Apart from the status normalization, the only derived value is
 * varFormattedDate, which is built from dtCustDODate for display and excluded from JSON. The
 * listing flags are stored as given; nothing here works out read-only or delete permission from
 * the status.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DirectInvoiceListingOutputModel : BindableBase
    {
        long _intDONo;
        public long intDONo
        {
            get { return _intDONo; }
            set { SetProperty(ref _intDONo, value); }
        }

        DateTime _dtCustDODate;
        public DateTime dtCustDODate
        {
            get { return _dtCustDODate; }
            set { SetProperty(ref _dtCustDODate, value); }
        }

        string _varTrxNo = string.Empty;
        public string varTrxNo
        {
            get { return _varTrxNo; }
            set { SetProperty(ref _varTrxNo, value); }
        }

        string _varCustShortNm = string.Empty;
        public string varCustShortNm
        {
            get { return _varCustShortNm; }
            set { SetProperty(ref _varCustShortNm, value); }
        }

        string _charCustType = string.Empty;
        public string charCustType
        {
            get { return _charCustType; }
            set { SetProperty(ref _charCustType, value); }
        }
        
        string _charRef = string.Empty;
        public string charRef
        {
            get { return _charRef; }
            set { SetProperty(ref _charRef, value); }
        }

        string _charCurrCode = string.Empty;
        public string charCurrCode
        {
            get { return _charCurrCode; }
            set { SetProperty(ref _charCurrCode, value); }
        }

        /// <summary>
        /// Stored on each row as given; nothing in this class counts records.
        /// </summary>
        long _intRecordCount;
        public long intRecordCount
        {
            get { return _intRecordCount; }
            set { SetProperty(ref _intRecordCount, value); }
        }

        /// <summary>
        /// Nullable but starts at zero rather than null, and a null can still be assigned.
        /// </summary>
        decimal? _decDOAfterCalcAmt = decimal.Zero;
        public decimal? decDOAfterCalcAmt
        {
            get { return _decDOAfterCalcAmt; }
            set { SetProperty(ref _decDOAfterCalcAmt, value); }
        }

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
        /// Uses the current culture's month abbreviation, giving a two-digit day, short month name
        /// and four-digit year; it is never sent in JSON.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate => dtCustDODate.ToString("dd MMM yyyy");

        string _varTrxStatus = string.Empty;
        public string varTrxStatus
        {
            get { return _varTrxStatus; }
            // Status is kept upper-case for case-free comparison. Setting null stores an empty
            // string rather than null.
            set { SetProperty(ref _varTrxStatus, value?.ToUpper() ?? string.Empty); }
        }

        /// <summary>
        /// Independent of blnIsAllowDelete; setting one does not change the other.
        /// </summary>
        bool _bitIsDelete;
        public bool bitIsDelete
        {
            get { return _bitIsDelete; }
            set { SetProperty(ref _bitIsDelete, value); }
        }

        /// <summary>
        /// The backing field is named _isLocalData though the property is IsLocalMode.
        /// </summary>
        bool _isLocalData;
        public bool IsLocalMode
        {
            get { return _isLocalData; }
            set { SetProperty(ref _isLocalData, value); }
        }
    }

}
