/*
 * Holds one cash sales header row as a flat property bag with no methods. Its properties form
 * groups that are read together: address and contact strings, and collection channels. Each
 * channel has an amount and an account code, and the credit card, cheque and IBG channels also
 * have a reference, a remark and an issuing bank number. There are also CR and DR account code
 * pairs and audit fields. All rules live in DataAnnotations attributes, which apply only when a
 * validator or an attribute-aware mapper such as Entity Framework processes the object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_CashSalesTbl
    {
        public int BitIsDelete { get; set; }
        /// <summary>
        /// These three amounts are unannotated decimal?, so null is a valid state distinct from 0,
        /// unlike the [Required] decimals further down.
        /// </summary>
        public decimal? decAfterCalcAmt { get; set; }
        public decimal? decAfterCalcCollAmt { get; set; }
        public decimal? decTransportGSTAmt { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        /// <summary>
        /// Nullable and unannotated, and separate from the byte[] tsTimeStamp row version at the
        /// end of the class.
        /// </summary>
        public Int64? intTimeStamp { get; set; }
        /// <summary>
        /// Exactly one non-whitespace character passes: "" or " " fails Required, and two
        /// characters fail MaxLength.
        /// </summary>
        [MaxLength(1)]
        [Required]
        public string charStatus { get; set; }
        [MaxLength(10)]
        [Required]
        public string charPostCode { get; set; }
        /// <summary>
        /// All three address lines are [Required], so a blank varAddr2 or varAddr3 fails validation
        /// just as a blank first line does.
        /// </summary>
        [MaxLength(100)]
        [Required]
        public string varAddr1 { get; set; }
        [MaxLength(100)]
        [Required]
        public string varAddr2 { get; set; }
        [MaxLength(100)]
        [Required]
        public string varAddr3 { get; set; }
        /// <summary>
        /// The reference strings exist only for the credit card, cheque and IBG channels; cash has
        /// a remark (varCollCashRemark) but no reference.
        /// </summary>
        [MaxLength(100)]
        [Required]
        public string varCollCCRef { get; set; }
        [MaxLength(100)]
        [Required]
        public string varCollChqRef { get; set; }
        [MaxLength(100)]
        [Required]
        public string varCollIBGRef { get; set; }
        [MaxLength(100)]
        [Required]
        public string varContactNo { get; set; }
        [MaxLength(100)]
        [Required]
        public string varRefNo { get; set; }
        [MaxLength(300)]
        [Required]
        public string varCollCashRemark { get; set; }
        [MaxLength(300)]
        [Required]
        public string varCollCCRemark { get; set; }
        [MaxLength(300)]
        [Required]
        public string varCollChqRemark { get; set; }
        [MaxLength(300)]
        [Required]
        public string varCollIBGRemark { get; set; }
        /// <summary>
        /// varTrxNo allows 300 characters, while varRefNo above allows 100.
        /// </summary>
        [MaxLength(300)]
        [Required]
        public string varTrxNo { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }
        [MaxLength(50)]
        [Required]
        public string varDeleteReason { get; set; }
        /// <summary>
        /// varCity allows 500 characters, five times the cap on each address line.
        /// </summary>
        [MaxLength(500)]
        [Required]
        public string varCity { get; set; }
        [MaxLength(500)]
        [Required]
        public string varNote { get; set; }
        [MaxLength(500)]
        [Required]
        public string varRemarks { get; set; }
        [MaxLength(70)]
        [Required]
        public string varCustNm { get; set; }
        /// <summary>
        /// The four collection amounts are non-nullable, so [Required] cannot fail on them and 0
        /// passes. Nothing in this class ties their sum to decTotalAmt or any other total.
        /// </summary>
        [Required]
        public decimal decCollCashAmt { get; set; }
        [Required]
        public decimal decCollChequeAmt { get; set; }
        [Required]
        public decimal decCollCreditCardAmt { get; set; }
        [Required]
        public decimal decCollIBGAmt { get; set; }
        [Required]
        public decimal decCurrRate { get; set; }
        [Required]
        public decimal decDiscountAmt { get; set; }
        [Required]
        public decimal decGSTAmt { get; set; }
        [Required]
        public decimal decRoundAmt { get; set; }
        [Required]
        public decimal decTotalAmt { get; set; }
        [Required]
        public decimal decTransGSTRate { get; set; }
        [Required]
        public decimal decTransportAmt { get; set; }
        /// <summary>
        /// Both transaction dates are non-nullable DateTime, so an unset one holds
        /// DateTime.MinValue and still passes [Required].
        /// </summary>
        [Required]
        public DateTime dtTransactionDate { get; set; }
        [Required]
        public DateTime dtTransactionDateInitial { get; set; }
        [Required]
        public Int64 intApproveBy { get; set; }
        [Required]
        public Int64 intAreaCodeID { get; set; }
        [Required]
        public Int64 intAutoIncrementNo { get; set; }
        /// <summary>
        /// Each collection channel has an account code property, and the credit card, cheque and
        /// IBG channels also carry an issuing bank number; cash has no issuing bank number.
        /// </summary>
        [Required]
        public Int64 intCollCashAccCodeID { get; set; }
        [Required]
        public Int64 intCollCCAccCodeID { get; set; }
        [Required]
        public Int64 intCollCCIssuingBankNo { get; set; }
        [Required]
        public Int64 intCollChqAccCodeID { get; set; }
        [Required]
        public Int64 intCollChqIssuingBankNo { get; set; }
        [Required]
        public Int64 intCollIBGAccCodeID { get; set; }
        [Required]
        public Int64 intCollIBGIssuingBankNo { get; set; }
        [Required]
        public Int64 intCountryID { get; set; }
        /// <summary>
        /// intCRAccCode here and intDRAccCode below form the unprefixed pair, alongside the
        /// Discount, GST, Round, Trans and TransGST CR/DR pairs.
        /// </summary>
        [Required]
        public Int64 intCRAccCode { get; set; }
        [Required]
        public Int64 intCreatedBy { get; set; }
        [Required]
        public Int64 intCSNo { get; set; }
        [Required]
        public Int64 intCurrID { get; set; }
        [Required]
        public Int64 intCustBranchID { get; set; }
        [Required]
        public Int64 intCustGrpID { get; set; }
        [Required]
        public Int64 intCustID { get; set; }
        [Required]
        public Int64 intDiscountCRAccCode { get; set; }
        [Required]
        public Int64 intDiscountDRAccCode { get; set; }
        [Required]
        public Int64 intDRAccCode { get; set; }
        [Required]
        public Int64 intGSTCRAccCode { get; set; }
        [Required]
        public Int64 intGSTDRAccCode { get; set; }
        [Required]
        public Int64 intModifyBy { get; set; }
        [Required]
        public Int64 intProjectCodeID { get; set; }
        [Required]
        public Int64 intRefCodeID { get; set; }
        [Required]
        public Int64 intRoundCRAccCode { get; set; }
        [Required]
        public Int64 intRoundDRAccCode { get; set; }
        [Required]
        public Int64 intSalManID { get; set; }
        [Required]
        public Int64 intStateID { get; set; }
        [Required]
        public Int64 intTransCompanyID { get; set; }
        [Required]
        public Int64 intTransCRAccCode { get; set; }
        [Required]
        public Int64 intTransDRAccCode { get; set; }
        [Required]
        public Int64 intTransGSTCRAccCode { get; set; }
        [Required]
        public Int64 intTransGSTDRAccCode { get; set; }
        /// <summary>
        /// intTransGSTGrpID sits beside the TransGST CR/DR account codes and the decTransGSTRate
        /// and decTransportGSTAmt values.
        /// </summary>
        [Required]
        public Int64 intTransGSTGrpID { get; set; }
        [Required]
        public Int64 intUserWarehouseID { get; set; }
        /// <summary>
        /// [Timestamp] on a byte[] marks the row-version concurrency token: attribute-aware mappers
        /// send the original value with updates and raise a conflict when the stored one differs.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
    }
}
