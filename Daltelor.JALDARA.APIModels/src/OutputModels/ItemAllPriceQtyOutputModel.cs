/*
 * Extends ItemPriceQtyOutputModel with costs, minimum and maximum selling price, five numbered
 * selling prices and five numbered string fields. Each is stored through SetProperty with no
 * computation or cross-checking.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class ItemAllPriceQtyOutputModel : ItemPriceQtyOutputModel
    {
        #region variable
        /// <summary>
        /// decMinimumSP and decMaxSP are never compared, so a minimum above the maximum is stored
        /// without complaint.
        /// </summary>
        private decimal _decMinimumSP;
        private decimal _decMaxSP;
        private decimal _decAvgCost;
        /// <summary>
        /// decCost, decAvgCost and charCost are three independent values; nothing converts charCost
        /// to or from the decimals.
        /// </summary>
        private decimal _decCost;

        /// <summary>
        /// The five selling prices are separate slots, each 0 until assigned, and no ordering among
        /// them is enforced.
        /// </summary>
        private decimal _decSellingPrice1;
        private decimal _decSellingPrice2;
        private decimal _decSellingPrice3;
        private decimal _decSellingPrice4;
        private decimal _decSellingPrice5;
        /// <summary>
        /// These string fields start as string.Empty rather than null, so a row read before they
        /// are set yields empty text; assigning null later still stores null.
        /// </summary>
        private string _charCost = string.Empty;
        private string _varEncSP1 = string.Empty;
        private string _varEncSP2 = string.Empty;
        private string _varEncSP3 = string.Empty;
        private string _varEncSP4 = string.Empty;
        private string _varEncSP5 = string.Empty;
        #endregion variable

        #region Property
        public decimal decMinimumSP
        {
            get { return _decMinimumSP; }
            set { SetProperty(ref _decMinimumSP, value); }
        }

        public decimal decMaxSP
        {
            get { return _decMaxSP; }
            set { SetProperty(ref _decMaxSP, value); }
        }

        public decimal decAvgCost
        {
            get { return _decAvgCost; }
            set { SetProperty(ref _decAvgCost, value); }
        }

        public decimal decCost
        {
            get { return _decCost; }
            set { SetProperty(ref _decCost, value); }
        }

        public string charCost
        {
            get { return _charCost; }
            set { SetProperty(ref _charCost, value); }
        }

        public decimal decSellingPrice1
        {
            get { return _decSellingPrice1; }
            set { SetProperty(ref _decSellingPrice1, value); }
        }

        public decimal decSellingPrice2
        {
            get { return _decSellingPrice2; }
            set { SetProperty(ref _decSellingPrice2, value); }
        }

        public decimal decSellingPrice3
        {
            get { return _decSellingPrice3; }
            set { SetProperty(ref _decSellingPrice3, value); }
        }

        public decimal decSellingPrice4
        {
            get { return _decSellingPrice4; }
            set { SetProperty(ref _decSellingPrice4, value); }
        }

        public decimal decSellingPrice5
        {
            get { return _decSellingPrice5; }
            set { SetProperty(ref _decSellingPrice5, value); }
        }

        /// <summary>
        /// varEncSP1 to varEncSP5 share only their numbering with decSellingPrice1 to
        /// decSellingPrice5; no code here links a string to its decimal.
        /// </summary>
        public string varEncSP1
        {
            get { return _varEncSP1; }
            set { SetProperty(ref _varEncSP1, value); }
        }

        public string varEncSP2
        {
            get { return _varEncSP2; }
            set { SetProperty(ref _varEncSP2, value); }
        }

        public string varEncSP3
        {
            get { return _varEncSP3; }
            set { SetProperty(ref _varEncSP3, value); }
        }

        public string varEncSP4
        {
            get { return _varEncSP4; }
            set { SetProperty(ref _varEncSP4, value); }
        }

        public string varEncSP5
        {
            get { return _varEncSP5; }
            set { SetProperty(ref _varEncSP5, value); }
        }

        #endregion property
    }
}
