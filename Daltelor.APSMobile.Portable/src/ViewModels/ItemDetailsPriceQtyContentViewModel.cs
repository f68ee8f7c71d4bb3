/*
 * Loads and shows one stock item's prices, costs and quantities, chosen by InvID. LoadData takes
 * one of three sources: fixed sample values in the demo app, two local queries when the server is
 * offline, or an API call otherwise. In the offline path each price or cost is shown as a number
 * or replaced, depending on the current server's access rights read through the IsAllowed
 * properties. IsPageSearching blocks overlapping loads, and IsPriceQtyEmpty follows whether Data
 * ended up null. The month label properties are worked out from today's date each time they are
 * read.
 */
using System;
using System.Threading.Tasks;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Helpers;
using Daltelor.APSMobile.Portable.Helper;
using System.Linq;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ItemDetailsPriceQtyContentViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// Read from the current server each time it is accessed. LoadData checks the same flag
        /// directly instead of using this property.
        /// </summary>
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;

        private long _invID = 0;
        /// <summary>
        /// Set this before calling LoadData. It goes into the API path and into both offline WHERE
        /// clauses; as a long it can only put digits into the SQL.
        /// </summary>
        public long InvID { get => _invID; set => SetProperty(ref _invID, value); }

        /// <summary>
        /// The demo app grants this and the three rights below. Otherwise the current server is
        /// asked for the named right on every read, so a change of server or rights shows on the
        /// next read.
        /// </summary>
        public bool IsAllowedToViewAverageCost
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charInvSearchViewAvgCost");
            }
        }

        public bool IsAllowedToViewStandardCost
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charInvSearchAllowCanViewStdCost");
            }
        }

        public bool IsAllowedToViewMinPrice
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charInvSearchAllowCanViewMinPrice");
            }
        }

        public bool IsAllowedToViewMaxPrice
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charInvSearchAllowCanViewMaxPrice");
            }
        }

        private ItemPriceQtyOutputModel _data;
        /// <summary>
        /// Null until a load succeeds. LoadData's finally block derives IsPriceQtyEmpty from this
        /// value.
        /// </summary>
        public ItemPriceQtyOutputModel Data { get => _data; set => SetProperty(ref _data, value); }
        /// <summary>
        /// Like the MonthNN labels, this is computed on every read from DateTime.Today and
        /// formatted as "MMM yyyy" in the current culture. Nothing raises a change notification for
        /// these labels, so a bound view updates only when it reads them again.
        /// </summary>
        public string varDisplayNextMonth
        {
            get
            {
                DateTime dtNxtMth = DateTime.Today;
                dtNxtMth = dtNxtMth.AddMonths(1);
                string nxtMth = dtNxtMth.ToString("MMM yyyy");
                return nxtMth;
            }
        }

        /// <summary>
        /// Month01 is the current month, and each MonthNN is NN-1 months back. The twelve labels
        /// cover this month and the eleven before it. If today is in March, Month02 is February and
        /// Month04 is December of the year before.
        /// </summary>
        public string varDisplayMonth01
        {
            get
            {
                DateTime dtMth01 = DateTime.Today;
                string mth01 = dtMth01.ToString("MMM yyyy");
                return mth01;
            }
        }

        public string varDisplayMonth02
        {
            get
            {
                DateTime dtMth03 = DateTime.Today;
                dtMth03 = dtMth03.AddMonths(-1);
                string mth02 = dtMth03.ToString("MMM yyyy");
                return mth02;
            }
        }

        public string varDisplayMonth03
        {
            get
            {
                DateTime dtMth03 = DateTime.Today;
                dtMth03 = dtMth03.AddMonths(-2);
                string mth03 = dtMth03.ToString("MMM yyyy");
                return mth03;
            }
        }

        public string varDisplayMonth04
        {
            get
            {
                DateTime dtMth04 = DateTime.Today;
                dtMth04 = dtMth04.AddMonths(-3);
                string mth04 = dtMth04.ToString("MMM yyyy");
                return mth04;
            }
        }

        public string varDisplayMonth05
        {
            get
            {
                DateTime dtMth05 = DateTime.Today;
                dtMth05 = dtMth05.AddMonths(-4);
                string mth05 = dtMth05.ToString("MMM yyyy");
                return mth05;
            }
        }

        public string varDisplayMonth06
        {
            get
            {
                DateTime dtMth06 = DateTime.Today;
                dtMth06 = dtMth06.AddMonths(-5);
                string mth06 = dtMth06.ToString("MMM yyyy");
                return mth06;
            }
        }

        public string varDisplayMonth07
        {
            get
            {
                DateTime dtMth07 = DateTime.Today;
                dtMth07 = dtMth07.AddMonths(-6);
                string mth07 = dtMth07.ToString("MMM yyyy");
                return mth07;
            }
        }

        public string varDisplayMonth08
        {
            get
            {
                DateTime dtMth08 = DateTime.Today;
                dtMth08 = dtMth08.AddMonths(-7);
                string mth08 = dtMth08.ToString("MMM yyyy");
                return mth08;
            }
        }

        public string varDisplayMonth09
        {
            get
            {
                DateTime dtMth09 = DateTime.Today;
                dtMth09 = dtMth09.AddMonths(-8);
                string mth09 = dtMth09.ToString("MMM yyyy");
                return mth09;
            }
        }

        public string varDisplayMonth10
        {
            get
            {
                DateTime dtMth10 = DateTime.Today;
                dtMth10 = dtMth10.AddMonths(-9);
                string mth10 = dtMth10.ToString("MMM yyyy");
                return mth10;
            }
        }

        public string varDisplayMonth11
        {
            get
            {
                DateTime dtMth11 = DateTime.Today;
                dtMth11 = dtMth11.AddMonths(-10);
                string mth11 = dtMth11.ToString("MMM yyyy");
                return mth11;
            }
        }

        public string varDisplayMonth12
        {
            get
            {
                DateTime dtMth12 = DateTime.Today;
                dtMth12 = dtMth12.AddMonths(-11);
                string mth12 = dtMth12.ToString("MMM yyyy");
                return mth12;
            }
        }

        /// <summary>
        /// Starts true, so the empty state shows until the first load finishes.
        /// </summary>
        private bool _isPriceQtyEmpty = true;
        public bool IsPriceQtyEmpty { get => _isPriceQtyEmpty; set => SetProperty(ref _isPriceQtyEmpty, value); }

        /// <summary>
        /// Because the method is async void, callers cannot await it. Every await sits inside the
        /// try, so failures reach the catch rather than the caller. A call made while a load is
        /// running returns at once.
        /// </summary>
        public virtual async void LoadData()
        {

            if (IsPageSearching)
            {
                return;
            }

            try
            {
                this.IsPageSearching = true;
                // Cleared during the load so the empty indicator stays hidden while the page is
                // busy.
                this.IsPriceQtyEmpty = false;

                // Fixed sample values. No rights are checked here, because every IsAllowed
                // property returns true in the demo app.
                if (AppHelper.IsDemoApp)
                {

                    Data = new ItemPriceQtyOutputModel()
                    {
                        varDisplayMinimumSP = "1,000.00",
                        varDisplayMaxSP = "1,500.00",
                        varDisplayAvgCost = "500.00",
                        decListPrice = 1200.00m,
                        varDisplayCost = "650.00",

                        decSP1Qty = 1.0m,
                        decSP2Qty = 5.0m,
                        decSP3Qty = 10.0m,
                        decSP4Qty = 15.0m,
                        decSP5Qty = 20.0m,

                        varDisplaySellingPrice1 = "1,150.00",
                        varDisplaySellingPrice2 = "1,125.00",
                        varDisplaySellingPrice3 = "1,100.00",
                        varDisplaySellingPrice4 = "1,080.00",
                        varDisplaySellingPrice5 = "1,050.00",

                        decQtyOnHand = 3279,
                        decQtyOnFaulty = 2 * 2 * 2 * 2,
                        decQtyOnPurRtn = 2 * 2 * 2 * 2 * 2,
                        decQtyOnPO = 13,
                        decQtyOnSO = 2,
                        decQtyOnPendRtn = 2,
                        decOrderLevel = 0
                    };
                }
                else if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    // The method returns ItemAllPriceQtyOutputModel and the result is stored in
                    // Data.
                    Data = await GetOfflineItemPriceQtyAsync();
                }
                else
                {
                    Data = await ApiHelper.GetAsync<ItemPriceQtyOutputModel>(string.Format("api/v1.0/Inventory/GetItemPriceQty/{0}", this.InvID));
                }
            }
            catch (Exception ex)
            {
                // After a failure Data keeps the value it had before the load, and the finally
                // block below bases the empty flag on that value.
                ErrorHelper.LogAndAlert("Failed to get Price & Qty of this stock.", ex);
            }
            finally
            {
                // This runs after both success and failure, so the busy flag is always reset.
                this.IsPriceQtyEmpty = (Data == null);
                this.IsPageSearching = false;
            }
        }

        /// <summary>
        /// Reads the item's stock row and its per-warehouse rows from the local store. It then
        /// fills the display fields according to the current access rights.
        /// </summary>
        private async Task<ItemAllPriceQtyOutputModel> GetOfflineItemPriceQtyAsync()
        {
            // Read once here and used below to choose between the numeric or fallback value for
            // all five selling prices.
            bool hasAccessRightViewAvgCost = this.IsAllowedToViewAverageCost;

            var sql = ""
            + "SELECT\t\ts.*\n"
            + "FROM\t\t\tmvwInv_StockForOfflineTbl s\n"
            + $"WHERE\t\t\ts.intInvID = {this.InvID}"
            + "";

            var items = await OfflineDataHelper.SharedOfflineQueryAsync<ItemAllPriceQtyOutputModel>(sql);
            // When no row matches, item is null and the next line throws. LoadData catches that
            // exception.
            var item = items.FirstOrDefault();
            // Without the right the text is "N/A". With it, the decimal's plain ToString is used,
            // which follows the current culture and has no thousands separators.
            item.varDisplayMinimumSP = (this.IsAllowedToViewMinPrice ? item.decMinimumSP.ToString() : "N/A");
            item.varDisplayMaxSP = (this.IsAllowedToViewMaxPrice ? item.decMaxSP.ToString() : "N/A");
            item.varDisplayAvgCost = (this.IsAllowedToViewAverageCost ? item.decAvgCost.ToString() : "N/A");
            // Without the standard-cost right this falls back to the row's charCost text instead
            // of "N/A".
            item.varDisplayCost = (this.IsAllowedToViewStandardCost ? item.decCost.ToString() : item.charCost);
            // These five fields take the average-cost right captured above. Without it they show
            // the matching varEncSP text from the row.
            item.varDisplaySellingPrice1 = (hasAccessRightViewAvgCost ? item.decSellingPrice1.ToString() : item.varEncSP1);
            item.varDisplaySellingPrice2 = (hasAccessRightViewAvgCost ? item.decSellingPrice2.ToString() : item.varEncSP2);
            item.varDisplaySellingPrice3 = (hasAccessRightViewAvgCost ? item.decSellingPrice3.ToString() : item.varEncSP3);
            item.varDisplaySellingPrice4 = (hasAccessRightViewAvgCost ? item.decSellingPrice4.ToString() : item.varEncSP4);
            item.varDisplaySellingPrice5 = (hasAccessRightViewAvgCost ? item.decSellingPrice5.ToString() : item.varEncSP5);

            var sql2 = ""
            + "SELECT\t\tws.*\n"
            + "FROM\t\t\tmvwInv_WarehouseStockForOfflineTbl ws\n"
            + $"WHERE\t\t\tws.intInvID = {this.InvID}"
            + "";

            var items2 = await OfflineDataHelper.SharedOfflineQueryAsync<ItemWarehouseQtyOutputModel>(sql2);
            // The warehouse rows are attached to the same object, which is then returned as a
            // single result.
            item.WarehouseQty = items2;

            return item;
        }
    }
}
