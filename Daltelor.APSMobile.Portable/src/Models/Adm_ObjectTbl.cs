/*
 * Holds one menu object row as plain properties for annotation-driven mapping: menu and parent
 * names, tooltip, image, link, DLL, URL rewrite and parameter strings, window and ribbon settings,
 * order and hot key, plus audit fields. Apart from the key, the two dates, the rowversion and the
 * two computed values, every member is Required, so each string must be non-empty and within its
 * MaxLength. The database supplies the identity key and the computed values, and the rowversion
 * guards concurrent updates.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class Adm_ObjectTbl
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intObjectID { get; set; }
        [Required]
        [MaxLength(100)]
        public string varMenuNm { get; set; }
        [Required]
        [MaxLength(500)]
        public string varToolTipDesc { get; set; }
        [Required]
        [MaxLength(200)]
        public string varRemarks { get; set; }
        [Required]
        public long intMenuType { get; set; }
        [Required]
        public long intObjectRibbonMenuType { get; set; }
        [Required]
        public long intObjectRibbonItemSize { get; set; }
        [Required]
        [MaxLength(100)]
        public string varMenuParentNm { get; set; }
        [Required]
        public long intMenuParentID { get; set; }
        [Required]
        public long intSeat { get; set; }
        [Required]
        [MaxLength(255)]
        public string varImage { get; set; }
        [Required]
        [MaxLength(255)]
        public string varLink { get; set; }
        [Required]
        [MaxLength(255)]
        public string varDLL { get; set; }
        [Required]
        [MaxLength(255)]
        public string varURLRewrite { get; set; }
        [Required]
        [MaxLength(255)]
        public string varParameter { get; set; }
        [Required]
        [MaxLength(10)]
        public string charType { get; set; }
        [Required]
        public long intOrder { get; set; }
        [Required]
        [MaxLength(30)]
        public string charHotKey { get; set; }
        [Required]
        [MaxLength(10)]
        public string charCallMethod { get; set; }
        [Required]
        public long intWindowState { get; set; }
        [Required]
        public long intWindowType { get; set; }
        [Required]
        [MaxLength(50)]
        public string varKeys { get; set; }
        [Required]
        public string blnIsDelete { get; set; }
        /// <summary>
        /// Rowversion token that Entity Framework checks on update, so a save fails if the row
        /// changed after it was read.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
        /// <summary>
        /// Computed by the database and read back after saves. It is nullable because an instance
        /// that has not been saved holds no value.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long? intTimeStamp { get; set; }
        [Required]
        public long intAutoIncrementNo { get; set; }
        [Required]
        public long intModifyBy { get; set; }
        /// <summary>
        /// Not Required and a value type, so an unset date stays at DateTime.MinValue.
        /// </summary>
        public DateTime dtModifyDate { get; set; }
        [Required]
        public long intCreatedBy { get; set; }
        public DateTime dtCreatedDate { get; set; }
        [Required]
        public string varPCNm { get; set; }
        /// <summary>
        /// Database-computed int kept alongside the text blnIsDelete, so assigning it does not
        /// write to the table.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public int BitIsDelete { get; set; }
    }
}
