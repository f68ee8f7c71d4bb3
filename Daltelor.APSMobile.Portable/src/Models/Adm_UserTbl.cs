/*
 * Holds one user row as plain properties for annotation-driven validation and mapping: an identity
 * key, a rowversion, two database-computed values, and a long list of required profile, contact,
 * login and organisation fields. Every Required string must be non-empty and not whitespace to
 * pass validation, and MaxLength caps each at its stated number of characters. One-character codes
 * such as gender, status and type therefore allow exactly one.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class Adm_UserTbl
    {
        /// <summary>
        /// Not Required and a value type, so an unset date stays at DateTime.MinValue.
        /// </summary>
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        /// <summary>
        /// Computed by the database and read back after saves, so values assigned here are not
        /// written.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public int BitIsDelete { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long? intTimeStamp { get; set; }
        /// <summary>
        /// The database assigns this key on insert.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intUserID { get; set; }
        [Required]
        [MaxLength(1)]
        public string charGender { get; set; }
        [Required]
        [MaxLength(1)]
        public string charStatus { get; set; }
        [Required]
        [MaxLength(1)]
        public string charType { get; set; }
        [Required]
        [MaxLength(10)]
        public string charDBPassword { get; set; }
        [Required]
        [MaxLength(10)]
        public string charExt { get; set; }
        [Required]
        [MaxLength(100)]
        public string charHomePhone { get; set; }
        [Required]
        [MaxLength(100)]
        public string charMobilePhone { get; set; }
        [Required]
        [MaxLength(100)]
        public string charOfficePhone { get; set; }
        [Required]
        [MaxLength(100)]
        public string varAddr1 { get; set; }
        [Required]
        [MaxLength(100)]
        public string varAddr2 { get; set; }
        [Required]
        [MaxLength(100)]
        public string varAddr3 { get; set; }
        [Required]
        [MaxLength(100)]
        public string varUserNm { get; set; }
        [Required]
        [MaxLength(1000)]
        public string varUserSettingJson { get; set; }
        [Required]
        [MaxLength(15)]
        public string charSuperior { get; set; }
        [Required]
        [MaxLength(150)]
        public string charUserID { get; set; }
        [Required]
        [MaxLength(200)]
        public string varLoginToken { get; set; }
        [Required]
        [MaxLength(300)]
        public string charEmail { get; set; }
        [Required]
        [MaxLength(3000)]
        public string varFingerPrint { get; set; }
        [Required]
        [MaxLength(4000)]
        public string varDocumentPath { get; set; }
        /// <summary>
        /// Flag held as text of up to five characters rather than a bool, so its values are
        /// strings.
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string blnDisableAddDevice { get; set; }
        [Required]
        [MaxLength(5)]
        public string blnIsDelete { get; set; }
        [Required]
        [MaxLength(50)]
        public string charICNo { get; set; }
        [Required]
        [MaxLength(50)]
        public string varCRNo { get; set; }
        [Required]
        [MaxLength(500)]
        public string charPostCode { get; set; }
        [Required]
        [MaxLength(500)]
        public string varCardNo { get; set; }
        [Required]
        [MaxLength(500)]
        public string varCity { get; set; }
        [Required]
        [MaxLength(500)]
        public string varRememberMeToken { get; set; }
        [Required]
        [MaxLength(500)]
        public string varResetPasswordToken { get; set; }
        [Required]
        [MaxLength(8000)]
        public string charPassword { get; set; }
        /// <summary>
        /// Required cannot fail on a non-nullable DateTime, so an unset value passes validation as
        /// DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime dtDeleteDate { get; set; }
        [Required]
        public DateTime dtJoin { get; set; }
        /// <summary>
        /// Required rejects only a null array; an empty array passes.
        /// </summary>
        [Required]
        public Byte[] imgUserImage { get; set; }
        [Required]
        public long intAccessGrpID { get; set; }
        [Required]
        public long intAutoIncrementNo { get; set; }
        [Required]
        public long intCompanyCode { get; set; }
        [Required]
        public long intCountryID { get; set; }
        [Required]
        public long intCreatedBy { get; set; }
        [Required]
        public long intDepartmentCode { get; set; }
        [Required]
        public long intDesignationCode { get; set; }
        [Required]
        public long intDGVGrpID { get; set; }
        [Required]
        public long intJobGrade { get; set; }
        [Required]
        public long intMaritalStatusID { get; set; }
        [Required]
        public long intModifyBy { get; set; }
        [Required]
        public long intStateID { get; set; }
        [Required]
        public long intWarehouseID { get; set; }
        /// <summary>
        /// Rowversion token that Entity Framework checks on update, so a save fails if the row
        /// changed after it was read.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
    }
}
