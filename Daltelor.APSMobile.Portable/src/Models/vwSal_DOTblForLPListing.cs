/*
 * Holds one delivery order record as data and has the same members as
 * vwSal_DODetailsTblForLPListing, listed in a different order. DataAnnotations mark required
 * fields, string limits and a row-version timestamp. Deletion is kept both as the string
 * blnIsDelete and as the int BitIsDelete.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwSal_DOTblForLPListing
    {
        [Required]
        public long intDONo { get; set; }
        [Required]
        public long intAreaCodeID { get; set; }
        [Required]
        public long intProjectCodeID { get; set; }
        [Required]
        public long intRefCodeID { get; set; }

        [Required]
        public decimal decCurrRate { get; set; }
        /// <summary>
        /// Both dates are already DateTime values, so no string parsing is involved.
        /// </summary>
        [Required]
        public DateTime dtCustDODateInitial { get; set; }
        [Required]
        public DateTime dtCustDODate { get; set; }
        [Required]
        public decimal decGSTAmt { get; set; }
        [Required]
        public decimal decTotalAmt { get; set; }
        /// <summary>
        /// May be null when no after-calculation amount exists, whereas decTotalAmt always has a
        /// value.
        /// </summary>
        public Nullable<decimal> decDOAfterCalcAmt { get; set; }
        [Required]
        public decimal decDOLoyaltyPoint { get; set; }
        [Required]
        public long intOverDueMth { get; set; }
        [Required]
        public long intSalManID { get; set; }
        [Required]
        public long intUserWarehouseID { get; set; }
        [Required]
        public long intCurrID { get; set; }
        [Required]
        public long intApproveBy { get; set; }
        [Required]
        public long intCustGrpID { get; set; }
        [Required]
        public long intCustID { get; set; }
        [Required]
        public long intCustBranchID { get; set; }
        [Required]
        public long intTransCompanyID { get; set; }
        [Required]
        public long intAutoIncrementNo { get; set; }
        [Required]
        [MaxLength(1)]
        public string charStatus { get; set; }
        [Required]
        [MaxLength(100)]
        public string varRefNo { get; set; }
        [Required]
        [MaxLength(150)]
        public string varSalMan { get; set; }
        [Required]
        [MaxLength(30)]
        public string charRef { get; set; }
        [Required]
        [MaxLength(30)]
        public string varCustOrderNo { get; set; }
        [Required]
        [MaxLength(300)]
        public string varCustNm { get; set; }
        [Required]
        [MaxLength(300)]
        public string varTrxNo { get; set; }
        /// <summary>
        /// Holds a short text flag of up to five characters rather than a bool.
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string blnIsDelete { get; set; }
        [Required]
        [MaxLength(5)]
        public string blnIsDirectIV { get; set; }
        [Required]
        [MaxLength(50)]
        public string varDeleteReason { get; set; }
        [Required]
        [MaxLength(500)]
        public string varImportKTwoNo { get; set; }
        [Required]
        [MaxLength(500)]
        public string varNote { get; set; }
        [Required]
        [MaxLength(500)]
        public string varRemarks { get; set; }
        /// <summary>
        /// Marked as the row-version column for concurrency checks wherever a data layer honors the
        /// Timestamp attribute.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
        [Required]
        public long intCreatedBy { get; set; }
        [Required]
        public long intModifyBy { get; set; }
        public Nullable<long> intTimeStamp { get; set; }
        /// <summary>
        /// These three fields carry no attributes, so validation does not check them.
        /// </summary>
        public int BitIsDelete { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }

    }
}
