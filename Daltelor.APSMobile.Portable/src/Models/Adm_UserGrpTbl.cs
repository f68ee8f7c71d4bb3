/*
 * Holds one user-group row as plain properties: a database-generated key, required name and
 * description, one-character group flags, a manager group id and audit fields. A rowversion guards
 * concurrent updates, and two database-computed values are read back rather than written.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class Adm_UserGrpTbl
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intGrpID { get; set; }
        [Required]
        [MaxLength(50)]
        public string charGrpNm { get; set; }
        [Required]
        [MaxLength(255)]
        public string varGrpDesc { get; set; }
        /// <summary>
        /// Required plus MaxLength(1) means exactly one non-whitespace character.
        /// </summary>
        [Required]
        [MaxLength(1)]
        public string charInvGrp { get; set; }
        [Required]
        public long intMgrGrpID { get; set; }
        [Required]
        [MaxLength(1)]
        public string charGrpType { get; set; }
        [Required]
        public long intModifyBy { get; set; }
        public DateTime dtModifyDate { get; set; }
        [Required]
        public long intCreatedBy { get; set; }
        public DateTime dtCreatedDate { get; set; }
        [Required]
        public string blnIsDelete { get; set; }
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
        /// <summary>
        /// Nullable because the database computes it and an unsaved instance has none.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long? intTimeStamp { get; set; }
        [Required]
        public long intAutoIncrementNo { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public int BitIsDelete { get; set; }
    }
}
