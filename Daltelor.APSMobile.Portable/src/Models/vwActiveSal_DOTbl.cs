/*
 * Holds one delivery-order header row: status, reference and transaction numbers, notes, totals,
 * GST amount, currency rate, dates, and customer, salesman and audit identifiers. Like the detail
 * row, it is a property bag whose only rules are data annotations, plus a row-version marker on
 * tsTimeStamp.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_DOTbl
    {

        /// <summary>
        /// This int deletion flag lives alongside the text flag blnIsDelete, and the class does not
        /// tie them together.
        /// </summary>
        public int BitIsDelete { get; set; }

        public decimal? decDOAfterCalcAmt { get; set; }

        /// <summary>
        /// This property is not marked Required, but as a non-nullable DateTime it holds
        /// DateTime.MinValue when never set rather than null.
        /// </summary>
        public DateTime dtCreatedDate { get; set; }

        public DateTime dtModifyDate { get; set; }

        /// <summary>
        /// This nullable long is kept apart from the byte-array tsTimeStamp, and neither is derived
        /// from the other here.
        /// </summary>
        public long? intTimeStamp { get; set; }

        [MaxLength(1)]
        [Required]
        public string charStatus { get; set; }

        [MaxLength(100)]
        [Required]
        public string varRefNo { get; set; }

        [MaxLength(30)]
        [Required]
        public string varCustOrderNo { get; set; }

        [MaxLength(300)]
        [Required]
        public string varTrxNo { get; set; }

        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }

        [MaxLength(5)]
        [Required]
        public string blnIsDirectIV { get; set; }

        [MaxLength(50)]
        [Required]
        public string varDeleteReason { get; set; }

        [MaxLength(500)]
        [Required]
        public string varImportKTwoNo { get; set; }

        [MaxLength(500)]
        [Required]
        public string varNote { get; set; }

        [MaxLength(500)]
        [Required]
        public string varRemarks { get; set; }

        [Required]
        public decimal decCurrRate { get; set; }

        [Required]
        public decimal decDOLoyaltyPoint { get; set; }

        [Required]
        public decimal decGSTAmt { get; set; }

        [Required]
        public decimal decTotalAmt { get; set; }

        /// <summary>
        /// Two customer DO dates are kept, and nothing here copies dtCustDODate into
        /// dtCustDODateInitial or checks one against the other.
        /// </summary>
        [Required]
        public DateTime dtCustDODate { get; set; }

        [Required]
        public DateTime dtCustDODateInitial { get; set; }

        [Required]
        public long intApproveBy { get; set; }

        [Required]
        public long intAreaCodeID { get; set; }

        [Required]
        public long intAutoIncrementNo { get; set; }

        [Required]
        public long intCreatedBy { get; set; }

        [Required]
        public long intCurrID { get; set; }

        [Required]
        public long intCustBranchID { get; set; }

        [Required]
        public long intCustGrpID { get; set; }

        [Required]
        public long intCustID { get; set; }

        [Required]
        public long intDONo { get; set; }

        [Required]
        public long intModifyBy { get; set; }

        [Required]
        public long intOverDueMth { get; set; }

        [Required]
        public long intProjectCodeID { get; set; }

        [Required]
        public long intRefCodeID { get; set; }

        [Required]
        public long intSalManID { get; set; }

        [Required]
        public long intTransCompanyID { get; set; }

        [Required]
        public long intUserWarehouseID { get; set; }

        /// <summary>
        /// The Timestamp attribute marks this array as a row-version column, which mappers that
        /// honour it use for optimistic concurrency checks on update.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }

    }

}
