/*
 * Carries the filter and paging for a cash-sales listing request, starting at page 1 with 20 rows
 * per page, active records only, printed and non-printed alike, and an empty keyword. The flags
 * are stored as bools, and read-only string twins expose them, plus the keyword under a second
 * name, each recomputed on every read.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class CashSalesListingInputModel : BindableBase
    {
        private long _intCountPerPage = 20L;
        private long _intCurrentPageNo = 1L;
        private bool _bitIsActive = true;
        private bool _bitIsNonPrinted;
        private string _varKeywords = string.Empty;

        public long intCountPerPage { get => _intCountPerPage; set => SetProperty(ref _intCountPerPage, value); }
        public long intCurrentPageNo { get => _intCurrentPageNo; set => SetProperty(ref _intCurrentPageNo, value); }
        public bool bitIsActive { get => _bitIsActive; set => SetProperty(ref _bitIsActive, value); }
        public bool bitIsNonPrinted { get => _bitIsNonPrinted; set => SetProperty(ref _bitIsNonPrinted, value); }
        public string varKeywords { get => _varKeywords; set => SetProperty(ref _varKeywords, value); }
        /// <summary>
        /// bool.ToString gives "True" or "False", so with the default this reads "True"; there is
        /// no setter, so change bitIsActive instead.
        /// </summary>
        public string blnIsActive { get => bitIsActive.ToString(); }
        public string blnIsNonPrinted { get => bitIsNonPrinted.ToString(); }
        /// <summary>
        /// Returns varKeywords itself, so the keyword serialized under both names always matches.
        /// </summary>
        public string varSearchKey { get => varKeywords; }
    }
}
