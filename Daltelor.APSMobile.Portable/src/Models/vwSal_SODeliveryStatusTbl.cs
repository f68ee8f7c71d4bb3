/*
 * Pairs a required status value of up to seven characters with a required description of up to
 * seventeen.
 */
using System.ComponentModel.DataAnnotations;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwSal_SODeliveryStatusTbl
    {
        [Required]
        [MaxLength(7)]
        public string varValue { get; set; }
        [Required]
        [MaxLength(17)]
        public string varDesc { get; set; }
    }
}
