using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Daltelor.APSMobile.Portable.Models
{
    /// <summary>
    /// Stock product table
    /// </summary>
    public class vwActiveInv_StockTbl
    {
        /// <summary>
        /// Not annotated, so validation never rejects it. If the JSON omits it, it stays at
        /// DateTime.MinValue rather than null, so a missing date cannot be told apart from that
        /// value.
        /// </summary>
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        /// <summary>
        /// Nullable long, kept apart from the byte[] row version tsTimeStamp below. Null means no
        /// value was sent. Do not treat it as interchangeable with the [Timestamp] column.
        /// </summary>
        public long? intTimeStamp { get; set; }
        /// <summary>
        /// Per-warehouse quantities, declared as nullable decimals with no validation attributes.
        /// Null means no figure was supplied and is distinct from a quantity of zero, so summing
        /// code must decide how to handle null. There are exactly fifteen fixed columns, declared
        /// in the order 10 to 15 and then 1 to 9, so the declaration order is not the numeric
        /// warehouse order.
        /// </summary>
        public decimal? intWH10Qty { get; set; }
        public decimal? intWH11Qty { get; set; }
        public decimal? intWH12Qty { get; set; }
        public decimal? intWH13Qty { get; set; }
        public decimal? intWH14Qty { get; set; }
        public decimal? intWH15Qty { get; set; }
        public decimal? intWH1Qty { get; set; }
        public decimal? intWH2Qty { get; set; }
        public decimal? intWH3Qty { get; set; }
        public decimal? intWH4Qty { get; set; }
        public decimal? intWH5Qty { get; set; }
        public decimal? intWH6Qty { get; set; }
        public decimal? intWH7Qty { get; set; }
        public decimal? intWH8Qty { get; set; }
        public decimal? intWH9Qty { get; set; }
        /// <summary>
        /// When selected product forms part of a discount group, put the discount group code in this filed to inactivate specified discount on this product. For example if you sell a product special price under 3rd party sales, you can set the 3rd party sales’ discount group here so that the product will not get discount again automatically in 3rd party sales.
        /// </summary>
        [Required]
        [MaxLength(10)]
        public string charDiscCode { get; set; }
        /// <summary>
        /// Determines if the product is an ‘in stock’ (N) or ‘out of stock’ (Y) or 'order by manufacturer' (S)
        /// </summary>
        [Required]
        [MaxLength(10)]
        public string charStatus { get; set; }
        /// <summary>
        /// Location details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string charLocation1 { get; set; }
        /// <summary>
        /// Location details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string charLocation2 { get; set; }
        /// <summary>
        /// Location details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string charLocation3 { get; set; }
        /// <summary>
        /// Location details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string charLocation4 { get; set; }
        /// <summary>
        /// Location details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string charLocation5 { get; set; }
        /// <summary>
        /// Location details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string charLocation6 { get; set; }
        /// <summary>
        /// Location details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string charLocation7 { get; set; }
        /// <summary>
        /// Product’s description
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varDesc { get; set; }
        /// <summary>
        /// Product's 'Height' details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varHeight { get; set; }
        /// <summary>
        /// Product's 'Inner Diameter' details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varInnerDiameter { get; set; }
        /// <summary>
        /// Product’s model
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varModel { get; set; }
        /// <summary>
        /// Product's 'Outer Diameter' details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varOuterDiameter { get; set; }
        /// <summary>
        /// Product's 'Size' details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varSize { get; set; }
        /// <summary>
        /// Product's 'Weight' details
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string varWeight { get; set; }
        /// <summary>
        /// Queries the inventory brand code table and returns the name
        /// </summary>
        [MaxLength(1000)]
        public string varBrandNmForDisplay { get; set; }
        /// <summary>
        /// Names of the groups the product belongs to
        /// </summary>
        [MaxLength(1000)]
        public string varGrpNmForDisplay { get; set; }
        /// <summary>
        /// Queries the inventory item type table and returns the names
        /// </summary>
        [MaxLength(1000)]
        public string varItemTypeNmForDisplay { get; set; }
        /// <summary>
        /// Queries the inventory unit table and returns the names
        /// </summary>
        [MaxLength(1000)]
        public string varStockUnitNmForDisplay { get; set; }
        /// <summary>
        /// Sister formula for product code (charItemCode) for inventory search box. Normally contain model and supplier item code
        /// </summary>
        [Required]
        [MaxLength(1000)]
        public string charSuppItemCode { get; set; }
        /// <summary>
        /// Required with a limit of 1000 characters. By default RequiredAttribute rejects null,
        /// empty and whitespace-only strings, so a blank value fails validation rather than being
        /// stored as empty.
        /// </summary>
        [Required]
        [MaxLength(1000)]
        public string varLongModel { get; set; }
        /// <summary>
        /// Original equipment number, for general information purposes only
        /// </summary>
        [Required]
        [MaxLength(1000)]
        public string varOENo { get; set; }
        /// <summary>
        /// Product’s assembly type (for spare parts only) (R=Real; V=Virtual)
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string charAssemblyType { get; set; }
        /// <summary>
        /// Product’s pricing method, either fix unit price (F) or percentage to component cost (P) (applies to virtualassembly only)
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string charPricingType { get; set; }
        /// <summary>
        /// Codename for cost
        /// </summary>
        [Required]
        [MaxLength(200)]
        public string charCost { get; set; }
        /// <summary>
        /// Long description of the product
        /// </summary>
        [Required]
        [MaxLength(300)]
        public string varLongDesc { get; set; }
        /// <summary>
        /// Serves as the basis of EKN search. Concatenation of various fields such as model, item code, OE number, name and description. EKN search is searching the char item code if vwAppActiveInv_StockTbl. Example of FullDesc: Front Bearing Set LH LR L550-F56A-C200 811G-FBS-ACS RS002212 Bearing Bearing BE000001 BE000001 BE000001 FBS 29x56x29 NA SKF 006212 *29x56x29*LHD*D23C991121014*FBS 29x56x29 NA*FTK155-911-FLH*CR-011-10*C50BB91L-1*FORD*FRETTE*LABORAT.PUM.APPL.FOR.E*LAVERDA*MQ*SKF*POR IC*FC*FBS*RANGE ROVER*FNX100140L051*FNX100140L051 A1081*FIAT ALLIS*JAGUAR*LAND ROVER*006212C2PH410911*AOQ400260L051*26634025*EPO
        /// </summary>
        [MaxLength(4000)]
        public string varFullDesc { get; set; }
        /// <summary>
        /// Serves as the basis of keywords in EKN search. Concatenation of various fields such as model, item code, OE number, name and description. EKN search is searching the char item code if vwAppActiveInv_StockTbl.
        /// </summary>
        [MaxLength(4000)]
        public string varFullKeywords { get; set; }
        /// <summary>
        /// True to mark the record for deletion (Potential N/A)
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string blnIsDelete { get; set; }
        /// <summary>
        /// The main code of the inventory product. It should be the current branded number and using numbers or common alphabets and without space and special characters, for example CR1234-12. Max 50 alphanumeric characters.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string charItemCode { get; set; }
        /// <summary>
        /// OEM number or ESN number not in original equipment manufacturer catalogue, normally used for original parts for resale.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string charOEM { get; set; }
        /// <summary>
        /// Encrypted field for product’s special price 1 setup. If there is no need for encrypted special price hide the field under UserSetting table and open invNormalSP table.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varEncSP1 { get; set; }
        /// <summary>
        /// Encrypted field for product’s special price 2 setup. If there is no need for encrypted special price hide the field under UserSetting table and open invNormalSP table.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varEncSP2 { get; set; }
        /// <summary>
        /// Encrypted field for product’s special price 3 setup. If there is no need for encrypted special price hide the field under UserSetting table and open invNormalSP table.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varEncSP3 { get; set; }
        /// <summary>
        /// Encrypted field for product’s special price 4 setup. If there is no need for encrypted special price hide the field under UserSetting table and open invNormalSP table.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varEncSP4 { get; set; }
        /// <summary>
        /// Encrypted field for product’s special price 5 setup. If there is no need for encrypted special price hide the field under UserSetting table and open invNormalSP table.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string varEncSP5 { get; set; }
        /// <summary>
        /// If you mark a product for deletion above in charIsDelete, write the reason here, for future reference. When marked for deletion, if there is sales transaction record for this product, it will not be deleted in physical database, however this charIsDelete field will be marked as TRUE to inactivate the product.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varDeleteReason { get; set; }
        /// <summary>
        /// General Note
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varNote { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare1 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare10 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare11 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare12 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare13 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare14 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare15 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare2 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare3 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare4 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare5 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare6 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare7 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare8 { get; set; }
        /// <summary>
        /// Codenames specifically designed for the non-principle clients.
        /// </summary>
        [Required]
        [MaxLength(500)]
        public string varSpare9 { get; set; }
        /// <summary>
        /// Sister formula for product code (charItemCode) for inventory search box.
        /// </summary>
        [MaxLength(8000)]
        public string charItemCodeForSearch { get; set; }
        /// <summary>
        /// Sister formula for frequently edited field varModel. Can be edited without dual setup of the original varModel normally serving as EKN basis.
        /// </summary>
        [MaxLength(8000)]
        public string varFullModel { get; set; }
        /// <summary>
        /// Inventory Value of the product
        /// </summary>
        [Required]
        public decimal decAvgCost { get; set; }
        /// <summary>
        /// Exchange Rate Table To Convert Current Currency To Chinese Yuan
        /// </summary>
        [Required]
        public decimal decCNYRate { get; set; }
        /// <summary>
        /// Cost of the product
        /// </summary>
        [Required]
        public decimal decCost { get; set; }
        /// <summary>
        /// Exchange Rate Table To Convert Current Currency To Euro
        /// </summary>
        [Required]
        public decimal decEURRate { get; set; }
        /// <summary>
        /// Exchange Rate Table To Convert Current Currency To British Pounds
        /// </summary>
        [Required]
        public decimal decGBPRate { get; set; }
        /// <summary>
        /// Exchange Rate Table To Convert Current Currency To Japan Yen
        /// </summary>
        [Required]
        public decimal decJPYRate { get; set; }
        /// <summary>
        /// Buy-in cost, labour handling charges added product (non-resale) for normal sales module purpose only
        /// </summary>
        [Required]
        public decimal decLabourPrice { get; set; }
        /// <summary>
        /// List Price of the product
        /// </summary>
        [Required]
        public decimal decListPrice { get; set; }
        /// <summary>
        /// Highest special price amount that can be give using current product, otherwise regard this product as no-special price/no-discount product and hide this field in sales module
        /// </summary>
        [Required]
        public decimal decMaxSP { get; set; }
        /// <summary>
        /// Lowest special price amount that can be give using current product, otherwise regard this product as no-special price/no-discount product and hide this field in sales module
        /// </summary>
        [Required]
        public decimal decMinimumSP { get; set; }
        /// <summary>
        /// Serves as the alert level to alert user when qty on hand is below this number as nearing “Out of Stock” status
        /// </summary>
        [Required]
        public decimal decOrderLevel { get; set; }
        /// <summary>
        /// Purchase Dury Tax amount (custom) interval 1 to 0.05
        /// </summary>
        [Required]
        public decimal decPurDutyTax { get; set; }
        /// <summary>
        /// Purchase tax amount (GST or other) interval 1 to 0.05
        /// </summary>
        [Required]
        public decimal decPurSalesTax { get; set; }
        /// <summary>
        /// Quantity on hand of the product
        /// </summary>
        [Required]
        public decimal decQtyOnHand { get; set; }
        /// <summary>
        /// Sales Tax Amount
        /// </summary>
        [Required]
        public long decSalSSTax { get; set; }
        /// <summary>
        /// Lowest special price amount that can be give using current product, otherwise regard this product as no-special price/no-discount product and hide this field in sales module
        /// </summary>
        [Required]
        public decimal decSellingPrice1 { get; set; }
        /// <summary>
        /// Lowest special price amount that can be give using current product, otherwise regard this product as no-special price/no-discount product and hide this field in sales module
        /// </summary>
        [Required]
        public decimal decSellingPrice2 { get; set; }
        /// <summary>
        /// Lowest special price amount that can be give using current product, otherwise regard this product as no-special price/no-discount product and hide this field in sales module
        /// </summary>
        [Required]
        public decimal decSellingPrice3 { get; set; }
        /// <summary>
        /// Lowest special price amount that can be give using current product, otherwise regard this product as no-special price/no-discount product and hide this field in sales module
        /// </summary>
        [Required]
        public decimal decSellingPrice4 { get; set; }
        /// <summary>
        /// Lowest special price amount that can be give using current product, otherwise regard this product as no-special price/no-discount product and hide this field in sales module
        /// </summary>
        [Required]
        public decimal decSellingPrice5 { get; set; }
        /// <summary>
        /// Exchange Rate Of The Singapore Dollers
        /// </summary>
        [Required]
        public decimal decSGDRate { get; set; }
        /// <summary>
        /// Special Price 1 Selling Qty
        /// </summary>
        [Required]
        public decimal decSP1Qty { get; set; }
        /// <summary>
        /// Special Price 2 Selling Qty
        /// </summary>
        [Required]
        public decimal decSP2Qty { get; set; }
        /// <summary>
        /// Special Price 3 Selling Qty
        /// </summary>
        [Required]
        public decimal decSP3Qty { get; set; }
        /// <summary>
        /// Special Price 4 Selling Qty
        /// </summary>
        [Required]
        public decimal decSP4Qty { get; set; }
        /// <summary>
        /// Special Price 5 Selling Qty
        /// </summary>
        [Required]
        public decimal decSP5Qty { get; set; }
        /// <summary>
        /// Exchange Rate Table To Convert Current Currency To Thai Baht
        /// </summary>
        [Required]
        public decimal decTHBRate { get; set; }
        /// <summary>
        /// Exchange Rate Table To Convert Current Currency To Taiwan Dollars
        /// </summary>
        [Required]
        public decimal decTWDRate { get; set; }
        /// <summary>
        /// Exchange Rate Table To Convert Current Currency To US Dollars
        /// </summary>
        [Required]
        public decimal decUSDRate { get; set; }
        /// <summary>
        /// Unique sequence number of record in database. System default
        /// </summary>
        [Required]
        public long intAutoIncrementNo { get; set; }
        /// <summary>
        /// Inventory brand code
        /// </summary>
        [Required]
        public long intBrandID { get; set; }
        /// <summary>
        /// Creator’s operator login ID
        /// </summary>
        [Required]
        public long intCreatedBy { get; set; }
        /// <summary>
        /// If the product is an assembly item, directly queries inventory assembly group table and get the group name for GUI purposes
        /// </summary>
        [Required]
        public long intGrpID { get; set; }
        /// <summary>
        /// Inventory item type. If blank, directly query the item type in the inventory product classification table and returns the ID
        /// </summary>
        [Required]
        public long intItemTypeID { get; set; }
        /// <summary>
        /// Lead time duration in days unit. Support purchaser in planning ahead
        /// </summary>
        [Required]
        public long intLeadTime { get; set; }
        /// <summary>
        /// Manufacturer country ID, queries country table for GUI purposes
        /// </summary>
        [Required]
        public long intManuCountryID { get; set; }
        /// <summary>
        /// Lastest editor’s operator login ID
        /// </summary>
        [Required]
        public long intModifyBy { get; set; }
        /// <summary>
        /// Product’s purchase GST group (applies in a GST country)
        /// </summary>
        [Required]
        public long intPurGSTGrpID { get; set; }
        /// <summary>
        /// Product’s sales GST group (applies in a GST country)
        /// </summary>
        [Required]
        public long intSalGSTGrpID { get; set; }
        /// <summary>
        /// Inventory stock unit ID
        /// </summary>
        [Required]
        public long intStockUnitID { get; set; }
        /// <summary>
        /// Warehouse ID
        /// </summary>
        [Required]
        public long intWarehouseID { get; set; }
        /// <summary>
        /// Product’s search keywords in EKN search. A field that exists explicitly in the database for keywords search index rather than conconated on the fly (which may be too slow in 600,000 records) like vwAppActiveInv_StockTbl
        /// </summary>
        [Required]
        public string varKeywords { get; set; }
        /// <summary>
        /// Internal ID for each product, for example 36666. System default.
        /// </summary>
        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long intInvID { get; set; }
        /// <summary>
        /// Row version used as an optimistic concurrency token. Send back the bytes received with
        /// the record, so that an update against a row changed elsewhere is detected instead of
        /// silently overwriting it.
        /// </summary>
        [Timestamp]
        public byte[] tsTimeStamp { get; set; }
    }
}
