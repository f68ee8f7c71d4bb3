/*
 * Maps one access-control row: a database-generated long key, required object and reference ids, a
 * one-character type and optional key text of up to fifty characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class Adm_AccessControlTbl
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intAccessID { get; set; }
        [Required]
        public long intObjectID { get; set; }
        [Required]
        public string blnHaveAR { get; set; }
        [Required]
        public long intRefID { get; set; }
        [Required]
        [MaxLength(1)]
        public string charType { get; set; }
        [MaxLength(50)]
        public string varKeys { get; set; }
    }
}
