/*
 * Header counterpart of the item checking model, holding transaction ID, print count, current and
 * previous amounts, title and header message.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class TrxHeaderForARCheckingModel
    {
        public long intTrxID { get; set; }
        public int intPrintCount { get; set; }
        public decimal decAfterCalcAmt { get; set; }
        public decimal decPrevTrxAfterCalcAmt { get; set; }
        public string varTitle { get; set; }
        public string varHeaderARValidationMsg { get; set; }
    }
}
