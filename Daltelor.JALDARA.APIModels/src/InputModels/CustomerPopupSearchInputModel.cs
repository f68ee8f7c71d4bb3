/*
 * Holds the criteria for a paged customer popup lookup as bindable properties: module short name,
 * search key, page size and page number. Each setter hands its value to SetProperty.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class CustomerPopupSearchInputModel : BindableBase
    {
        private string _varModuleShortNm = string.Empty;
        public string varModuleShortNm
        {
            get { return _varModuleShortNm; }
            set { SetProperty(ref _varModuleShortNm, value); }
        }

        private string _varSearchKey = string.Empty;
        public string varSearchKey
        {
            get { return _varSearchKey; }
            set { SetProperty(ref _varSearchKey, value); }
        }

        /// <summary>
        /// Page size starts at 20 and the page number at 1, so a fresh instance asks for the first
        /// 20 rows. Neither setter checks its range, so zero or negative values are passed through
        /// as given.
        /// </summary>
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
    }
}
