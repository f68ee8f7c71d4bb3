using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Daltelor.APSMobile.Portable.Models
{
    /// <summary>
    /// Warehouse table
    /// </summary>
    public class vwActiveInv_WareHouseTbl
    {
        /// <summary>
        /// Integer deletion flag that sits alongside the string blnIsDelete. The two have different
        /// types and nothing here keeps them in step. It carries no attributes, so any int passes
        /// validation.
        /// </summary>
        public int BitIsDelete { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        /// <summary>
        /// Nullable long with no attributes, separate from the byte[] tsTimeStamp concurrency
        /// token.
        /// </summary>
        public long? intTimeStamp { get; set; }
        /// <summary>
        /// Warehouse PostCode or Zip Code.
        /// </summary>
        [Required]
        [MaxLength(10)]
        public string charPostCode { get; set; }
        /// <summary>
        /// Warehouse Office Phone No.
        /// </summary>
        [MaxLength(100)]
        public string varOfficePhone { get; set; }
        /// <summary>
        /// Warehouse Address Line1
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varAddr1 { get; set; }
        /// <summary>
        /// Warehouse Address Line2
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varAddr2 { get; set; }
        /// <summary>
        /// Warehouse Address Line3
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varAddr3 { get; set; }
        /// <summary>
        /// Warehouse Description
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varWarehouseDesc { get; set; }
        /// <summary>
        /// True/False alert if current transaction is under default warehouse
        /// </summary>
        [MaxLength(5)]
        public string blnIsDefault { get; set; }
        /// <summary>
        /// True/False if the warehouse is marked for Deletion
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string blnIsDelete { get; set; }
        /// <summary>
        /// charWarehouse field in inventory stock table (old)
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varWarehouseFieldNm { get; set; }
        /// <summary>
        /// Warehouse Description
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varWarehouseNm { get; set; }
        /// <summary>
        /// varWarehouseQtyOnSOFieldNm field in inventory stock table (old)
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varWarehouseQtyOnSOFieldNm { get; set; }
        /// <summary>
        /// Warehouse city name
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varCity { get; set; }
        /// <summary>
        /// Unique sequence number of record in database. System default
        /// </summary>
        [Required]
        public long intAutoIncrementNo { get; set; }
        /// <summary>
        /// Warehouse country ID. Queries country table for GUI purposes
        /// </summary>
        [Required]
        public long intCountryID { get; set; }
        /// <summary>
        /// Warehouse creator's ID
        /// </summary>
        [Required]
        public long intCreatedBy { get; set; }
        /// <summary>
        /// Required on a non-nullable long always passes validation, because the value can never be
        /// null. A missing value arrives as 0 and is not caught by this attribute.
        /// </summary>
        [Required]
        public long intModifyBy { get; set; }
        /// <summary>
        /// Defines the 'priority' of the warehouse
        /// </summary>
        [Required]
        public long intRoutingSequence { get; set; }
        /// <summary>
        /// Warehouse state ID
        /// </summary>
        [Required]
        public long intStateID { get; set; }
        /// <summary>
        /// Unique ID of the warehouse, for example 11
        /// </summary>
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intWarehouseID { get; set; }
        /// <summary>
        /// Row version used as an optimistic concurrency token. Keep the bytes as received so that
        /// a concurrent change to the warehouse is detected on update.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
    }
}
