/*
 * Represents one row of a sales order list for binding, with display helpers computed from stored
 * fields. varTrxStatus is upper-cased on entry, and TransactionColor turns it into a colour
 * string. varFormattedDate formats dtSODate, and GroupName reads IsLocalMode. The computed
 * properties have no backing fields and are worked out on each read, so they follow the current
 * stored values.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SalesOrderListingOutputModel : BindableBase
    {
        #region Private Member

        private long _intSONo;
        private string _varTrxNo = string.Empty;
        private string _varCustShortNm = string.Empty;
        private string _varTrxStatus = string.Empty;
        private string _charCustType = string.Empty;
        private string _charRef = string.Empty;
        private DateTime _dtSODate;
        /// <summary>
        /// Starts at zero rather than null, although the nullable type still lets a caller or a
        /// deserializer set null later.
        /// </summary>
        private decimal? _decSOAfterCalcAmt = Convert.ToDecimal(0);
        private long _intRecordCount;
        /// <summary>
        /// Unlike the strings above, these fields start null.
        /// </summary>
        private string _charCurrCode;
        private string _varSalmanNm;
        private bool _blnIsReadOnly;
        private bool _blnIsAllowDelete;
        [JsonIgnore]
        private string _varSODate;
        /// <summary>
        /// Backing field of IsLocalMode, which is the flag that GroupName reads.
        /// </summary>
        private bool _isLocalData;

        #endregion

        #region Property

        public long intSONo
        {
            get { return _intSONo; }
            set { SetProperty(ref _intSONo, value); }
        }

        public string varTrxNo
        {
            get { return _varTrxNo; }
            set { SetProperty(ref _varTrxNo, value); }
        }

        public string varCustShortNm
        {
            get { return _varCustShortNm; }
            set { SetProperty(ref _varCustShortNm, value); }
        }

        /// <summary>
        /// The status is stored in upper case so the comparisons in TransactionColor match whatever
        /// case the server sends. A null value is stored as an empty string.
        /// </summary>
        public string varTrxStatus
        {
            get { return _varTrxStatus; }
            set { SetProperty(ref _varTrxStatus, value?.ToUpper() ?? string.Empty); }
        }

        public string charCustType
        {
            get { return _charCustType; }
            set { SetProperty(ref _charCustType, value); }
        }

        public string charRef
        {
            get { return _charRef; }
            set { SetProperty(ref _charRef, value); }
        }

        public DateTime dtSODate
        {
            get { return _dtSODate; }
            set { SetProperty(ref _dtSODate, value); }
        }

        public decimal? decSOAfterCalcAmt
        {
            get { return _decSOAfterCalcAmt; }
            set { SetProperty(ref _decSOAfterCalcAmt, value); }
        }

        public long intRecordCount
        {
            get { return _intRecordCount; }
            set { SetProperty(ref _intRecordCount, value); }
        }

        public string charCurrCode
        {
            get { return _charCurrCode; }
            set { SetProperty(ref _charCurrCode, value); }
        }

        public string varSalmanNm
        {
            get { return _varSalmanNm; }
            set { SetProperty(ref _varSalmanNm, value); }
        }

        public bool blnIsReadOnly
        {
            get { return _blnIsReadOnly; }
            set { SetProperty(ref _blnIsReadOnly, value); }
        }

        public bool blnIsAllowDelete
        {
            get { return _blnIsAllowDelete; }
            set { SetProperty(ref _blnIsAllowDelete, value); }
        }

        [JsonIgnore]
        public string varFormattedDate
        {
            // Produces a two-digit day, the abbreviated month name and a four-digit year, taking
            // the month name from the current culture. JsonIgnore keeps this display string out of
            // serialized output.
            get { return dtSODate.ToString("dd MMM yyyy"); }
        }

        public string TransactionColor
        {
            get
            {
                // The setter has already upper-cased the status, so each branch is an exact match
                // on one of the four words. Any other value, including the empty string that a
                // null status becomes, falls through to Transparent.
                if (varTrxStatus.ToUpper() == "PENDING")
                {
                    return "#FF0000";
                }
                else if (varTrxStatus.ToUpper() == "DELIVERED")
                {
                    return "#70AD47";
                }
                else if (varTrxStatus.ToUpper() == "PARTIAL")
                {
                    return "#ED7D31";
                }
                else if (varTrxStatus.ToUpper() == "DELETED")
                {
                    return "#C9C9C9";
                }
                else
                {
                    return "Transparent";
                }
            }
        }

        public bool IsLocalMode
        {
            get { return _isLocalData; }
            set { SetProperty(ref _isLocalData, value); }
        }

        public string GroupName
        {
            get
            {
                // False gives "On Server" and true gives "Not Uploaded Yet", decided again on
                // every read.
                if (!IsLocalMode)
                    return "On Server";
                else
                    return "Not Uploaded Yet";
            }
        }

        /// <summary>
        /// This string is stored separately from dtSODate. Nothing here keeps the two in step, and
        /// varFormattedDate reads only dtSODate.
        /// </summary>
        public string varSODate { get => _varSODate; set => SetProperty(ref _varSODate, value); }

        #endregion Property
    }
}
