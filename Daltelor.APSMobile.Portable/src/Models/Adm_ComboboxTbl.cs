/*
 * Holds one combobox configuration row as plain properties with annotation-declared keys and
 * lengths. The database fills the identity key and the rowversion. The table, field, column,
 * extra-row and filter strings are required and capped at their stated lengths, while the audit
 * dates and names are optional.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class Adm_ComboboxTbl
    {
        public Boolean bitIsDelete { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intCmbID { get; set; }
        [Required]
        [MaxLength(100)]
        public string varCmbKey { get; set; }
        [Required]
        [MaxLength(100)]
        public string varDisplayField { get; set; }
        [Required]
        [MaxLength(100)]
        public string varTableNm { get; set; }
        [Required]
        [MaxLength(100)]
        public string varValueField { get; set; }
        [Required]
        [MaxLength(1000)]
        public string varAdtnColumn { get; set; }
        [MaxLength(50)]
        public string varCreatedBy { get; set; }
        [MaxLength(50)]
        public string varModifyBy { get; set; }
        [Required]
        public string varExtraRow { get; set; }
        [Required]
        public string varFilter { get; set; }
        /// <summary>
        /// Rowversion concurrency token: Entity Framework puts it in the update's WHERE clause, so
        /// a save fails if the row changed after it was read.
        /// </summary>
        [Timestamp]
        public byte[] tsTimestamp { get; set; }
    }
}
