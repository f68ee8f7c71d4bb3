/*
 * Holds one inventory purchase-history row with supplier, currency, tax and amount figures, and it
 * stores the transaction and supplier-DO dates as strings. Two read-only properties parse those
 * strings into DateTime values again on every read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Daltelor.APSMobile.Portable.Models
{
    public class vwInv_PurHistoryTbl
    {


        /// <summary>
        /// The four after-discount amounts are nullable and stored as given, and none of them is
        /// computed here from decUnitPrice, decOrderQty or decTaxRate.
        /// </summary>
        public decimal? decAfterDiscAmt { get; set; }

        public decimal? decAfterDiscSalTaxAmt { get; set; }

        public decimal? decAfterDiscSalTaxDutyAmt { get; set; }

        public decimal? decAfterDiscSalTaxDutyShipAmt { get; set; }

        public long? intTrxNo { get; set; }

        public long? intWareHouseID { get; set; }

        [MaxLength(1)]
        [Required]
        public string charCheck { get; set; }

        [MaxLength(1)]
        [Required]
        public string charColor { get; set; }

        [MaxLength(100)]
        [Required]
        public string charSuppDO { get; set; }

        [MaxLength(3)]
        [Required]
        public string varTrxType { get; set; }

        [MaxLength(30)]
        [Required]
        public string charRef { get; set; }

        /// <summary>
        /// Unlike most strings here, varPOTrxNo and varGSTCode are not Required, so null or empty
        /// values pass validation.
        /// </summary>
        [MaxLength(300)]
        public string varPOTrxNo { get; set; }

        [MaxLength(300)]
        [Required]
        public string varTrxNo { get; set; }

        [MaxLength(50)]
        public string varGSTCode { get; set; }

        [MaxLength(50)]
        [Required]
        public string charCurrCode { get; set; }

        [MaxLength(50)]
        [Required]
        public string charItemCode { get; set; }

        [MaxLength(50)]
        [Required]
        public string varSuppShortNm { get; set; }

        [MaxLength(500)]
        [Required]
        public string varRemarks { get; set; }

        [MaxLength(70)]
        [Required]
        public string varSuppNm { get; set; }

        [Required]
        public decimal decCurrRate { get; set; }

        [Required]
        public decimal decOrderQty { get; set; }

        [Required]
        public decimal decTaxRate { get; set; }

        [Required]
        public decimal decUnitPrice { get; set; }

        /// <summary>
        /// Dates are held as text, and Required only checks that the text is non-empty, not that it
        /// parses.
        /// </summary>
        [Required]
        public string dtSuppDODate { get; set; }

        [Required]
        public string dtTrxDate { get; set; }
        /// <summary>
        /// The getter parses dtSuppDODate with DateTime.TryParse under the current culture and
        /// ignores the boolean result. Null, empty or unparseable text therefore yields
        /// DateTime.MinValue rather than an error, and a day-month string may be read differently
        /// under another culture.
        /// </summary>
        public DateTime dtSuppDODateReal
        {
            get
            {
                var retVal = new DateTime();
                DateTime.TryParse(dtSuppDODate, out retVal);
                return retVal;
            }
        }
        /// <summary>
        /// dtTrxDate goes through the same parse, with the same DateTime.MinValue fallback on bad
        /// input.
        /// </summary>
        public DateTime dtTrxDateReal
        {
            get
            {
                var retVal = new DateTime();
                DateTime.TryParse(dtTrxDate, out retVal);
                return retVal;
            }
        }
        [Required]
        public long intCurrID { get; set; }

        [Required]
        public long intInvID { get; set; }

        [Required]
        public long intRefDetailNo { get; set; }

        [Required]
        public long intSuppID { get; set; }

    }
}
