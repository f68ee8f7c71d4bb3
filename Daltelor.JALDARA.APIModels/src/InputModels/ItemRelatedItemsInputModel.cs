/*
 * Holds four lookup codes for a related-items query, as plain properties with no change
 * notification.
 */
namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class ItemRelatedItemsInputModel
    {
        public string charItemCode { get; set; }
        public string charOEM { get; set; }
        public string varOENo { get; set; }
        public string charSuppItemCode { get; set; }
    }
}
