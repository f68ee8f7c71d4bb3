/*
 * Pairs a required one-character status value with a required description of at most nine
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwSal_SOStatusTbl
    {
        [Required]
        [MaxLength(1)]
        public string varValue { get; set; }
        [Required]
        [MaxLength(9)]
        public string varDesc { get; set; }
    }
}
