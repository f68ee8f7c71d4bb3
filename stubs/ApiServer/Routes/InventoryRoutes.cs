// The company-server stand-in of this project: stock items (listing, details, prices and quantities,
// BOM, related items, sales and purchase history, back orders, stock ledger, price tooltip, PO
// basket), their images and the pictures the stand-in serves itself (/images/...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static ApiServer.Routes.RouteHelpers;

namespace ApiServer.Routes
{
    public static class InventoryRoutes
    {
        public static void Map(WebApplication app, Store store)
        {
            // POST api/v1.0/Inventory/GetInventoryListing: one page of the items that match the
            // keywords (any of the words, in code, descriptions, model, brand, OE number, group ...)
            // and every filter (contains), by item code; the first row carries the total.
            app.MapPost("api/v1.0/Inventory/GetInventoryListing", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<InventoryListingInputModel>(ctx.Request) ?? new InventoryListingInputModel();
                var user = ApiServerApp.CurrentUser(ctx);
                lock (store.Lock)
                {
                    string[] words = (input.varKeywords ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var found = store.Items
                        .Where(i => words.Length == 0 || words.Any(w => Has(Keywords(i), w)))
                        .Where(i => Has(i.Info.charItemCode, input.charItemCode)
                                 && Has(i.Info.varDesc + " " + i.Info.varLongDesc, input.varDesc)
                                 && Has(i.Info.varModel + " " + i.Info.varLongModel, input.varModel)
                                 && Has(i.Info.varCategory, input.varCategoryNm)
                                 && Has(i.Info.varGrpNm, input.varGrpNm)
                                 && Has(i.Info.varBrandNm, input.varBrandNm)
                                 && Has(i.Info.varItemTypeNm, input.varItemTypeNm))
                        .OrderBy(i => i.Info.charItemCode)
                        .ToList();

                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage)
                        .Select(i => ListingRow(store, i, user, BaseUrl(ctx.Request)))
                        .ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return Json.Reply(rows);
                }
            });

            // GET api/v1.0/Inventory/GetItemInfo/{intInvID}: the item's details as stored.
            app.MapGet("api/v1.0/Inventory/GetItemInfo/{intInvID:long}", (long intInvID) =>
            {
                lock (store.Lock)
                {
                    var item = store.FindItem(intInvID);
                    return item == null ? NoItem(intInvID) : Json.Reply(item.Info);
                }
            });

            // GET api/v1.0/Inventory/GetItemImages/{intInvID}: the item's images, each with the
            // address the stand-in serves it at.
            app.MapGet("api/v1.0/Inventory/GetItemImages/{intInvID:long}", (long intInvID, HttpContext ctx) =>
            {
                lock (store.Lock)
                {
                    var item = store.FindItem(intInvID);
                    if (item == null) return NoItem(intInvID);
                    string baseUrl = BaseUrl(ctx.Request);
                    return Json.Reply(item.Images.Select(i => new ItemImagesOutputModel
                    {
                        intImageID = i.intImageID,
                        intInvID = item.intInvID,
                        varImgUrl = baseUrl + Store.ImagePath(i),
                    }).ToList());
                }
            });

            // GET api/v1.0/Inventory/GetItemPriceQty/{intInvID}: prices as the user's rights let
            // them be seen (else "N/A" or the coded text), quantities per warehouse and in total,
            // and the quantities sold in each of the last twelve months.
            app.MapGet("api/v1.0/Inventory/GetItemPriceQty/{intInvID:long}", (long intInvID, HttpContext ctx) =>
            {
                var user = ApiServerApp.CurrentUser(ctx);
                lock (store.Lock)
                {
                    var item = store.FindItem(intInvID);
                    return item == null ? NoItem(intInvID) : Json.Reply(PriceQty(store, item, user));
                }
            });

            // GET api/v1.0/Inventory/GetItemBOM/{intInvID}: the components, each with its own
            // description and quantity on hand.
            app.MapGet("api/v1.0/Inventory/GetItemBOM/{intInvID:long}", (long intInvID) =>
            {
                lock (store.Lock)
                {
                    var item = store.FindItem(intInvID);
                    if (item == null) return NoItem(intInvID);
                    return Json.Reply(item.BOM.Select(b =>
                    {
                        var part = store.FindItemByCode(b.charItemCode);
                        return new ItemBOMOutputModel
                        {
                            charItemCode = b.charItemCode,
                            varDesc = part?.Info.varDesc ?? b.varDesc,
                            varModel = part?.Info.varModel ?? b.varModel,
                            varBrandNm = part?.Info.varBrandNm ?? b.varBrandNm,
                            decOrderQty = b.decOrderQty,
                            decQtyOnHand = part == null ? 0 : store.QtyOnHand(part),
                        };
                    }).ToList());
                }
            });

            // GET api/v1.0/Inventory/GetItemExtraInfo/{intInvID}: the item's extra fields.
            app.MapGet("api/v1.0/Inventory/GetItemExtraInfo/{intInvID:long}", (long intInvID) =>
            {
                lock (store.Lock)
                {
                    var item = store.FindItem(intInvID);
                    return item == null ? NoItem(intInvID) : Json.Reply(item.Extra);
                }
            });

            // POST api/v1.0/Inventory/GetRelatedItems/: other items that share the OE numbers, the
            // OEM code or the supplier's item code, or that name the item code (as the app's
            // offline search does).
            app.MapPost("api/v1.0/Inventory/GetRelatedItems", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<ItemRelatedItemsInputModel>(request) ?? new ItemRelatedItemsInputModel();
                lock (store.Lock)
                {
                    var oeNos = Split(input.varOENo);
                    var suppCodes = Split(input.charSuppItemCode);
                    string code = (input.charItemCode ?? "").Trim();
                    string oem = (input.charOEM ?? "").Trim();
                    var related = store.Items
                        .Where(i => !string.Equals(i.Info.charItemCode, code, StringComparison.OrdinalIgnoreCase))
                        .Where(i => (code != "" && (Has(i.Info.varOENo, code) || Has(i.Info.charOEM, code)))
                                 || (oem != "" && Has(i.Info.charOEM, oem))
                                 || oeNos.Any(o => Has(i.Info.varOENo, o) || Has(i.Info.charItemCode, o))
                                 || suppCodes.Any(s => Has(i.Info.charSuppItemCode, s)))
                        .OrderBy(i => i.Info.charItemCode)
                        .Select(i => new ItemRelatedItemsOutputModel
                        {
                            charItemCode = i.Info.charItemCode,
                            varDesc = i.Info.varDesc,
                            varModel = i.Info.varModel,
                            varBrandNm = i.Info.varBrandNm,
                            decListPrice = i.PriceQty?.decListPrice ?? 0,
                            decQtyOnHand = store.QtyOnHand(i),
                        })
                        .ToList();
                    return Json.Reply(related);
                }
            });

            // POST api/v1.0/Inventory/GetItemSalesHistory: one page of the item's sales in the
            // period (invoices, delivery orders, cash sales), newest first, by customer, salesman
            // and warehouse when given.
            app.MapPost("api/v1.0/Inventory/GetItemSalesHistory", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<ItemSalesHistoryInputModel>(request) ?? new ItemSalesHistoryInputModel();
                lock (store.Lock)
                {
                    var found = store.SalesLines(input.intInvID)
                        .Where(l => InPeriod(l.dtTrxDate, input.dtPeriodFrom, input.dtPeriodTo))
                        .Where(l => input.intCustID <= 0 || l.intCustID == input.intCustID)
                        .Where(l => input.intSalManID <= 0 || l.intSalManID == input.intSalManID)
                        .Where(l => input.intWarehouseID <= 0 || l.intWarehouseID == input.intWarehouseID)
                        .ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(l => new ItemSalesHistoryOutputModel
                    {
                        varTrxNo = l.varTrxNo,
                        varCustNm = l.varCustNm,
                        varCustShortNm = l.varCustShortNm,
                        charRef = l.charRef,
                        charCurrCode = l.charCurrCode,
                        decOrderQty = l.decQty,
                        decUnitPrice = l.decUnitPrice,
                        dtTrxDate = l.dtTrxDate,
                        varTrxDate = l.dtTrxDate.ToString("yyyy-MM-dd"),
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return Json.Reply(rows);
                }
            });

            // POST api/v1.0/Inventory/GetItemSalesBackOrder: one page of the item's sales-order
            // lines in the period, still open (or of the status asked: O none delivered, P part
            // delivered, C completed), by customer, salesman and warehouse when given.
            app.MapPost("api/v1.0/Inventory/GetItemSalesBackOrder", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<ItemSalesBackOrderInputModel>(request) ?? new ItemSalesBackOrderInputModel();
                lock (store.Lock)
                {
                    var found = store.SalesOrderLines(input.intInvID)
                        .Where(l => InPeriod(l.dtSODate, input.dtPeriodFrom, input.dtPeriodTo))
                        .Where(l => IsStatus(OrderStatus(l.decOrderQty, l.decOSQty), input.charStatus))
                        .Where(l => input.intCustID <= 0 || l.intCustID == input.intCustID)
                        .Where(l => input.intSalManID <= 0 || l.intSalManID == input.intSalManID)
                        .Where(l => input.intWarehouseID <= 0 || l.intWarehouseID == input.intWarehouseID)
                        .ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(l => new ItemSalesBackOrderOutputModel
                    {
                        varTrxNo = l.varTrxNo,
                        dtSODate = l.dtSODate,
                        varCustNm = l.varCustNm,
                        varCustShortNm = l.varCustShortNm,
                        charRef = l.charRef,
                        charCurrCode = l.charCurrCode,
                        decTotalAmt = l.decTotalAmt,
                        decOrderQty = l.decOrderQty,
                        decOSQty = l.decOSQty,
                        decDeliverQty = l.decOrderQty - l.decOSQty,
                        decUnitPrice = l.decUnitPrice,
                        varTrxDate = l.dtSODate.ToString("yyyy-MM-dd"),
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return IsoJson.Reply(rows);
                }
            });

            // POST api/v1.0/Inventory/GetItemPurchaseHistory: one page of the item's purchase-order
            // lines in the period, newest first, by supplier, status and warehouse when given.
            app.MapPost("api/v1.0/Inventory/GetItemPurchaseHistory", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<ItemPurchaseHistoryInputModel>(request) ?? new ItemPurchaseHistoryInputModel();
                lock (store.Lock)
                {
                    var found = store.PurchaseLines(input.intInvID)
                        .Where(l => InPeriod(l.Order.dtTrxDate, input.dtPeriodFrom, input.dtPeriodTo))
                        .Where(l => input.intSuppID <= 0 || l.Order.intSuppID == input.intSuppID)
                        .Where(l => string.IsNullOrWhiteSpace(input.charStatus) || l.charStatus == input.charStatus.Trim().ToUpperInvariant())
                        .Where(l => (input.intWarehouseID ?? 0) <= 0 || l.Order.intWarehouseID == input.intWarehouseID)
                        .ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(l =>
                    {
                        var supp = store.FindSupplier(l.Order.intSuppID);
                        return new ItemPurchaseHistoryOutputModel
                        {
                            varTrxNo = l.Order.varTrxNo,
                            varSuppNm = supp?.Info.varSuppNm,
                            varSuppShortNm = supp?.Info.varSuppShortNm,
                            charRef = supp?.Info.charRef,
                            charCurrCode = l.Order.charCurrCode,
                            decOrderQty = l.decOrderQty,
                            decUnitPrice = l.decUnitPrice,
                            dtTrxDate = l.Order.dtTrxDate,
                            varTrxDate = l.Order.dtTrxDate.ToString("yyyy-MM-dd"),
                        };
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return Json.Reply(rows);
                }
            });

            // POST api/v1.0/Inventory/GetItemPurchaseBackOrder: one page of the item's purchase-order
            // lines in the period still to be received (or of the status asked), by supplier.
            app.MapPost("api/v1.0/Inventory/GetItemPurchaseBackOrder", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<ItemPurchaseBackOrderInputModel>(request) ?? new ItemPurchaseBackOrderInputModel();
                lock (store.Lock)
                {
                    var found = store.PurchaseLines(input.intInvID)
                        .Where(l => InPeriod(l.Order.dtTrxDate, input.dtPeriodFrom, input.dtPeriodTo))
                        .Where(l => input.intSuppID <= 0 || l.Order.intSuppID == input.intSuppID)
                        .Where(l => IsStatus(l.charStatus, input.charStatus))
                        .ToList();
                    var rows = Page(found, input.intCurrentPageNo, input.intCountPerPage).Select(l =>
                    {
                        var supp = store.FindSupplier(l.Order.intSuppID);
                        return new ItemPurchaseBackOrderOutputModel
                        {
                            varTrxNo = l.Order.varTrxNo,
                            dtPODate = l.Order.dtTrxDate,
                            varSuppNm = supp?.Info.varSuppNm,
                            varSuppShortNm = supp?.Info.varSuppShortNm,
                            charRef = supp?.Info.charRef,
                            charCurrCode = l.Order.charCurrCode,
                            decTotalAmt = l.Order.decTotalAmt,
                            decOrderQty = l.decOrderQty,
                            decDeliverQty = l.decDeliverQty,
                            decOSQty = l.decOSQty,
                            decUnitPrice = l.decUnitPrice,
                            varTrxDate = l.Order.dtTrxDate.ToString("yyyy-MM-dd"),
                        };
                    }).ToList();
                    if (rows.Count > 0) rows[0].intRecordCount = found.Count;
                    return IsoJson.Reply(rows);
                }
            });

            // POST api/v1.0/Inventory/GetItemLedgerList: the item's stock movements in the period
            // (in one warehouse when given, of one kind when given), after a B/F row; each row
            // carries the balance after it, counted back from today's quantity on hand.
            app.MapPost("api/v1.0/Inventory/GetItemLedgerList", async (HttpRequest request) =>
            {
                var input = await Json.ReadAsync<ItemLedgerListInputModel>(request) ?? new ItemLedgerListInputModel();
                lock (store.Lock)
                {
                    var item = store.FindItem(input.intInvID);
                    if (item == null) return NoItem(input.intInvID);

                    var moves = store.StockMoves(item).Where(m => input.intWarehouseID <= 0 || m.intWarehouseID == input.intWarehouseID).ToList();
                    decimal onHand = item.PriceQty.WarehouseQty.Where(w => input.intWarehouseID <= 0 || w.intWarehouseID == input.intWarehouseID).Sum(w => w.decQtyOnHand);
                    DateTime from = DateTime.SpecifyKind(input.dtPeriodFrom.Date, DateTimeKind.Unspecified), to = input.dtPeriodTo.Date;
                    decimal balance = onHand - moves.Where(m => m.dtTrxDate.Date >= from).Sum(m => m.decQty);

                    var rows = new List<ItemLedgerListOutputModel>
                    {
                        new ItemLedgerListOutputModel { dtTrxDate = from, charType = "B/F", varTrxType = "B/F", decBalance = balance },
                    };
                    foreach (var m in moves.Where(m => m.dtTrxDate.Date >= from && m.dtTrxDate.Date <= to))
                    {
                        balance += m.decQty;
                        if (input.intStockLedgerFilterTypeID > 0 && m.intLedgerType != input.intStockLedgerFilterTypeID) continue;
                        rows.Add(new ItemLedgerListOutputModel
                        {
                            dtTrxDate = m.dtTrxDate,
                            charType = m.charType,
                            varTrxType = m.charType,
                            intTrxNo = m.intTrxNo,
                            varTrxNo = m.varTrxNo,
                            charRef = m.charRef,
                            varCustNm = m.varPartyNm,
                            decOrderQty = m.decQty,
                            decBalance = balance,
                        });
                    }
                    rows[0].intRecordCount = rows.Count;
                    return IsoJson.Reply(rows);
                }
            });

            // POST api/v1.0/Inventory/GetItemPriceTooltip: the prices to choose from for an order
            // line: the default price for the quantity (key DP, hidden), the list price, the selling
            // prices with their minimum quantities, the minimum price (with the right), and the last
            // price sold to the customer or bought from the supplier.
            app.MapPost("api/v1.0/Inventory/GetItemPriceTooltip", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<ItemPriceTooltipInputModel>(ctx.Request) ?? new ItemPriceTooltipInputModel();
                var user = ApiServerApp.CurrentUser(ctx);
                lock (store.Lock)
                {
                    var item = store.FindItem(input.intInvID);
                    if (item == null) return NoItem(input.intInvID);
                    return Json.Reply(PriceTooltip(store, item, input, user));
                }
            });

            // POST api/v1.0/Inventory/AddItemToPOB: puts the item into the PO basket with its
            // quantity and remarks; answers the line as taken.
            app.MapPost("api/v1.0/Inventory/AddItemToPOB", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<AddItemToPOBInputModel>(ctx.Request);
                if (input == null || input.decQty <= 0) return Json.Error(400, "Please enter a quantity above zero.");
                lock (store.Lock)
                {
                    var item = store.FindItem(input.intInvID);
                    if (item == null) return NoItem(input.intInvID);
                    store.PobLines.Add(new PobLineRecord
                    {
                        intPOBLineNo = store.PobLines.Select(p => p.intPOBLineNo).DefaultIfEmpty(0).Max() + 1,
                        intInvID = item.intInvID,
                        charItemCode = item.Info.charItemCode,
                        decQty = input.decQty,
                        varRemarks = input.varRemarks ?? "",
                        charUserID = ApiServerApp.CurrentUser(ctx)?.charUserID,
                        dtAdded = DateTime.Now,
                    });
                    return Json.Reply(new AddItemToPOBInputModel { intInvID = item.intInvID, decQty = input.decQty, varRemarks = input.varRemarks ?? "" });
                }
            });

            // GET api/v1.0/Company/GetWatermarkImageUrl: where the watermark for stock photos is.
            app.MapGet("api/v1.0/Company/GetWatermarkImageUrl", (HttpContext ctx) =>
            {
                return Json.Reply(new CompanyWatermarkUrlOutputModel { varImgUrl = BaseUrl(ctx.Request) + "/images/watermark.png" });
            });

            // POST api/v1.0/Inventory/AddStockImage: a new photo of the item (imageByte); a post
            // without varImgUrl is the item's new thumbnail.
            app.MapPost("api/v1.0/Inventory/AddStockImage", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<ItemImagesOutputModel>(ctx.Request);
                if (input == null || input.imageByte == null || input.imageByte.Length == 0) return Json.Error(400, "No image was sent.");
                lock (store.Lock)
                {
                    var item = store.FindItem(input.intInvID);
                    if (item == null) return NoItem(input.intInvID);
                    var image = store.AddImage(item, input);
                    return Json.Reply(image == null ? (object)new { intInvID = item.intInvID, blnIsThumbnail = true } : ImageReply(image, item, ctx.Request));
                }
            });

            // POST api/v1.0/Inventory/EditStockImage: new bytes for one of the item's photos
            // (intImageID), or for its thumbnail (intImageID -1).
            app.MapPost("api/v1.0/Inventory/EditStockImage", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<ItemImagesOutputModel>(ctx.Request);
                if (input == null || input.imageByte == null || input.imageByte.Length == 0) return Json.Error(400, "No image was sent.");
                lock (store.Lock)
                {
                    var item = store.FindItem(input.intInvID);
                    if (item == null) return NoItem(input.intInvID);
                    if (input.intImageID == -1)
                    {
                        item.Thumbnail = input.imageByte;
                        return Json.Reply(new { intInvID = item.intInvID, blnIsThumbnail = true });
                    }
                    var image = item.Images.FirstOrDefault(i => i.intImageID == input.intImageID);
                    if (image == null) return Json.Error(404, "This image is not found.");
                    image.imageByte = input.imageByte;
                    return Json.Reply(ImageReply(image, item, ctx.Request));
                }
            });

            // POST api/v1.0/Inventory/DeleteItemImage: removes the photo (intImageID) from the item.
            app.MapPost("api/v1.0/Inventory/DeleteItemImage", async (HttpContext ctx) =>
            {
                var input = await Json.ReadAsync<ItemImagesOutputModel>(ctx.Request);
                if (input == null) return Json.Error(400, "No image was named.");
                lock (store.Lock)
                {
                    var item = store.Items.FirstOrDefault(i => i.Images.Any(m => m.intImageID == input.intImageID));
                    if (item == null) return Json.Error(404, "This image is not found.");
                    item.Images.RemoveAll(m => m.intImageID == input.intImageID);
                    if (item.Images.Count == 0) item.Thumbnail = null;
                    return Json.Reply(new { intImageID = input.intImageID, intInvID = item.intInvID, blnIsDeleted = true });
                }
            });

            // GET /images/{n}.png, /images/thumb/{intInvID}.png, /images/watermark.png: the pictures
            // (open without a login token, as the app's image loaders send none).
            app.MapGet("images/{name}", (string name) =>
            {
                lock (store.Lock)
                {
                    if (string.Equals(name, "watermark.png", StringComparison.OrdinalIgnoreCase))
                        return Results.Bytes(store.WatermarkPng, "image/png");
                    long id = ImageNumber(name);
                    var image = store.Items.SelectMany(i => i.Images).FirstOrDefault(i => i.intImageID == id);
                    if (image == null) return Results.NotFound();
                    byte[] bytes = store.ImageBytes(image);
                    return Results.Bytes(bytes, Png.ContentType(bytes));
                }
            });
            app.MapGet("images/thumb/{name}", (string name) =>
            {
                lock (store.Lock)
                {
                    var item = store.FindItem(ImageNumber(name));
                    if (item == null || item.Images.Count == 0) return Results.NotFound();
                    byte[] bytes = item.Thumbnail ?? store.ImageBytes(item.Images[0]);
                    return Results.Bytes(bytes, Png.ContentType(bytes));
                }
            });
        }

        // ---------------------------------------------------------------- replies built from the store

        private static InventoryListingOutputModel ListingRow(Store store, ItemRecord i, UserRecord user, string baseUrl)
        {
            var p = i.PriceQty ?? new ItemAllPriceQtyOutputModel();
            decimal qty = store.QtyOnHand(i);
            var row = new InventoryListingOutputModel
            {
                intInvID = i.intInvID,
                charItemCode = i.Info.charItemCode,
                varDesc = i.Info.varDesc,
                varModel = i.Info.varModel,
                varBrandNm = i.Info.varBrandNm,
                decListPrice = p.decListPrice,
                decQtyOnHand = qty,
                intBrandID = i.intBrandID,
                intGrpID = i.intGrpID,
                intItemTypeID = i.intItemTypeID,
                intStockUnitID = i.intStockUnitID,
                decMinimumSP = p.decMinimumSP,
                decRecommendedPrice = p.decListPrice,
                decCost = Right(user, "charInvSearchAllowCanViewStdCost") ? p.decCost : 0,
                decAvgCost = Right(user, "charInvSearchViewAvgCost") ? p.decAvgCost : 0,
                charOEM = i.Info.charOEM,
                charCurrCode = i.charCurrCode,
                varOENo = i.Info.varOENo,
                charAssemblyType = i.Info.varAssemblyType,
                charSuppItemCode = i.Info.charSuppItemCode,
                varMobileLeftDisplayLine1 = i.Info.varDesc,
                varMobileLeftDisplayLine2 = i.Info.varModel,
                varMobileLeftDisplayLine3 = i.Info.varBrandNm + (string.IsNullOrEmpty(i.Info.varOENo) ? "" : " | OE: " + i.Info.varOENo),
                varMobileRightDisplayLine1 = "Qty: " + N(qty, "N0"),
                varMobileGridDisplayLine1 = i.Info.varDesc,
                varMobileGridDisplayLine2 = i.Info.varModel,
                varMobileGridDisplayLine3 = i.Info.varBrandNm + " | Qty: " + N(qty, "N0"),
                decMobileUnitPrice = p.decListPrice,
                blnIsPromo = i.blnIsPromo ? "TRUE" : "FALSE",
                intGSTGrpID = i.intGSTGrpID,
                decGSTRate = i.decGSTRate,
            };
            // The setter also marks the row as having a picture.
            if (i.Images.Count > 0) row.varImgUrl = baseUrl + Store.ThumbnailPath(i);
            return row;
        }

        private static ItemPriceQtyOutputModel PriceQty(Store store, ItemRecord item, UserRecord user)
        {
            var p = item.PriceQty;
            bool seeAvgCost = Right(user, "charInvSearchViewAvgCost");
            decimal[] sp = { p.decSellingPrice1, p.decSellingPrice2, p.decSellingPrice3, p.decSellingPrice4, p.decSellingPrice5 };
            string SellingPrice(int n) => seeAvgCost ? N(sp[n - 1]) : CostCode(sp[n - 1]);
            string Desc(string stored, int n) => string.IsNullOrWhiteSpace(stored) ? "Selling Price " + n : stored;

            // Quantities sold per month: [0] this month, [1] last month ... [12], [13] next month.
            var sold = new decimal[14];
            int thisMonth = Store.Today.Year * 12 + Store.Today.Month;
            foreach (var s in store.SalesLines(item.intInvID))
            {
                int ago = thisMonth - (s.dtTrxDate.Year * 12 + s.dtTrxDate.Month);
                if (ago >= 0 && ago <= 12) sold[ago] += s.decQty;
                else if (ago == -1) sold[13] += s.decQty;
            }

            var rows = store.WarehouseRows(item);
            return new ItemPriceQtyOutputModel
            {
                decListPrice = p.decListPrice,
                varDisplayMinimumSP = Right(user, "charInvSearchAllowCanViewMinPrice") ? N(p.decMinimumSP) : "N/A",
                varDisplayMaxSP = Right(user, "charInvSearchAllowCanViewMaxPrice") ? N(p.decMaxSP) : "N/A",
                varDisplayAvgCost = seeAvgCost ? N(p.decAvgCost) : "N/A",
                varDisplayCost = Right(user, "charInvSearchAllowCanViewStdCost") ? N(p.decCost) : CostCode(p.decCost),
                decSP1Qty = p.decSP1Qty, decSP2Qty = p.decSP2Qty, decSP3Qty = p.decSP3Qty, decSP4Qty = p.decSP4Qty, decSP5Qty = p.decSP5Qty,
                varDynamicDesc1 = Desc(p.varDynamicDesc1, 1), varDynamicDesc2 = Desc(p.varDynamicDesc2, 2), varDynamicDesc3 = Desc(p.varDynamicDesc3, 3),
                varDynamicDesc4 = Desc(p.varDynamicDesc4, 4), varDynamicDesc5 = Desc(p.varDynamicDesc5, 5),
                varDisplaySellingPrice1 = SellingPrice(1), varDisplaySellingPrice2 = SellingPrice(2), varDisplaySellingPrice3 = SellingPrice(3),
                varDisplaySellingPrice4 = SellingPrice(4), varDisplaySellingPrice5 = SellingPrice(5),
                decQtyOnHand = rows.Sum(r => r.decQtyOnHand),
                decQtyOnFaulty = rows.Sum(r => r.decQtyOnFaulty),
                decQtyOnPurRtn = rows.Sum(r => r.decQtyOnPurRtn),
                decQtyOnPO = rows.Sum(r => r.decQtyOnPO),
                decQtyOnSO = rows.Sum(r => r.decQtyOnSO),
                decQtyOnPendRtn = rows.Sum(r => r.decQtyOnPendRtn),
                decOrderLevel = p.decOrderLevel,
                decSalQty00 = sold[0], decSalQty01 = sold[1], decSalQty02 = sold[2], decSalQty03 = sold[3], decSalQty04 = sold[4],
                decSalQty05 = sold[5], decSalQty06 = sold[6], decSalQty07 = sold[7], decSalQty08 = sold[8], decSalQty09 = sold[9],
                decSalQty10 = sold[10], decSalQty11 = sold[11], decSalQty12 = sold[12], decSalQtyNextMth = sold[13],
                WarehouseQty = rows,
            };
        }

        private static List<ItemPriceToolTipOutputModel> PriceTooltip(Store store, ItemRecord item, ItemPriceTooltipInputModel input, UserRecord user)
        {
            var p = item.PriceQty;
            decimal[] sp = { p.decSellingPrice1, p.decSellingPrice2, p.decSellingPrice3, p.decSellingPrice4, p.decSellingPrice5 };
            decimal[] spQty = { p.decSP1Qty, p.decSP2Qty, p.decSP3Qty, p.decSP4Qty, p.decSP5Qty };

            // The default price: the lowest selling price whose minimum quantity the order reaches.
            decimal qty = input.decQtyOnOrder <= 0 ? 1 : input.decQtyOnOrder;
            decimal dp = p.decListPrice;
            for (int n = 0; n < 5; n++)
                if (sp[n] > 0 && spQty[n] <= qty && sp[n] < dp) dp = sp[n];

            var list = new List<ItemPriceToolTipOutputModel>
            {
                new ItemPriceToolTipOutputModel { varKey = "DP", varDesc = "Default Price", decUnitPrice = dp, IsPriceVisible = false, intMobileOrderNo = 0 },
                new ItemPriceToolTipOutputModel { varKey = "LP", varDesc = "List Price", decUnitPrice = p.decListPrice, IsPriceVisible = true, intMobileOrderNo = 1 },
            };
            for (int n = 0; n < 5; n++)
            {
                if (sp[n] <= 0) continue;
                list.Add(new ItemPriceToolTipOutputModel
                {
                    varKey = "SP" + (n + 1),
                    varDesc = "Selling Price " + (n + 1) + (spQty[n] > 1 ? " (min " + N(spQty[n], "N0") + ")" : ""),
                    decUnitPrice = sp[n],
                    IsPriceVisible = true,
                    intMobileOrderNo = n + 2,
                });
            }
            if (Right(user, "charInvSearchAllowCanViewMinPrice") && p.decMinimumSP > 0)
                list.Add(new ItemPriceToolTipOutputModel { varKey = "MIN", varDesc = "Minimum Price", decUnitPrice = p.decMinimumSP, IsPriceVisible = true, intMobileOrderNo = 7 });

            if (input.intCustID > 0)
            {
                var last = store.SalesLines(item.intInvID).FirstOrDefault(l => l.intCustID == input.intCustID);
                if (last != null)
                    list.Add(new ItemPriceToolTipOutputModel
                    {
                        varKey = "LAST", varDesc = "Last Price (" + last.varTrxNo + ", " + last.dtTrxDate.ToString("dd MMM yyyy", CultureInfo.InvariantCulture) + ")",
                        decUnitPrice = last.decUnitPrice, IsPriceVisible = true, intMobileOrderNo = 8,
                    });
            }
            if (input.intSuppID > 0)
            {
                var last = store.PurchaseLines(item.intInvID).FirstOrDefault(l => l.Order.intSuppID == input.intSuppID);
                if (last != null)
                    list.Add(new ItemPriceToolTipOutputModel
                    {
                        varKey = "LASTPO", varDesc = "Last Purchase Price (" + last.Order.varTrxNo + ")",
                        decUnitPrice = last.decUnitPrice, IsPriceVisible = true, intMobileOrderNo = 9,
                    });
            }
            return list.OrderBy(t => t.intMobileOrderNo).ToList();
        }

        private static ItemImagesOutputModel ImageReply(ItemImagesOutputModel image, ItemRecord item, HttpRequest request)
        {
            return new ItemImagesOutputModel { intImageID = image.intImageID, intInvID = item.intInvID, varImgUrl = BaseUrl(request) + Store.ImagePath(image) };
        }

        // ---------------------------------------------------------------- small helpers

        /// <summary>Everything the keywords of the listing are looked for in.</summary>
        private static string Keywords(ItemRecord i)
        {
            var f = i.Info;
            return string.Join(" ", f.charItemCode, f.varDesc, f.varLongDesc, f.varModel, f.varLongModel, f.varBrandNm, f.varOENo,
                               f.charOEM, f.charSuppItemCode, f.varGrpNm, f.varCategory, f.varItemTypeNm);
        }

        /// <summary>The sales-order status of a line: O nothing delivered, P part delivered, C completed.</summary>
        private static string OrderStatus(decimal ordered, decimal outstanding) => outstanding <= 0 ? "C" : outstanding >= ordered ? "O" : "P";

        /// <summary>No status asked means the open lines (O and P); else only lines of that status.</summary>
        private static bool IsStatus(string status, string asked)
        {
            if (string.IsNullOrWhiteSpace(asked)) return status != "C";
            return status == asked.Trim().ToUpperInvariant();
        }

        private static bool InPeriod(DateTime date, DateTime from, DateTime to)
        {
            if (to == default(DateTime)) to = DateTime.MaxValue;
            return date.Date >= from.Date && date.Date <= to.Date;
        }

        private static List<string> Split(string list)
        {
            return (list ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s != "").ToList();
        }

        /// <summary>A price in the cost code (M A K E P R O F I T for 1 to 9 and 0), for users who may not see it.</summary>
        public static string CostCode(decimal value)
        {
            const string code = "TMAKEPROFI"; // index = digit
            return new string(N(value, "0.00").Select(c => char.IsDigit(c) ? code[c - '0'] : c).ToArray());
        }

        private static long ImageNumber(string name)
        {
            string digits = new string((name ?? "").TakeWhile(char.IsDigit).ToArray());
            return long.TryParse(digits, out long n) ? n : -1;
        }

        private static IResult NoItem(long intInvID) => Json.Error(404, "Item " + intInvID + " is not found.");

    }

    /// <summary>
    /// Replies whose models carry a date a second time as text (dtTrxDateString ...), which the
    /// models write in the server's culture and read back in the phone's: here that text is written
    /// as yyyy-MM-ddTHH:mm:ss, which reads back the same in any culture.
    /// </summary>
    public static class IsoJson
    {
        public static IResult Reply(object model)
        {
            JToken token = model == null ? JValue.CreateNull() : JToken.FromObject(model);
            foreach (var obj in token is JArray array ? array.OfType<JObject>() : new[] { token as JObject }.Where(o => o != null))
                FixDates(obj);
            return Results.Text(token.ToString(Formatting.None), "application/json", System.Text.Encoding.UTF8);
        }

        private static void FixDates(JObject obj)
        {
            foreach (var prop in obj.Properties().ToList())
            {
                if (prop.Value is JObject inner) FixDates(inner);
                if (!prop.Name.EndsWith("String", StringComparison.Ordinal)) continue;
                string dateName = prop.Name.Substring(0, prop.Name.Length - "String".Length);
                var date = obj.Properties().FirstOrDefault(p => string.Equals(p.Name, dateName, StringComparison.OrdinalIgnoreCase));
                if (date?.Value.Type == JTokenType.Date)
                    prop.Value = ((DateTime)date.Value).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            }
        }
    }
}
