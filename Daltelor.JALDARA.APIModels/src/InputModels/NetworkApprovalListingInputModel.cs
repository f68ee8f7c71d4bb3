/*
 * Bindable filters for a paged network approval listing: a pending flag, an include-rejected flag,
 * a search key and paging. A read-only getter re-exposes the pending flag as text.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class NetworkApprovalListingInputModel : BindableBase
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
        /// A new instance lists pending items only.
        /// </summary>
        private bool _bitIsPending = true;
        public bool bitIsPending
        {
            get { return _bitIsPending; }
            set { SetProperty(ref _bitIsPending, value); }
        }

        /// <summary>
        /// Plain auto-property with no notification, unlike the other filters. Bound views are not
        /// told when it changes, and it defaults to false.
        /// </summary>
        public bool blnIncludeReject { get; set; }

        private string _varSearchKey = string.Empty;
        public string varSearchKey
        {
            get { return _varSearchKey; }
            set { SetProperty(ref _varSearchKey, value); }
        }

        /// <summary>
        /// Text form of bitIsPending, "True" or "False", computed on each read.
        /// </summary>
        public string blnIsPending { get { return this.bitIsPending.ToString(); } }
    }
}
