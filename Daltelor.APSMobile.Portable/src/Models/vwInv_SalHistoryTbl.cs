/*
 * Carries one sales history line as data, with DataAnnotations marking required fields and maximum
 * string lengths for validation. Both dates arrive as strings, and dtOrderRefDateReal and
 * dtTrxDateReal parse them into DateTime on each read. Nullable numbers may be absent, while the
 * plain decimals and longs read 0 when not set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwInv_SalHistoryTbl
    {
        /// <summary>
        /// These attributes limit nothing on assignment; they only take effect where validation or
        /// a data layer reads them.
        /// </summary>
        [MaxLength(6)]
        [Required]
        public string varTrxType { get; set; }
        /// <summary>
        /// Null means no rate was supplied, unlike the Required decimals below, which default to 0.
        /// </summary>
        public Nullable<decimal> decGSTRate { get; set; }
        [Required]
        public decimal decCurrRate { get; set; }
        public Nullable<decimal> decOrderQty { get; set; }
        public Nullable<long> intWarehouseID { get; set; }
        [Required]
        public decimal decDiscPercent1 { get; set; }
        [Required]
        public decimal decDiscPercent2 { get; set; }
        [Required]
        public decimal decUnitPrice { get; set; }
        [Required]
        [MaxLength(1)]
        public string charCheck { get; set; }
        [Required]
        public string dtOrderRefDate { get; set; }
        [Required]
        public string dtTrxDate { get; set; }
        /// <summary>
        /// DateTime.TryParse uses the current culture, so the same text can parse differently per
        /// device. Null or unparsable text yields DateTime.MinValue instead of an error.
        /// </summary>
        public DateTime dtOrderRefDateReal
        {
            get
            {
                DateTime realTime;

                DateTime.TryParse(this.dtOrderRefDate, out realTime);

                return realTime;
            }
        }

        /// <summary>
        /// Parsed afresh on every read and read-only, so any change must go through dtTrxDate.
        /// </summary>
        public DateTime dtTrxDateReal
        {
            get
            {
                DateTime realTime;

                DateTime.TryParse(this.dtTrxDate, out realTime);

                return realTime;
            }
        }
        [Required]
        [MaxLength(1)]
        public string charColor { get; set; }
        [Required]
        [MaxLength(10)]
        public string varTrxTypeNm { get; set; }
        [Required]
        [MaxLength(100)]
        public string charRefCode { get; set; }
        [MaxLength(150)]
        public string varCreatedBy { get; set; }
        [Required]
        [MaxLength(200)]
        public string varRefNo { get; set; }
        [Required]
        [MaxLength(2000)]
        public string varTrxDesc { get; set; }
        [Required]
        [MaxLength(2000)]
        public string varTrxModel { get; set; }
        [Required]
        [MaxLength(30)]
        public string varCustOrderNo { get; set; }
        [MaxLength(300)]
        public string varCustNm { get; set; }
        [MaxLength(300)]
        public string varCustShortNm { get; set; }
        [Required]
        [MaxLength(300)]
        public string varCombineRefNo { get; set; }
        [Required]
        [MaxLength(300)]
        public string varSOTrxNo { get; set; }
        [Required]
        [MaxLength(300)]
        public string varTrxNo { get; set; }
        [Required]
        [MaxLength(50)]
        public string charCurrCode { get; set; }
        [Required]
        [MaxLength(50)]
        public string charItemCode { get; set; }
        [Required]
        [MaxLength(50)]
        public string charItemCodePrint { get; set; }
        [Required]
        [MaxLength(500)]
        public string varRemarks { get; set; }
        /// <summary>
        /// On a non-nullable long, Required cannot fail because the value is never null; an unset
        /// ID reads 0.
        /// </summary>
        [Required]
        public long intCreatedBy { get; set; }
        [Required]
        public long intCurrID { get; set; }
        [Required]
        public long intCustID { get; set; }
        [Required]
        public long intInvID { get; set; }
        [Required]
        public long intRefCodeID { get; set; }
        [Required]
        public long intRefDetailNo { get; set; }
        [Required]
        public long intSalManID { get; set; }
        [Required]
        public long intTrxNo { get; set; }
    }
}
