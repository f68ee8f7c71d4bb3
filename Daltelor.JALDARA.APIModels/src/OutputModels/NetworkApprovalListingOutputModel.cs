/*
 * Holds one row of a network approval listing and turns its string flags into display state.
 * blnIsDelete, blnIsApproved and varApproveReason have setters with side effects. A delete flag
 * reading TRUE in any letter case makes the row read-only and Rejected. An approval flag of TRUE
 * makes it read-only. An approval reason set while the approval flag is already TRUE makes it
 * Approved, so blnIsApproved must be assigned before varApproveReason for that status to appear.
 * Until one of these setters changes it, varStatus reads Pending.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class NetworkApprovalListingOutputModel : BindableBase
    {
        public long intNetAppID { get; set; }
        public string charRef { get; set; }
        public string varCreatedBy { get; set; }
        /// <summary>
        /// True only for a row with a positive customer ID and a supplier ID of exactly zero; for
        /// example, customer 5 with supplier 0 gives true, and customer 5 with supplier 3 gives
        /// false.
        /// </summary>
        public bool blnIsCust => intCustID > 0 && intSuppID == 0;
        public long intCustID { get; set; }
        public long intRecordCount { get; set; }
        public string varCustNm { get; set; }
        public string charCustType { get; set; }
        public long intSuppID { get; set; }
        public string varSuppNm { get; set; }
        public string charSuppType { get; set; }

        private string _varTrxNo;
        public string varTrxNo
        {
            get
            {
                return _varTrxNo;
            }
            set
            {
                SetProperty(ref _varTrxNo, value);
            }
        }

        private string _blnIsDelete;
        public string blnIsDelete
        {
            get
            {
                return _blnIsDelete;
            }
            set
            {
                SetProperty(ref _blnIsDelete, value);

                if (value.ToUpper() == "TRUE")
                {
                    blnIsReadOnly = true;
                    varStatus = "Rejected";
                }
            }
        }

        private string _blnIsApproved;
        public string blnIsApproved
        {
            get
            {
                return _blnIsApproved;
            }
            set
            {
                SetProperty(ref _blnIsApproved, value);

                if (value?.ToUpper() == "TRUE")
                    blnIsReadOnly = true;
                else if (blnIsApproved?.ToUpper() == "TRUE" && varApproveReason != null)
                    varStatus = "Approved";
            }
        }

        public string varRequestReason { get; set; }
        private string _varApproveReason;
        public string varApproveReason
        {
            get
            {
                return _varApproveReason;
            }
            set
            {
                SetProperty(ref _varApproveReason, value);

                // Reads the flag back through its property; a null flag or a null reason leaves
                // varStatus as it was.
                if (blnIsApproved?.ToUpper() == "TRUE" && varApproveReason != null)
                    varStatus = "Approved";
            }
        }
        public DateTime dtCreatedDate { get; set; }
        public string varShortNm { get; set; }

        /// <summary>
        /// blnIsDelete and blnIsApproved only ever set this to true, so a later FALSE flag does not
        /// clear it.
        /// </summary>
        public bool blnIsReadOnly { get; set; }

        [JsonIgnore]
        private string _varStatus = "Pending";
        public string varStatus { 
            get
            {
                return _varStatus;
            }
            set
            {
                SetProperty(ref _varStatus, value);
            }
        }

        /// <summary>
        /// Uses the current culture, giving a two-digit day, the abbreviated month name and a
        /// four-digit year.
        /// </summary>
        [JsonIgnore]
        public string varFormattedDate => dtCreatedDate.ToString("dd MMM yyyy");
    }
}
