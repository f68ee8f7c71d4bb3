/*
 * Bindable filters for a paged sales order listing: active, non-delivered and non-printed flags,
 * keywords and paging. Read-only getters re-expose the flags as "True"/"False" text and the
 * keywords as varSearchKey, each computed from the typed properties on every read.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class SalesOrderListingInputModel : BindableBase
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
        /// Defaults list active orders only, with the non-delivered and non-printed narrowing off.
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

        private bool _bitIsNonPrinted = false;
        public bool bitIsNonPrinted
        {
            get { return _bitIsNonPrinted; }
            set { SetProperty(ref _bitIsNonPrinted, value); }
        }

        private string _varKeywords = string.Empty;
        public string varKeywords
        {
            get { return _varKeywords; }
            set { SetProperty(ref _varKeywords, value); }
        }

        /// <summary>
        /// None of these text properties has a setter, so each follows its bit property
        /// automatically.
        /// </summary>
        public string blnIsActive { get { return this.bitIsActive.ToString(); } }
        /// <summary>
        /// The property name is spelled blnNonDelieveredOnly, and it returns bitIsNonDelivered as
        /// text.
        /// </summary>
        public string blnNonDelieveredOnly { get { return this.bitIsNonDelivered.ToString(); } }
        public string blnNonPrintedOnly { get { return this.bitIsNonPrinted.ToString(); } }
        public string varSearchKey { get { return this.varKeywords; } }
    }
}
