/*
 * Bindable filters for a paged supplier listing: a search key, an active flag and paging. Two
 * read-only getters turn the active flag into text, one as a single letter and one as
 * "True"/"False".
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class SupplierListingInputModel : BindableBase
    {
        private string _varSearchKey = string.Empty;
        public string varSearchKey
        {
            get { return _varSearchKey; }
            set { SetProperty(ref _varSearchKey, value); }
        }

        private bool _bitIsActive = true;
        public bool bitIsActive
        {
            get { return _bitIsActive; }
            set { SetProperty(ref _bitIsActive, value); }
        }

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
        /// Maps the flag to a status letter: true gives "A" and false gives "D". It sits alongside
        /// blnIsActive below, which gives the same flag as "True" or "False".
        /// </summary>
        public string blnIsActiveString { get { if (!bitIsActive) return "D"; return "A"; } }
        public string blnIsActive { get { return this.bitIsActive.ToString(); } }
    }
}
