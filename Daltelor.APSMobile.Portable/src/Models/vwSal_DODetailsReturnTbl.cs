/*
 * Records the returned quantity for one delivery order detail number; the quantity may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwSal_DODetailsReturnTbl
    {
        [Required]
        public long intDODetailsNo { get; set; }
        public Nullable<decimal> decReturnQty { get; set; }
    }
}
