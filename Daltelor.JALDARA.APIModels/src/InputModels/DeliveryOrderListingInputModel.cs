/*
 * Bindable filters for a paged delivery order listing. The view edits typed properties: active,
 * non-delivered and uninvoiced flags, keywords, page size and page number. Read-only string
 * properties at the end project those values again, the flags as text and the keywords under a
 * second name. The projections are computed on each read, so they track the typed properties
 * without any extra notification step.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class DeliveryOrderListingInputModel : BindableBase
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
        /// With these defaults a new instance lists active records only, and the non-delivered and
        /// uninvoiced narrowing is off.
        /// </summary>
        private bool _bitIsActive = true;
        public bool bitIsActive
        {
            get { return _bitIsActive; }
            set { SetProperty(ref _bitIsActive, value); }
        }

        private bool _bitIsNonDelivered = false;
        public bool bitIsNonDelivered
        {
            get { return _bitIsNonDelivered; }
            set { SetProperty(ref _bitIsNonDelivered, value); }
        }

        private bool _bitIsUnInvoiced = false;
        public bool bitIsUnInvoiced
        {
            get { return _bitIsUnInvoiced; }
            set { SetProperty(ref _bitIsUnInvoiced, value); }
        }

        private string _varKeywords = string.Empty;
        public string varKeywords
        {
            get { return _varKeywords; }
            set { SetProperty(ref _varKeywords, value); }
        }

        /// <summary>
        /// bool.ToString gives "True" or "False". These getters have no setters, so the text
        /// changes only when the matching bit property is set.
        /// </summary>
        public string blnIsActive { get { return this.bitIsActive.ToString(); } }
        public string blnIsNonDelivered { get { return this.bitIsNonDelivered.ToString(); } }
        public string blnIsUnInvoiced { get { return this.bitIsUnInvoiced.ToString(); } }
        /// <summary>
        /// Returns the current varKeywords text under the name varSearchKey. It is empty until
        /// keywords are entered.
        /// </summary>
        public string varSearchKey { get { return this.varKeywords; } }
    }
}
