/*
 * Holds one replacement detail row as a plain property bag with no logic. Every rule sits in
 * DataAnnotations attributes, which take effect only when a validator or a mapper that reads them,
 * such as Entity Framework, processes the object. It has no [Timestamp] and no database-generated
 * property, unlike vwActiveSal_CashSalesReplacementTbl.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_CashSalesReplacementDetailsTbl
    {
        /// <summary>
        /// An unannotated int, separate from the string blnIsDelete below; nothing in this class
        /// keeps the two in step.
        /// </summary>
        public int BitIsDelete { get; set; }
        [MaxLength(100)]
        [Required]
        public string varDesc { get; set; }
        [MaxLength(100)]
        [Required]
        public string varModel { get; set; }
        [MaxLength(1000)]
        [Required]
        public string varReason { get; set; }
        /// <summary>
        /// Up to three characters, and [Required] also rejects an empty or whitespace-only string:
        /// "IN" passes, while "" or "   " fails.
        /// </summary>
        [MaxLength(3)]
        [Required]
        public string charQtyInOut { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnIsCalcQtyOnHand { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }
        [MaxLength(5)]
        [Required]
        public string blnIsFaulty { get; set; }
        [MaxLength(50)]
        [Required]
        public string charItemCodePrint { get; set; }
        [MaxLength(50)]
        [Required]
        public string charOldRef { get; set; }
        /// <summary>
        /// [Required] on a non-nullable decimal cannot fail because the value is never null, so 0
        /// passes validation.
        /// </summary>
        [Required]
        public decimal decAvgCost { get; set; }
        [Required]
        public decimal decOrderQty { get; set; }
        [Required]
        public decimal decUnitPrice { get; set; }
        [Required]
        public Int64 intAutoIncrementNo { get; set; }
        [Required]
        public Int64 intBrandID { get; set; }
        [Required]
        public Int64 intCSDetailsNo { get; set; }
        [Required]
        public Int64 intCSReplacementDetailsID { get; set; }
        /// <summary>
        /// Has the same name and type as the database-generated identity property of
        /// vwActiveSal_CashSalesReplacementTbl.
        /// </summary>
        [Required]
        public Int64 intCSReplacementID { get; set; }
        [Required]
        public Int64 intGrpID { get; set; }
        [Required]
        public Int64 intInvID { get; set; }
        [Required]
        public Int64 intItemTypeID { get; set; }
        [Required]
        public Int64 intStockUnitID { get; set; }
        [Required]
        public Int64 intWarehouseID { get; set; }
    }
}
