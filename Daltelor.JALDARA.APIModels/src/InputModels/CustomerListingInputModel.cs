/*
 * Carries customer listing filters: search text, status, the two sales-type flags, salesman, area
 * and group ids, and paging. Status travels as a string, set either directly or through the bool
 * blnIsOn, which JsonIgnore keeps out of the JSON. Both sales-type flags start true, the ids start
 * at 0, and paging starts at page 1 with 20 rows.
 */
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class CustomerListingInputModel : BindableBase
    {
        private bool _blnIsOn;
        private long _intSalManID;
        private long _intAreaCodeID;
        private long _intCustGroupId;
        private string _varSearchKey = string.Empty;
        /// <summary>
        /// Starts as lower-case "false", while blnIsOn writes "True" or "False" through
        /// bool.ToString.
        /// </summary>
        private string _blnIsActive = "false";
        private bool _bitIsCreditSales = true;
        private bool _bitIsCashSales = true;
        private long _intCountPerPage = 20L;
        private long _intCurrentPageNo = 1L;

        public string varSearchKey { get => _varSearchKey; set => SetProperty(ref _varSearchKey, value); }
        public string blnIsActive { get => _blnIsActive; set => SetProperty(ref _blnIsActive, value); }
        [JsonIgnore]
        public bool blnIsOn { get => _blnIsOn; set { SetProperty(ref _blnIsOn, value); blnIsActive = value.ToString(); } }
        public bool bitIsCreditSales { get => _bitIsCreditSales; set => SetProperty(ref _bitIsCreditSales, value); }
        public bool bitIsCashSales { get => _bitIsCashSales; set => SetProperty(ref _bitIsCashSales, value); }
        public long intSalManID { get => _intSalManID; set => SetProperty(ref _intSalManID, value); }
        public long intAreaCodeID { get => _intAreaCodeID; set => SetProperty(ref _intAreaCodeID, value); }
        public long intCustGroupId { get => _intCustGroupId; set => SetProperty(ref _intCustGroupId, value); }
        public long intCountPerPage { get => _intCountPerPage; set => SetProperty(ref _intCountPerPage, value); }
        public long intCurrentPageNo { get => _intCurrentPageNo; set => SetProperty(ref _intCurrentPageNo, value); }
        /// <summary>
        /// Read-only string forms of the two flags, recomputed on each read; with the defaults both
        /// read "True".
        /// </summary>
        public string blnIsCashSales { get => bitIsCashSales.ToString(); }
        public string blnIsCreditSales { get => bitIsCreditSales.ToString(); }
    }
}
