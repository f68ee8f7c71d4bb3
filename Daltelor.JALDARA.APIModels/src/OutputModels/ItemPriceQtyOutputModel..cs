/*
 * Holds one item's pricing, stock and sales-quantity figures plus a per-warehouse breakdown, and
 * routes every property write through the base class's SetProperty with its backing field. The
 * only logic sits in WarehouseQty. Assigning a list walks it and marks each
 * ItemWarehouseQtyOutputModel to show a separator unless it is the last entry.
 * blnIsWarehouseQtyEmpty reads that same list to report whether there is anything to show. Flags
 * are set only when a list is assigned, so callers must assign a complete list rather than add to
 * the one already stored.
 */
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemPriceQtyOutputModel:BindableBase
    {
        /// <summary>
        /// The display prices and costs are kept as strings, so this class does no number
        /// formatting or parsing. Whatever fills them decides the text, while decListPrice alone
        /// stays a decimal.
        /// </summary>
        private string _varDisplayMinimumSP;
        public string varDisplayMinimumSP
        {
            get { return _varDisplayMinimumSP; }
            set { SetProperty(ref _varDisplayMinimumSP, value); }
        }
        private string _varDisplayMaxSP;
        public string varDisplayMaxSP
        {
            get { return _varDisplayMaxSP; }
            set { SetProperty(ref _varDisplayMaxSP, value); }
        }
        private string _varDisplayAvgCost;
        public string varDisplayAvgCost
        {
            get { return _varDisplayAvgCost; }
            set { SetProperty(ref _varDisplayAvgCost, value); }
        }
        private decimal _decListPrice;
        public decimal decListPrice
        {
            get { return _decListPrice; }
            set { SetProperty(ref _decListPrice, value); }
        }
        private string _varDisplayCost;
        public string varDisplayCost
        {
            get { return _varDisplayCost; }
            set { SetProperty(ref _varDisplayCost, value); }
        }
        /// <summary>
        /// decSP1Qty to decSP5Qty, varDynamicDesc1 to 5 and varDisplaySellingPrice1 to 5 share the
        /// suffixes 1 to 5, but nothing in this class ties one numbered member to another; each is
        /// stored on its own.
        /// </summary>
        private decimal _decSP1Qty;
        public decimal decSP1Qty
        {
            get { return _decSP1Qty; }
            set { SetProperty(ref _decSP1Qty, value); }
        }
        private decimal _decSP2Qty;
        public decimal decSP2Qty
        {
            get { return _decSP2Qty; }
            set { SetProperty(ref _decSP2Qty, value); }
        }
        private decimal _decSP3Qty;
        public decimal decSP3Qty
        {
            get { return _decSP3Qty; }
            set { SetProperty(ref _decSP3Qty, value); }
        }
        private decimal _decSP4Qty;
        public decimal decSP4Qty
        {
            get { return _decSP4Qty; }
            set { SetProperty(ref _decSP4Qty, value); }
        }
        private decimal _decSP5Qty;
        public decimal decSP5Qty
        {
            get { return _decSP5Qty; }
            set { SetProperty(ref _decSP5Qty, value); }
        }
        private string _varDynamicDesc1;
        public string varDynamicDesc1
        {
            get { return _varDynamicDesc1; }
            set { SetProperty(ref _varDynamicDesc1, value); }
        }
        private string _varDynamicDesc2;
        public string varDynamicDesc2
        {
            get { return _varDynamicDesc2; }
            set { SetProperty(ref _varDynamicDesc2, value); }
        }
        private string _varDynamicDesc3;
        public string varDynamicDesc3
        {
            get { return _varDynamicDesc3; }
            set { SetProperty(ref _varDynamicDesc3, value); }
        }
        private string _varDynamicDesc4;
        public string varDynamicDesc4
        {
            get { return _varDynamicDesc4; }
            set { SetProperty(ref _varDynamicDesc4, value); }
        }
        private string _varDynamicDesc5;
        public string varDynamicDesc5
        {
            get { return _varDynamicDesc5; }
            set { SetProperty(ref _varDynamicDesc5, value); }
        }
        private string _varDisplaySellingPrice1;
        public string varDisplaySellingPrice1
        {
            get { return _varDisplaySellingPrice1; }
            set { SetProperty(ref _varDisplaySellingPrice1, value); }
        }
        private string _varDisplaySellingPrice2;
        public string varDisplaySellingPrice2
        {
            get { return _varDisplaySellingPrice2; }
            set { SetProperty(ref _varDisplaySellingPrice2, value); }
        }
        private string _varDisplaySellingPrice3;
        public string varDisplaySellingPrice3
        {
            get { return _varDisplaySellingPrice3; }
            set { SetProperty(ref _varDisplaySellingPrice3, value); }
        }
        private string _varDisplaySellingPrice4;
        public string varDisplaySellingPrice4
        {
            get { return _varDisplaySellingPrice4; }
            set { SetProperty(ref _varDisplaySellingPrice4, value); }
        }
        private string _varDisplaySellingPrice5;
        public string varDisplaySellingPrice5
        {
            get { return _varDisplaySellingPrice5; }
            set { SetProperty(ref _varDisplaySellingPrice5, value); }
        }
        /// <summary>
        /// Stock quantities are plain decimals, so fractional amounts are kept and negative values
        /// are stored as given; none is checked against or derived from another here.
        /// </summary>
        private decimal _decQtyOnHand;
        public decimal decQtyOnHand
        {
            get { return _decQtyOnHand; }
            set { SetProperty(ref _decQtyOnHand, value); }
        }
        private decimal _decQtyOnFaulty;
        public decimal decQtyOnFaulty
        {
            get { return _decQtyOnFaulty; }
            set { SetProperty(ref _decQtyOnFaulty, value); }
        }
        private decimal _decQtyOnPurRtn;
        public decimal decQtyOnPurRtn
        {
            get { return _decQtyOnPurRtn; }
            set { SetProperty(ref _decQtyOnPurRtn, value); }
        }
        private decimal _decQtyOnPO;
        public decimal decQtyOnPO
        {
            get { return _decQtyOnPO; }
            set { SetProperty(ref _decQtyOnPO, value); }
        }
        private decimal _decQtyOnSO;
        public decimal decQtyOnSO
        {
            get { return _decQtyOnSO; }
            set { SetProperty(ref _decQtyOnSO, value); }
        }
        private decimal _decQtyOnPendRtn;
        public decimal decQtyOnPendRtn
        {
            get { return _decQtyOnPendRtn; }
            set { SetProperty(ref _decQtyOnPendRtn, value); }
        }
        private decimal _decOrderLevel;
        public decimal decOrderLevel
        {
            get { return _decOrderLevel; }
            set { SetProperty(ref _decOrderLevel, value); }
        }
        /// <summary>
        /// decSalQty00 through decSalQty12 and decSalQtyNextMth are fourteen independent decimals,
        /// and this class computes no totals or ordering from them.
        /// </summary>
        private decimal _decSalQty00;
        public decimal decSalQty00
        {
            get { return _decSalQty00; }
            set { SetProperty(ref _decSalQty00, value); }
        }
        private decimal _decSalQty01;
        public decimal decSalQty01
        {
            get { return _decSalQty01; }
            set { SetProperty(ref _decSalQty01, value); }
        }
        private decimal _decSalQty02;
        public decimal decSalQty02
        {
            get { return _decSalQty02; }
            set { SetProperty(ref _decSalQty02, value); }
        }
        private decimal _decSalQty03;
        public decimal decSalQty03
        {
            get { return _decSalQty03; }
            set { SetProperty(ref _decSalQty03, value); }
        }
        private decimal _decSalQty04;
        public decimal decSalQty04
        {
            get { return _decSalQty04; }
            set { SetProperty(ref _decSalQty04, value); }
        }
        private decimal _decSalQty05;
        public decimal decSalQty05
        {
            get { return _decSalQty05; }
            set { SetProperty(ref _decSalQty05, value); }
        }
        private decimal _decSalQty06;
        public decimal decSalQty06
        {
            get { return _decSalQty06; }
            set { SetProperty(ref _decSalQty06, value); }
        }
        private decimal _decSalQty07;
        public decimal decSalQty07
        {
            get { return _decSalQty07; }
            set { SetProperty(ref _decSalQty07, value); }
        }
        private decimal _decSalQty08;
        public decimal decSalQty08
        {
            get { return _decSalQty08; }
            set { SetProperty(ref _decSalQty08, value); }
        }
        private decimal _decSalQty09;
        public decimal decSalQty09
        {
            get { return _decSalQty09; }
            set { SetProperty(ref _decSalQty09, value); }
        }
        private decimal _decSalQty10;
        public decimal decSalQty10
        {
            get { return _decSalQty10; }
            set { SetProperty(ref _decSalQty10, value); }
        }
        private decimal _decSalQty11;
        public decimal decSalQty11
        {
            get { return _decSalQty11; }
            set { SetProperty(ref _decSalQty11, value); }
        }
        private decimal _decSalQty12;
        public decimal decSalQty12
        {
            get { return _decSalQty12; }
            set { SetProperty(ref _decSalQty12, value); }
        }
        private decimal _decSalQtyNextMth;
        public decimal decSalQtyNextMth
        {
            get { return _decSalQtyNextMth; }
            set { SetProperty(ref _decSalQtyNextMth, value); }
        }
        /// <summary>
        /// Items added to or removed from this list after assignment are not re-flagged, because
        /// the separator loop runs only inside the WarehouseQty setter.
        /// </summary>
        private List<ItemWarehouseQtyOutputModel> _warehouseQty;
        public List<ItemWarehouseQtyOutputModel> WarehouseQty
        {
            get { return _warehouseQty; }
            set
            {
                // A null list skips flagging and is stored as null, which blnIsWarehouseQtyEmpty
                // reports as empty. An empty list is stored too, since the loop has nothing to
                // visit.
                if(value != null)
                {
                    // Each item gets blnIsShowSeparator true unless it is the list's last entry,
                    // so separators fall between rows and not after the final one. For three
                    // warehouses A, B, C the flags come out true, true, false; a single-entry list
                    // gets false.
                    foreach(var i in value)
                    {
                        // IndexOf returns the first matching position. If the same item appears
                        // more than once, including at the end, every occurrence reads the earlier
                        // index, and its flag ends up true.
                        i.blnIsShowSeparator = !(value.IndexOf(i) == value.Count - 1);
                    }
                }
                // The flags are written before the list is stored, so by the time SetProperty
                // receives it every item already carries its final separator value.
                SetProperty(ref _warehouseQty, value);
            }
        }
        /// <summary>
        /// True for a null list or one with no items. It has no backing field and is computed on
        /// each read, so it reflects the list's current count.
        /// </summary>
        public bool blnIsWarehouseQtyEmpty { get { return WarehouseQty == null || WarehouseQty?.Count == 0; } }
    }
}
