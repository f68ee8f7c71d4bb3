/*
 * Holds one customer row as a property bag with no behaviour. It has separate billing and shipping
 * address, phone and location properties, credit and payment-term limits with expiry dates, and
 * audit fields. Its rules come only from DataAnnotations attributes, which apply when a validator
 * or an attribute-aware mapper such as Entity Framework reads them. Two property names differ in
 * letter case from their counterparts on the cash sales models.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_CustomerTbl
    {
        public int BitIsDelete { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        public Int64? intTimeStamp { get; set; }
        /// <summary>
        /// charStatDisplayType and charStatus each accept exactly one non-whitespace character: ""
        /// or " " fails Required, and two characters fail MaxLength.
        /// </summary>
        [MaxLength(1)]
        [Required]
        public string charStatDisplayType { get; set; }
        [MaxLength(1)]
        [Required]
        public string charStatus { get; set; }
        [MaxLength(10)]
        [Required]
        public string charPostCode { get; set; }
        [MaxLength(10)]
        [Required]
        public string charShipPostCode { get; set; }
        /// <summary>
        /// The billing address uses charAddr, charAddr1 and charAddr2, while the shipping address
        /// below uses charShipAddr1 to charShipAddr3, so the two sets do not line up by suffix.
        /// </summary>
        [MaxLength(100)]
        [Required]
        public string charAddr { get; set; }
        [MaxLength(100)]
        [Required]
        public string charAddr1 { get; set; }
        [MaxLength(100)]
        [Required]
        public string charAddr2 { get; set; }
        [MaxLength(100)]
        [Required]
        public string charShipAddr1 { get; set; }
        [MaxLength(100)]
        [Required]
        public string charShipAddr2 { get; set; }
        [MaxLength(100)]
        [Required]
        public string charShipAddr3 { get; set; }
        [MaxLength(100)]
        [Required]
        public string varOfficeEmail { get; set; }
        [MaxLength(100)]
        [Required]
        public string varOfficeFax { get; set; }
        [MaxLength(100)]
        [Required]
        public string varOfficeMobilePhone { get; set; }
        [MaxLength(100)]
        [Required]
        public string varOfficePhone { get; set; }
        [MaxLength(100)]
        [Required]
        public string varShipFax { get; set; }
        [MaxLength(100)]
        [Required]
        public string varShipPhone { get; set; }
        /// <summary>
        /// varPayTerm and varSalMan are the only strings without [Required], so null or empty
        /// passes for them and only their length is checked.
        /// </summary>
        [MaxLength(107)]
        public string varPayTerm { get; set; }
        [MaxLength(150)]
        public string varSalMan { get; set; }
        [MaxLength(30)]
        [Required]
        public string charRef { get; set; }
        [MaxLength(300)]
        [Required]
        public string varCustNm { get; set; }
        [MaxLength(5)]
        [Required]
        public string blneDocEnable { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnIsIntercompany { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnPrintStatement { get; set; }
        /// <summary>
        /// charCustType is capped at five characters, the same cap as the bln-prefixed strings
        /// around it.
        /// </summary>
        [MaxLength(5)]
        [Required]
        public string charCustType { get; set; }
        [MaxLength(50)]
        [Required]
        public string varCustShortNm { get; set; }
        [MaxLength(50)]
        [Required]
        public string varDeleteReason { get; set; }
        [MaxLength(50)]
        [Required]
        public string varRegNo { get; set; }
        [MaxLength(50)]
        [Required]
        public string varTax { get; set; }
        [MaxLength(500)]
        [Required]
        public string varBankAccNo { get; set; }
        [MaxLength(500)]
        [Required]
        public string varCity { get; set; }
        [MaxLength(500)]
        [Required]
        public string varOwner { get; set; }
        [MaxLength(500)]
        [Required]
        public string varRemarks1 { get; set; }
        [MaxLength(500)]
        [Required]
        public string varRemarks2 { get; set; }
        [MaxLength(500)]
        [Required]
        public string varRemarks3 { get; set; }
        [MaxLength(500)]
        [Required]
        public string varShipCity { get; set; }
        [MaxLength(500)]
        [Required]
        public string varWebSite { get; set; }
        [MaxLength(70)]
        [Required]
        public string varCustCNNm { get; set; }
        /// <summary>
        /// The largest string cap in this class; as with every capped string, a longer value fails
        /// MaxLength validation.
        /// </summary>
        [MaxLength(832)]
        [Required]
        public string varSLUKeywords { get; set; }
        /// <summary>
        /// A separate property from the one-character charStatus, allowing up to nine characters.
        /// </summary>
        [MaxLength(9)]
        [Required]
        public string varStatus { get; set; }
        /// <summary>
        /// These credit amounts are non-nullable decimals, so [Required] cannot fail on them and 0
        /// passes.
        /// </summary>
        [Required]
        public decimal decAdtnCreditLimit { get; set; }
        [Required]
        public decimal decCreditLimit { get; set; }
        [Required]
        public decimal decMthlyLimit { get; set; }
        /// <summary>
        /// All three dates are non-nullable DateTime, so an unset one holds DateTime.MinValue and
        /// still passes [Required]; nothing here makes the expiry dates optional.
        /// </summary>
        [Required]
        public DateTime dtAdtnCreditLimitExpDate { get; set; }
        [Required]
        public DateTime dtAdtnPayTermExpDate { get; set; }
        [Required]
        public DateTime dtDeleteDate { get; set; }
        /// <summary>
        /// intAdtnPayTermID is a separate property from intPayTermID; nothing in this class links
        /// the two or compares them.
        /// </summary>
        [Required]
        public Int64 intAdtnPayTermID { get; set; }
        [Required]
        public Int64 intAreaCodeID { get; set; }
        [Required]
        public Int64 intAutoIncrementNo { get; set; }
        [Required]
        public Int64 intBankAccCode { get; set; }
        [Required]
        public Int64 intCountryID { get; set; }
        [Required]
        public Int64 intCreatedBy { get; set; }
        [Required]
        public Int64 intCurrID { get; set; }
        /// <summary>
        /// Spelled intCustGrpId here, and intModifyby further down, while other models use ID and
        /// By. C# names are case-sensitive, so code or mappings that match properties by name must
        /// use this exact spelling.
        /// </summary>
        [Required]
        public Int64 intCustGrpId { get; set; }
        [Required]
        public Int64 intCustID { get; set; }
        [Required]
        public Int64 intDEGrpID { get; set; }
        [Required]
        public Int64 intModifyby { get; set; }
        [Required]
        public Int64 intPayTermID { get; set; }
        [Required]
        public Int64 intSalManID { get; set; }
        /// <summary>
        /// The shipping country and state are stored apart from intCountryID and intStateID, and
        /// nothing here requires them to match.
        /// </summary>
        [Required]
        public Int64 intShipCountryID { get; set; }
        [Required]
        public Int64 intShipStateID { get; set; }
        [Required]
        public Int64 intStateID { get; set; }
        [Required]
        public Int64 intTransCompanyID { get; set; }
        /// <summary>
        /// [Timestamp] on a byte[] makes this the row version that attribute-aware mappers check on
        /// update to detect a concurrent change.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
    }
}
