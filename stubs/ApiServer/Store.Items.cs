// The company-server stand-in of this project: the store's stock items (info, prices, quantities per
// warehouse, bill of materials, images, extra fields, stock movements), the PO basket, and what is
// worked out from them: quantities, the stock ledger and the item pictures (tiny PNGs made here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Newtonsoft.Json;

namespace ApiServer
{
    public partial class Store
    {
        public List<ItemRecord> Items { get; set; } = new List<ItemRecord>();

        /// <summary>Lines added to the PO basket (AddItemToPOB).</summary>
        public List<PobLineRecord> PobLines { get; set; } = new List<PobLineRecord>();

        /// <summary>The watermark put on stock photos (Company/GetWatermarkImageUrl), made on first use.</summary>
        [JsonIgnore]
        public byte[] WatermarkPng => _watermarkPng ?? (_watermarkPng = Png.Watermark());
        private byte[] _watermarkPng;

        public ItemRecord FindItem(long intInvID) => Items.FirstOrDefault(i => i.intInvID == intInvID);

        public ItemRecord FindItemByCode(string charItemCode) =>
            Items.FirstOrDefault(i => string.Equals(i.Info?.charItemCode, charItemCode, StringComparison.OrdinalIgnoreCase));

        /// <summary>The text of a drop-down option (SALESMAN_ALL, WAREHOUSE_ALL ...) by its value, or null.</summary>
        public string OptionText(string key, long value)
        {
            if (!ComboBoxOptions.TryGetValue(key, out var options)) return null;
            return options.FirstOrDefault(o => value > 0 && Convert.ToString(o.varValueField) == value.ToString())?.varDisplayField;
        }

        /// <summary>Quantity on hand of an item in all warehouses.</summary>
        public decimal QtyOnHand(ItemRecord item) => item.PriceQty?.WarehouseQty?.Sum(w => w.decQtyOnHand) ?? 0;

        public decimal QtyOnHand(string charItemCode)
        {
            var item = FindItemByCode(charItemCode);
            return item == null ? 0 : QtyOnHand(item);
        }

        /// <summary>
        /// The item's quantities per warehouse: on hand, faulty and returns as stored, on sales order
        /// from the open sales orders (booked to the main warehouse, 1, as the orders carry none) and
        /// on purchase order from the open purchase orders.
        /// </summary>
        public List<ItemWarehouseQtyOutputModel> WarehouseRows(ItemRecord item)
        {
            var rows = new List<ItemWarehouseQtyOutputModel>();
            foreach (var w in item.PriceQty?.WarehouseQty ?? new List<ItemWarehouseQtyOutputModel>())
            {
                rows.Add(new ItemWarehouseQtyOutputModel
                {
                    intInvID = item.intInvID,
                    charItemCode = item.Info.charItemCode,
                    intWarehouseID = w.intWarehouseID,
                    varWarehouseNm = OptionText("WAREHOUSE_ALL", w.intWarehouseID) ?? w.varWarehouseNm,
                    decQtyOnHand = w.decQtyOnHand,
                    decQtyOnFaulty = w.decQtyOnFaulty,
                    decQtyOnPendRtn = w.decQtyOnPendRtn,
                    decQtyOnPurRtn = w.decQtyOnPurRtn,
                    decQtyOnSO = w.intWarehouseID == MainWarehouseID ? SalesOrderLines(item.intInvID).Sum(l => l.decOSQty) : 0,
                    decQtyOnPO = PurchaseLines(item.intInvID).Where(l => l.Order.intWarehouseID == w.intWarehouseID).Sum(l => l.decOSQty),
                });
            }
            return rows;
        }

        /// <summary>The warehouse that documents without a warehouse of their own take stock from.</summary>
        public const long MainWarehouseID = 1;

        /// <summary>
        /// Every stock movement of an item, oldest first: its own (adjustments, transfers), goods
        /// received on purchase orders, and the sales (SalesLines: the seeded sales invoices, the
        /// store's delivery orders, cash sales and direct invoices not made from a delivery order).
        /// </summary>
        public List<StockMove> StockMoves(ItemRecord item)
        {
            var moves = new List<StockMove>();
            foreach (var m in item.Movements)
            {
                moves.Add(new StockMove
                {
                    dtTrxDate = m.dtTrxDate, intWarehouseID = m.intWarehouseID, intLedgerType = m.intLedgerType,
                    charType = m.charType, intTrxNo = m.intTrxNo, varTrxNo = m.varTrxNo, charRef = m.charRef ?? "",
                    varPartyNm = m.varPartyNm, decQty = m.decQty,
                });
            }
            foreach (var l in PurchaseLines(item.intInvID).Where(l => l.decDeliverQty > 0))
            {
                var supp = FindSupplier(l.Order.intSuppID);
                moves.Add(new StockMove
                {
                    dtTrxDate = l.Order.dtTrxDate.AddDays(3), intWarehouseID = l.Order.intWarehouseID, intLedgerType = 1,
                    charType = "GR", intTrxNo = l.Order.intPONo, varTrxNo = l.Order.varTrxNo.Replace("PO", "GR"),
                    charRef = supp?.Info.charRef ?? "", varPartyNm = supp?.Info.varSuppNm, decQty = l.decDeliverQty,
                });
            }
            foreach (var s in SalesLines(item.intInvID))
            {
                moves.Add(new StockMove
                {
                    dtTrxDate = s.dtTrxDate, intWarehouseID = s.intWarehouseID, intLedgerType = 2,
                    charType = s.charType, intTrxNo = s.intTrxNo, varTrxNo = s.varTrxNo,
                    charRef = s.charRef ?? "", varPartyNm = s.varCustNm, decQty = -s.decQty,
                });
            }
            return moves.OrderBy(m => m.dtTrxDate).ToList();
        }

        /// <summary>
        /// A new image of an item from the app (AddStockImage): the bytes are kept and served at
        /// /images/{intImageID}.png. A post without a link is the item's new thumbnail instead.
        /// </summary>
        public ItemImagesOutputModel AddImage(ItemRecord item, ItemImagesOutputModel posted)
        {
            if (string.IsNullOrWhiteSpace(posted.varImgUrl))
            {
                item.Thumbnail = posted.imageByte;
                return null;
            }
            long id = Items.SelectMany(i => i.Images).Select(i => i.intImageID).DefaultIfEmpty(500).Max() + 1;
            var image = new ItemImagesOutputModel { intImageID = id, intInvID = item.intInvID, imageByte = posted.imageByte };
            item.Images.Add(image);
            ApiServerApp.OpenPaths.Add(ImagePath(image));
            return image;
        }

        public static string ImagePath(ItemImagesOutputModel image) => "/images/" + image.intImageID + ".png";

        public static string ThumbnailPath(ItemRecord item) => "/images/thumb/" + item.intInvID + ".png";

        /// <summary>The picture of a stored image: its bytes, or a tiny PNG made from its number.</summary>
        public byte[] ImageBytes(ItemImagesOutputModel image)
        {
            if (image.imageByte == null || image.imageByte.Length == 0)
                image.imageByte = Png.Picture(image.intImageID);
            return image.imageByte;
        }

        /// <summary>
        /// Fills what the seed leaves out: item IDs inside the models and the open paths of the
        /// pictures (the app loads them without a login token).
        /// </summary>
        public void PrepareItems()
        {
            foreach (var item in Items)
            {
                item.Info.intInvID = item.intInvID;
                foreach (var image in item.Images)
                {
                    image.intInvID = item.intInvID;
                    ApiServerApp.OpenPaths.Add(ImagePath(image));
                }
                ApiServerApp.OpenPaths.Add(ThumbnailPath(item));
            }
            ApiServerApp.OpenPaths.Add("/images/watermark.png");
        }
    }

    /// <summary>
    /// A stock item with its prices and quantities (PriceQty, whose WarehouseQty holds the
    /// quantities per warehouse), bill of materials, images and extra fields, in the app's own models.
    /// </summary>
    public class ItemRecord
    {
        public long intInvID { get; set; }
        public ItemInfoOutputModel Info { get; set; }

        /// <summary>List price, minimum and maximum price, costs, the five selling prices with their
        /// minimum quantities, the order level and the quantities per warehouse.</summary>
        public ItemAllPriceQtyOutputModel PriceQty { get; set; }

        /// <summary>Components: charItemCode and decOrderQty; the rest is taken from the component item.</summary>
        public List<ItemBOMOutputModel> BOM { get; set; } = new List<ItemBOMOutputModel>();

        /// <summary>Images: intImageID (and imageByte once the app sent one; else a PNG is made).</summary>
        public List<ItemImagesOutputModel> Images { get; set; } = new List<ItemImagesOutputModel>();

        public List<ExtraFieldModel> Extra { get; set; } = new List<ExtraFieldModel>();

        /// <summary>Stock movements of its own (adjustments, transfers); sales and receipts come from the documents.</summary>
        public List<StockMovementRecord> Movements { get; set; } = new List<StockMovementRecord>();

        public long intBrandID { get; set; }
        public long intGrpID { get; set; }
        public long intItemTypeID { get; set; }
        public long intStockUnitID { get; set; }
        public long intGSTGrpID { get; set; }
        public decimal decGSTRate { get; set; }
        public string charCurrCode { get; set; } = "MYR";
        public bool blnIsPromo { get; set; }

        /// <summary>The small picture the listing shows, as the app last sent it (else the first image).</summary>
        [JsonIgnore]
        public byte[] Thumbnail { get; set; }
    }

    /// <summary>A stock movement kept with the item (dated intDaysAgo days before today).</summary>
    public class StockMovementRecord
    {
        public int intDaysAgo { get; set; }
        public long intWarehouseID { get; set; }
        /// <summary>STOCKLEDGERFILTERTYPE_ALL value: 1 stock in, 2 stock out, 3 adjustment, 4 transfer.</summary>
        public long intLedgerType { get; set; }
        public string charType { get; set; }
        public long intTrxNo { get; set; }
        public string varTrxNo { get; set; }
        public string charRef { get; set; }
        public string varPartyNm { get; set; }
        /// <summary>Positive in, negative out.</summary>
        public decimal decQty { get; set; }

        [JsonIgnore]
        public DateTime dtTrxDate => SeedDate.DaysAgo(intDaysAgo);
    }

    /// <summary>One movement in an item's stock ledger, worked out from the store.</summary>
    public class StockMove
    {
        public DateTime dtTrxDate { get; set; }
        public long intWarehouseID { get; set; }
        public long intLedgerType { get; set; }
        public string charType { get; set; }
        public long intTrxNo { get; set; }
        public string varTrxNo { get; set; }
        public string charRef { get; set; }
        public string varPartyNm { get; set; }
        public decimal decQty { get; set; }
    }

    /// <summary>A line in the PO basket.</summary>
    public class PobLineRecord
    {
        public long intPOBLineNo { get; set; }
        public long intInvID { get; set; }
        public string charItemCode { get; set; }
        public decimal decQty { get; set; }
        public string varRemarks { get; set; }
        public string charUserID { get; set; }
        public DateTime dtAdded { get; set; }
    }

    /// <summary>Tiny PNG pictures: the item images of the seed and the watermark.</summary>
    public static class Png
    {
        private static readonly byte[][] Colours =
        {
            new byte[] { 0x2E, 0x6F, 0xB5 }, new byte[] { 0xC0, 0x39, 0x2B }, new byte[] { 0x27, 0xAE, 0x60 },
            new byte[] { 0xE6, 0x7E, 0x22 }, new byte[] { 0x8E, 0x44, 0xAD }, new byte[] { 0x16, 0xA0, 0x85 },
        };

        /// <summary>A 96x96 picture: a coloured tile (colour by number) with a light ring, like a part photo.</summary>
        public static byte[] Picture(long number)
        {
            byte[] c = Colours[(int)(Math.Abs(number) % Colours.Length)];
            const int size = 96;
            var rgba = new byte[size * size * 4];
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    double d = Math.Sqrt((x - 47.5) * (x - 47.5) + (y - 47.5) * (y - 47.5));
                    bool ring = d > 22 && d < 34;
                    int i = (y * size + x) * 4;
                    rgba[i] = ring ? (byte)0xF0 : c[0];
                    rgba[i + 1] = ring ? (byte)0xF0 : c[1];
                    rgba[i + 2] = ring ? (byte)0xF0 : c[2];
                    rgba[i + 3] = 0xFF;
                }
            }
            return Encode(size, size, rgba);
        }

        /// <summary>A 64x64 see-through picture with a faint white cross, laid over photos.</summary>
        public static byte[] Watermark()
        {
            const int size = 64;
            var rgba = new byte[size * size * 4];
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    int i = (y * size + x) * 4;
                    bool mark = Math.Abs(x - y) < 4 || Math.Abs(x + y - size + 1) < 4;
                    rgba[i] = rgba[i + 1] = rgba[i + 2] = 0xFF;
                    rgba[i + 3] = mark ? (byte)0x60 : (byte)0x00;
                }
            }
            return Encode(size, size, rgba);
        }

        /// <summary>The PNG file of an RGBA picture (no filtering, one zlib stream).</summary>
        public static byte[] Encode(int width, int height, byte[] rgba)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                raw.Write(rgba, y * width * 4, width * 4);
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
                z.Write(raw.ToArray(), 0, (int)raw.Length);

            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;  // bits per channel
            header[9] = 6;  // RGBA

            var file = new MemoryStream();
            file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            Chunk(file, "IHDR", header);
            Chunk(file, "IDAT", packed.ToArray());
            Chunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        /// <summary>The content type of picture bytes the app sent (JPEG from the camera) or made here.</summary>
        public static string ContentType(byte[] bytes)
        {
            if (bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8) return "image/jpeg";
            return "image/png";
        }

        private static void Chunk(Stream file, string type, byte[] data)
        {
            var length = new byte[4];
            WriteInt(length, 0, data.Length);
            file.Write(length, 0, 4);
            var typed = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) typed[i] = (byte)type[i];
            Array.Copy(data, 0, typed, 4, data.Length);
            file.Write(typed, 0, typed.Length);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(typed));
            file.Write(crc, 0, 4);
        }

        private static void WriteInt(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
