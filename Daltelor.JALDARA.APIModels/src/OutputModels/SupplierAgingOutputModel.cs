/*
 * Holds one supplier's row of aging figures for binding. Most amount properties carry a dec prefix
 * but are typed string, so this class neither parses, sums nor formats them, and whatever text is
 * assigned is what it holds. decCreditLimit is the only numeric field. Every other field,
 * including each string, starts null.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SupplierAgingOutputModel : BindableBase
    {
        #region Private Member

        private string _charRef;
        private string _varSuppShortNm;
        /// <summary>
        /// These totals are strings. A caller that needs arithmetic on them must parse them, and
        /// the result depends on the culture the text was written in.
        /// </summary>
        private string _decTotalAmt;
        private string _decTotalOverdueAmt;
        /// <summary>
        /// The bucket fields are stored independently. No relation is enforced among them or with
        /// decTotalAmt, and that includes dec150, dec180 and decMoreThan150.
        /// </summary>
        private string _dec0;
        private string _dec30;
        private string _dec60;
        private string _dec90;
        private string _dec120;
        private string _dec150;
        private string _dec180;
        private string _decMoreThan150;
        /// <summary>
        /// Unlike the amounts above, this field is a decimal, so it defaults to 0 rather than null.
        /// </summary>
        private decimal _decCreditLimit;
        private string _charPayTerm;

        #endregion

        #region Property

        public string charRef
        {
            get { return _charRef; }
            set { SetProperty(ref _charRef, value); }
        }

        public string varSuppShortNm
        {
            get { return _varSuppShortNm; }
            set { SetProperty(ref _varSuppShortNm, value); }
        }

        public string decTotalAmt
        {
            get { return _decTotalAmt; }
            set { SetProperty(ref _decTotalAmt, value); }
        }

        public string decTotalOverdueAmt
        {
            get { return _decTotalOverdueAmt; }
            set { SetProperty(ref _decTotalOverdueAmt, value); }
        }

        public string dec0
        {
            get { return _dec0; }
            set { SetProperty(ref _dec0, value); }
        }

        public string dec30
        {
            get { return _dec30; }
            set { SetProperty(ref _dec30, value); }
        }

        public string dec60
        {
            get { return _dec60; }
            set { SetProperty(ref _dec60, value); }
        }

        public string dec90
        {
            get { return _dec90; }
            set { SetProperty(ref _dec90, value); }
        }

        public string dec120
        {
            get { return _dec120; }
            set { SetProperty(ref _dec120, value); }
        }

        public string dec150
        {
            get { return _dec150; }
            set { SetProperty(ref _dec150, value); }
        }

        public string dec180
        {
            get { return _dec180; }
            set { SetProperty(ref _dec180, value); }
        }

        public string decMoreThan150
        {
            get { return _decMoreThan150; }
            set { SetProperty(ref _decMoreThan150, value); }
        }

        public decimal decCreditLimit
        {
            get { return _decCreditLimit; }
            set { SetProperty(ref _decCreditLimit, value); }
        }

        public string charPayTerm
        {
            get { return _charPayTerm; }
            set { SetProperty(ref _charPayTerm, value); }
        }
        #endregion
    }
}
