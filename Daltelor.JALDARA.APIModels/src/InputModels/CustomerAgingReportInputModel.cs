/*
 * Holds a keyword and paging for an aging report request, defaulting to page 1 with 20 rows per
 * page and an empty keyword rather than null. Nothing here bounds the page values.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class CustomerAgingReportInputModel : BindableBase
    {
        private string _varKeywords = string.Empty;
        private long _intCountPerPage = 20;
        private long _intCurrentPageNo = 1;

        public string varKeywords { get => _varKeywords; set => SetProperty(ref _varKeywords, value); }
        public long intCountPerPage { get => _intCountPerPage; set => SetProperty(ref _intCountPerPage, value); }
        public long intCurrentPageNo { get => _intCurrentPageNo; set => SetProperty(ref _intCurrentPageNo, value); }
    }
}
