using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Daltelor.APSMobile.Portable.Models
{
    /// <summary>
    /// Child table of (asembly type) cashsales table’s (3) Details transaction to store components in a bill of assembly sales items
    /// </summary>
    public class vwActiveSal_CashSalesAssemblyItemsTbl
    {
        /// <summary>
        /// Integer deletion flag beside the string blnIsDelete. The types differ and nothing here
        /// links them. It has no attributes, so it is never validated.
        /// </summary>
        public int BitIsDelete { get; set; }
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
        /// Remark or repeated information for printing purposes. This should be short, if any alignment issue will affect queries
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varRemarks { get; set; }
        /// <summary>
        /// Component product cost
        /// </summary>
        [Required]
        public decimal decCost { get; set; }
        /// <summary>
        /// Sales order quantity of the product
        /// </summary>
        [Required]
        public decimal decOrderQty { get; set; }
        /// <summary>
        /// Unique sequence number of record in database. System default
        /// </summary>
        [Required]
        public long intAutoIncrementNo { get; set; }
        /// <summary>
        /// Refers to cash sales detail table
        /// </summary>
        [Required]
        public long intCSDetailsNo { get; set; }
        /// <summary>
        /// Required has no effect on a non-nullable long. An absent value deserializes to 0 and
        /// passes validation, so callers must check for 0 themselves if it matters.
        /// </summary>
        [Required]
        public long intCSNo { get; set; }
        /// <summary>
        /// Internal ID for each product, for example 36666. System default.
        /// </summary>
        [Required]
        public long intInvID { get; set; }
        /// <summary>
        /// Warehouse ID
        /// </summary>
        [Required]
        public long intWarehouseID { get; set; }
        /// <summary>
        /// Unique ID of the assembly item, for example  999666102025
        /// </summary>
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intAssmItemNo { get; set; }
    }
}
