/*
 * Plain holder for one priced item's fields: auto-properties with no base class and no logic.
 */
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemPriceToolTipOutputModel
    {
        public string varDesc { get; set; }
        public decimal decUnitPrice { get; set; }
        public string varKey { get; set; }
        public bool IsPriceVisible { get; set; }
        public long intMobileOrderNo { get; set; }
    }
}
