/*
 * Data holder for a stock image row. DataAnnotations mark its required fields and its
 * database-generated identity key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveInv_StockImageTbl
    {
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intImageId { get; set; }

        [Required]
        public long intInvID { get; set; }

        /// <summary>
        /// This is the only property not marked [Required], so it may be left null.
        /// </summary>
        public string varImage64Data { get; set; }

        [Required]
        public long intSeat { get; set; }
    }
}
