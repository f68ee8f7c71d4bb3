/*
 * Plain data holder for a stock item row, with no logic.
 */
namespace Daltelor.APSMobile.Portable.Models
{
    public class Inv_StockTbl
    {
        public int intInvID { get; set; }

        public string charItemCode { get; set; }

        public string varDesc { get; set; }

        public string varModel { get; set; }
    }
}
