/*
 * Bindable filters for a paged direct invoice listing: an active flag, a non-printed flag,
 * keywords, page size and page number. Read-only string getters re-expose the flags as
 * "True"/"False" text and the keywords as varSearchKey, computed fresh on each read.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class DirectInvoiceListingInputModel : BindableBase
    {
        private long _intCountPerPage = 20;
        public long intCountPerPage
        {
            get { return _intCountPerPage; }
            set { SetProperty(ref _intCountPerPage, value); }
        }

        private long _intCurrentPageNo = 1;
        public long intCurrentPageNo
        {
            get { return _intCurrentPageNo; }
            set { SetProperty(ref _intCurrentPageNo, value); }
        }

        /// <summary>
        /// By default the listing asks for active records only, with the non-printed filter off.
        /// </summary>
        private bool _bitIsActive = true;
        public bool bitIsActive
        {
            get { return _bitIsActive; }
            set { SetProperty(ref _bitIsActive, value); }
        }

        private bool _bitIsNonPrint = false;
        public bool bitIsNonPrint
        {
            get { return _bitIsNonPrint; }
            set { SetProperty(ref _bitIsNonPrint, value); }
        }

        private string _varKeywords = string.Empty;
        public string varKeywords
        {
            get { return _varKeywords; }
            set { SetProperty(ref _varKeywords, value); }
        }

        public string blnIsActive { get { return this.bitIsActive.ToString(); } }
        /// <summary>
        /// Text form of bitIsNonPrint under the name blnIsNonPrinted, so a true flag reads as
        /// "True".
        /// </summary>
        public string blnIsNonPrinted { get { return this.bitIsNonPrint.ToString(); } }
        public string varSearchKey { get { return this.varKeywords; } }
    }
}
