/*
 * Bindable criteria for a paged inventory listing. There is a general keyword field, separate text
 * filters for item code, description, model, category, group, brand and item type, and page size
 * and page number. Every text filter starts as an empty string rather than null, so readers can
 * use the values without a null check. Each setter stores its value through SetProperty and none
 * depends on another.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class InventoryListingInputModel : BindableBase
    {
        /// <summary>
        /// The keywords field is independent of the per-column filters below. Setting it does not
        /// clear or fill any of them.
        /// </summary>
        private string _varKeywords = string.Empty;
        public string varKeywords
        {
            get { return _varKeywords; }
            set { SetProperty(ref _varKeywords, value); }
        }

        private string _charItemCode = string.Empty;
        public string charItemCode
        {
            get { return _charItemCode; }
            set { SetProperty(ref _charItemCode, value); }
        }

        private string _varDesc = string.Empty;
        public string varDesc
        {
            get { return _varDesc; }
            set { SetProperty(ref _varDesc, value); }
        }

        private string _varModel = string.Empty;
        public string varModel
        {
            get { return _varModel; }
            set { SetProperty(ref _varModel, value); }
        }

        /// <summary>
        /// The category, group, brand and item type filters hold display names, not IDs.
        /// </summary>
        private string _varCategoryNm = string.Empty;
        public string varCategoryNm
        {
            get { return _varCategoryNm; }
            set { SetProperty(ref _varCategoryNm, value); }
        }

        private string _varGrpNm = string.Empty;
        public string varGrpNm
        {
            get { return _varGrpNm; }
            set { SetProperty(ref _varGrpNm, value); }
        }

        private string _varBrandNm = string.Empty;
        public string varBrandNm
        {
            get { return _varBrandNm; }
            set { SetProperty(ref _varBrandNm, value); }
        }

        private string _varItemTypeNm = string.Empty;
        public string varItemTypeNm
        {
            get { return _varItemTypeNm; }
            set { SetProperty(ref _varItemTypeNm, value); }
        }

        /// <summary>
        /// Defaults request page 1 with 20 rows. Page 3 therefore covers the rows ranked 41 to 60
        /// in whatever order the listing uses.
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
