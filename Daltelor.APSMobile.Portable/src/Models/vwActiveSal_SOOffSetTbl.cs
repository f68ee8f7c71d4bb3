/*
 * Holds one sales-order offset row that pairs an inventory ID with a quantity, plus two deletion
 * flags and two timestamp fields, one of them marked as a row-version concurrency column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveSal_SOOffSetTbl
    {

        public int BitIsDelete { get; set; }

        public long? intTimeStamp { get; set; }

        [MaxLength(5)]
        [Required]
        public string blnIsDelete { get; set; }

        [Required]
        public decimal decQtySO { get; set; }

        [Required]
        public long intAutoIncrementNo { get; set; }

        [Required]
        public long intInvID { get; set; }

        [Timestamp]
        public byte[] tsTimeStamp { get; set; }


    }
}
