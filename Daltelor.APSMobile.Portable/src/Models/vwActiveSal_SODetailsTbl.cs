/*
 * Holds one sales-order detail row: item text, a priority code, quantities ordered and written
 * off, costs, prices, discounts, GST rate and identifiers. It has no behaviour beyond the data
 * annotations on its properties.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_SODetailsTbl
    {

        /// <summary>
        /// This int deletion flag sits beside the text flag blnIsDelete, with no code linking the
        /// two.
        /// </summary>
        public int BitIsDelete { get; set; }

        [MaxLength(1)]
        [Required]
        public string charPriority { get; set; }

        [MaxLength(100)]
        [Required]
        public string varDesc { get; set; }

        [MaxLength(100)]
        [Required]
        public string varModel { get; set; }

        [MaxLength(100)]
        [Required]
        public string varStockUnitNm { get; set; }

        /// <summary>
        /// charItemCodePrint is capped at 30 characters here but at 50 in vwActiveSal_DODetailsTbl,
        /// so a code longer than 30 taken from a DO detail row would fail this length check.
        /// </summary>
        [MaxLength(30)]
        [Required]
        public string charItemCodePrint { get; set; }

        [MaxLength(30)]
        [Required]
        public string varAssemLinkKey { get; set; }

        [MaxLength(300)]
        [Required]
        public string varTrxNo { get; set; }

        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }

        [MaxLength(5)]
        [Required]
        public string blnIsGST { get; set; }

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
        public decimal decMinimumSP { get; set; }

        [Required]
        public decimal decOrderQty { get; set; }

        [Required]
        public decimal decRecommendedPrice { get; set; }

        [Required]
        public decimal decUnitPrice { get; set; }

        /// <summary>
        /// There is no range check, so nothing here stops the write-off quantity from exceeding
        /// decOrderQty or going negative.
        /// </summary>
        [Required]
        public decimal decWriteOffQty { get; set; }

        [Required]
        public long intAutoIncrementNo { get; set; }

        [Required]
        public long intGSTGrpID { get; set; }

        [Required]
        public long intInvID { get; set; }

        [Required]
        public long intSODetailsNo { get; set; }

        [Required]
        public long intSONo { get; set; }

        [Required]
        public long intWarehouseID { get; set; }



    }

}
