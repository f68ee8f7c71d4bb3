/*
 * Bundles a cash sales listing row with a title, a header message, a list of item checking
 * entries, a list of authorization entries and the HasAR flag. Every member goes through
 * SetProperty, and the object and list members start null.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class CashSalesSaveOutputModel : BindableBase
    {
        CashSalesListingOutputModel _output = null;
        public CashSalesListingOutputModel Output { get { return _output; } set { SetProperty(ref _output, value); } }
        string _varTitle;
        public string varTitle { get { return _varTitle; } set { SetProperty(ref _varTitle, value); } }
        string _varHeaderARValidationMsg;
        public string varHeaderARValidationMsg { get { return _varHeaderARValidationMsg; } set { SetProperty(ref _varHeaderARValidationMsg, value); } }
        /// <summary>
        /// Each entry carries its own varARValidationMsg alongside the header-level message above.
        /// </summary>
        List<TrxDetailsForARCheckingModel> _arResult = null;
        public List<TrxDetailsForARCheckingModel> ARResult { get { return _arResult; } set { SetProperty(ref _arResult, value); } }
        List<NetworkApprovalAuthorizationInfoModel> _authorizationResult = null;
        public List<NetworkApprovalAuthorizationInfoModel> AuthorizationResult { get { return _authorizationResult; } set { SetProperty(ref _authorizationResult, value); } }
        bool _hasAR = false;
        public bool HasAR { get { return _hasAR; } set { SetProperty(ref _hasAR, value); } }
    }
}
