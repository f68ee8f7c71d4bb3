/*
 * Plain data holder of six auto-properties that does not derive from BindableBase, so its values
 * are stored directly with no SetProperty call.
 */
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemBOMOutputModel
    {
        public string charItemCode { get; set; }

        public string varDesc { get; set; }

        public string varModel { get; set; }

        public string varBrandNm { get; set; }

        public decimal decOrderQty { get; set; }

        public decimal decQtyOnHand { get; set; }
    }
}
