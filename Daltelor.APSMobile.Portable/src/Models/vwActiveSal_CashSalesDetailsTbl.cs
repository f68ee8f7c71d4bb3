using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Daltelor.APSMobile.Portable.Models
{
    /// <summary>
    /// One line of a cash sale. It keeps its own copy of the product text, cost, discount and GST
    /// values alongside intInvID, rather than reading them from the stock record. The order
    /// quantity is negative for a credit line, so totals built from it can be negative.
    /// </summary>
    public class vwActiveSal_CashSalesDetailsTbl
    {
        /// <summary>
        /// Integer deletion flag next to the string blnIsDelete. They are of different types and
        /// are not kept in step here, and this one carries no validation.
        /// </summary>
        public int BitIsDelete { get; set; }
        /// <summary>
        /// Nullable and unannotated. Null means no calculated unit price was supplied, which is not
        /// the same as a price of 0. It is separate from the required decUnitPrice.
        /// </summary>
        public decimal? decAfterCalcUnitPrice { get; set; }
        /// <summary>
        /// Product Alt.Description
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varDesc { get; set; }
        /// <summary>
        /// Product Model.
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varModel { get; set; }
        /// <summary>
        /// Product Unit Name
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varStockUnitNm { get; set; }
        /// <summary>
        /// Notes:
        /// </summary>
        [Required]
        [MaxLength(200)]
        public string varDetailsNote { get; set; }
        /// <summary>
        /// Assemly Link Key
        /// </summary>
        [Required]
        [MaxLength(30)]
        public string varAssemLinkKey { get; set; }
        /// <summary>
        /// Calculate Qty On Hand
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string blnIsCalcQtyOnHand { get; set; }
        /// <summary>
        /// True to mark the record for deletion
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string blnIsDelete { get; set; }
        /// <summary>
        /// GST Item Tax
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string blnIsGST { get; set; }
        /// <summary>
        /// Product’s code to be displayed during printing and can be any one of the codes but not necessarily the actual product code.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string charItemCodePrint { get; set; }
        /// <summary>
        /// Holds internal stock value of current line item. Used for credit purposes and not normally display in GUI.
        /// </summary>
        [Required]
        public decimal decAvgCost { get; set; }
        /// <summary>
        /// Product Cost
        /// </summary>
        [Required]
        public decimal decCost { get; set; }
        /// <summary>
        /// Discount Percent (if any)
        /// </summary>
        [Required]
        public decimal decDiscPercent1 { get; set; }
        /// <summary>
        /// Discount Percent (if any)
        /// </summary>
        [Required]
        public decimal decDiscPercent2 { get; set; }
        /// <summary>
        /// Transaction Sales GST Rate
        /// </summary>
        [Required]
        public decimal decGSTRate { get; set; }
        /// <summary>
        /// Minimum selling price
        /// </summary>
        [Required]
        public decimal decMinimumSP { get; set; }
        /// <summary>
        /// Order quantity (positive) or credit quantity (negative) of the product.
        /// </summary>
        [Required]
        public decimal decOrderQty { get; set; }
        /// <summary>
        /// Bundle price (for bundling products) or line item original selling price before this sales transaction is computed.
        /// </summary>
        [Required]
        public decimal decRecommendedPrice { get; set; }
        /// <summary>
        /// Line item unit price used in transaction. This is the actual locked-in selling price and not to be tampered without permission.
        /// </summary>
        [Required]
        public decimal decUnitPrice { get; set; }
        /// <summary>
        /// Transaction Date
        /// </summary>
        [Required]
        public DateTime dtTransactionDate { get; set; }
        /// <summary>
        /// Unique sequence number of record in database. System default.
        /// </summary>
        [Required]
        public long intAutoIncrementNo { get; set; }
        /// <summary>
        /// Directly queries brand name
        /// </summary>
        [Required]
        public long intBrandID { get; set; }
        /// <summary>
        /// Refers to cash sales detail table
        /// </summary>
        [Required]
        public long intCSDetailsNo { get; set; }
        /// <summary>
        /// Required on a long never fails validation. If the value is missing it arrives as 0, so 0
        /// must be checked explicitly where a real number is needed.
        /// </summary>
        [Required]
        public long intCSNo { get; set; }
        /// <summary>
        /// Directly queries group name
        /// </summary>
        [Required]
        public long intGrpID { get; set; }
        /// <summary>
        /// Transaction Sales GST Code
        /// </summary>
        [Required]
        public long intGSTGrpID { get; set; }
        /// <summary>
        /// Internal ID for each product, for example 36666. System default.
        /// </summary>
        [Required]
        public long intInvID { get; set; }
        /// <summary>
        /// Directly queries item type name
        /// </summary>
        [Required]
        public long intItemTypeID { get; set; }
        /// <summary>
        /// Sales Account Code
        /// </summary>
        [Required]
        public long intSalAccCodeID { get; set; }
        /// <summary>
        /// Required cannot reject a non-nullable long. A line sent without this value deserializes
        /// to 0 and still passes validation.
        /// </summary>
        [Required]
        public long intSODetailsNo { get; set; }
        /// <summary>
        /// Directly queries qty measurement name
        /// </summary>
        [Required]
        public long intStockUnitID { get; set; }
        /// <summary>
        /// Warehouse ID
        /// </summary>
        [Required]
        public long intWarehouseID { get; set; }
    }
}
