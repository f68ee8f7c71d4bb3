/*
 * Holds one replacement header row as a property bag with no behaviour. Its DataAnnotations
 * attributes carry all its rules, including a database-generated identity and a row-version token,
 * and these act only under a mapper that honours them, such as Entity Framework.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_CashSalesReplacementTbl
    {
        public int BitIsDelete { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        /// <summary>
        /// Nullable and unannotated, and independent of the byte[] tsTimeStamp row version at the
        /// end.
        /// </summary>
        public Int64? intTimeStamp { get; set; }
        /// <summary>
        /// MaxLength(1) together with Required means exactly one non-whitespace character: "A"
        /// passes, "" and " " fail Required, and "AB" fails MaxLength.
        /// </summary>
        [MaxLength(1)]
        [Required]
        public string charStatus { get; set; }
        [MaxLength(20)]
        [Required]
        public string varRefNo { get; set; }
        [MaxLength(300)]
        [Required]
        public string varTrxNo { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }
        [MaxLength(50)]
        [Required]
        public string varDeleteReason { get; set; }
        [MaxLength(500)]
        [Required]
        public string varRemarks { get; set; }
        [MaxLength(70)]
        [Required]
        public string varCustNm { get; set; }
        /// <summary>
        /// Non-nullable here, while the same-named property on vwActiveSal_CashSalesTbl is
        /// decimal?, so copying from that model needs a case for null.
        /// </summary>
        [Required]
        public decimal decAfterCalcAmt { get; set; }
        [Required]
        public decimal decTotalAmt { get; set; }
        [Required]
        public decimal decTotalCost { get; set; }
        [Required]
        public DateTime dtTransactionDate { get; set; }
        [Required]
        public DateTime dtTransactionDateInitial { get; set; }
        [Required]
        public Int64 intApproveBy { get; set; }
        [Required]
        public Int64 intAutoIncrementNo { get; set; }
        [Required]
        public Int64 intCreatedBy { get; set; }
        [Required]
        public Int64 intCustID { get; set; }
        [Required]
        public Int64 intModifyBy { get; set; }
        [Required]
        public Int64 intRefCodeID { get; set; }
        /// <summary>
        /// A mapper honouring DatabaseGeneratedOption.Identity takes this value from the database
        /// on insert rather than sending the client's value.
        /// </summary>
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int64 intCSReplacementID { get; set; }
        /// <summary>
        /// [Timestamp] on a byte[] makes this the concurrency row version: Entity Framework-style
        /// mappers compare the original value on update and report a conflict if another write
        /// changed it.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
    }
}
