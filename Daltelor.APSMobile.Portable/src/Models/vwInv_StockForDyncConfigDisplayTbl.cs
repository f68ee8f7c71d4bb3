/*
 * Pairs a display text and a value with an inventory ID, which is the only required field.
 */
using System.ComponentModel.DataAnnotations;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwInv_StockForDyncConfigDisplayTbl
    {
        [Required]
        public long intInvID { get; set; }
        public string varDisplay { get; set; }
        public string varValue { get; set; }
    }
}
