/*
 * Holds one delivery-order detail row as a plain property bag: item text, quantities, costs,
 * prices, two discount percentages, a GST rate and long identifiers. It has no behaviour, and its
 * only rules are the data annotations, which take effect only when a validator or mapper reads
 * them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_DODetailsTbl
    {

        /// <summary>
        /// This int deletion flag sits beside the string blnIsDelete, and nothing here keeps the
        /// two in step.
        /// </summary>
        public int BitIsDelete { get; set; }

        /// <summary>
        /// Unlike decUnitPrice, this value is nullable, so this figure may be absent.
        /// </summary>
        public decimal? decAfterCalcUnitPrice { get; set; }

        /// <summary>
        /// Required on a string fails for null and, by default, for empty or whitespace-only text.
        /// </summary>
        [MaxLength(100)]
        [Required]
        public string varDesc { get; set; }

        [MaxLength(100)]
        [Required]
        public string varModel { get; set; }

        [MaxLength(100)]
        [Required]
        public string varStockUnitNm { get; set; }

        [MaxLength(200)]
        [Required]
        public string varDetailsNote { get; set; }

        [MaxLength(200)]
        [Required]
        public string varSerialNo { get; set; }

        [MaxLength(30)]
        [Required]
        public string varAssemLinkKey { get; set; }

        /// <summary>
        /// Flag values are stored as text capped at five characters rather than as bool, and no
        /// parsing happens here.
        /// </summary>
        [MaxLength(5)]
        [Required]
        public string blnIsCalcQtyOnHand { get; set; }

        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }

        [MaxLength(5)]
        [Required]
        public string blnIsGST { get; set; }

        [MaxLength(50)]
        [Required]
        public string charItemCodePrint { get; set; }

        /// <summary>
        /// Required on a non-nullable decimal or long can never fail, because the default zero is
        /// not null.
        /// </summary>
        [Required]
        public decimal decAvgCost { get; set; }

        [Required]
        public decimal decCost { get; set; }

        [Required]
        public decimal decDiscPercent1 { get; set; }

        [Required]
        public decimal decDiscPercent2 { get; set; }

        [Required]
        public decimal decGSTRate { get; set; }

        [Required]
        public decimal decLoyaltyPoint { get; set; }

        [Required]
        public decimal decMinimumSP { get; set; }

        [Required]
        public decimal decOrderQty { get; set; }

        [Required]
        public decimal decRecommendedPrice { get; set; }

        [Required]
        public decimal decUnitPrice { get; set; }

        [Required]
        public DateTime dtCustDODate { get; set; }

        [Required]
        public long intAutoIncrementNo { get; set; }

        [Required]
        public long intBrandID { get; set; }

        [Required]
        public long intDODetailsNo { get; set; }

        [Required]
        public long intDONo { get; set; }

        [Required]
        public long intGrpID { get; set; }

        [Required]
        public long intGSTGrpID { get; set; }

        [Required]
        public long intInvID { get; set; }

        [Required]
        public long intItemTypeID { get; set; }

        [Required]
        public long intSalAccCodeID { get; set; }

        [Required]
        public long intSODetailsNo { get; set; }

        [Required]
        public long intStockUnitID { get; set; }

        [Required]
        public long intWarehouseID { get; set; }

    }

}
