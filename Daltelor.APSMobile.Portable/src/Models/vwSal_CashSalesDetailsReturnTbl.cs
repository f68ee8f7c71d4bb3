/*
 * Records the returned quantity for one cash sales detail number; the quantity may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwSal_CashSalesDetailsReturnTbl
    {
        [Required]
        public long intCSDetailsNo { get; set; }
        public Nullable<decimal> decReturnQty { get; set; }
    }
}
