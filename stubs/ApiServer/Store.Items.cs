// The company-server stand-in of this project: the store's stock items (filled by a later issue).
using System.Collections.Generic;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        public List<ItemRecord> Items { get; set; } = new List<ItemRecord>();
    }

    /// <summary>
    /// A stock item with its prices and quantities (PriceQty, whose WarehouseQty holds the
    /// quantities per warehouse), bill of materials, images and extra fields, in the app's own models.
    /// </summary>
    public class ItemRecord
    {
        public long intInvID { get; set; }
        public ItemInfoOutputModel Info { get; set; }
        public ItemPriceQtyOutputModel PriceQty { get; set; }
        public List<ItemBOMOutputModel> BOM { get; set; } = new List<ItemBOMOutputModel>();
        public List<ItemImagesOutputModel> Images { get; set; } = new List<ItemImagesOutputModel>();
        public List<ExtraFieldModel> Extra { get; set; } = new List<ExtraFieldModel>();
    }
}
