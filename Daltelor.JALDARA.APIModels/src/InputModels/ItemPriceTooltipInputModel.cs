/*
 * Holds the IDs and ordered quantity sent for an item price tooltip lookup, as plain properties
 * with no change notification.
 */
namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemPriceTooltipInputModel
    {
        public long intInvID { get; set; }
        public long intCustID { get; set; }
        public long intSuppID { get; set; }
        public decimal decQtyOnOrder { get; set; }
    }
}
