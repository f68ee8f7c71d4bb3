/*
 * Carries the result of saving a sales order: the order's listing row, a title, a header-level
 * message and two result lists. HasAR is stored on its own and is not derived from ARResult, so
 * callers set and read the two independently.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SalesOrderSaveOutputModel : BindableBase
    {
        #region Private Member

        private SalesOrderListingOutputModel _output;

        private string _varTitle;
        private string _varHeaderARValidationMsg;
        /// <summary>
        /// Both lists start null rather than empty, so code that reads them must check before
        /// enumerating.
        /// </summary>
        private List<TrxDetailsForARCheckingModel> _arResult;
        private List<NetworkApprovalAuthorizationInfoModel> _authorizationResult;
        private bool _hasAR;

        #endregion Private Member

        #region Property

        public SalesOrderListingOutputModel Output
        {
            get { return _output; }
            set { SetProperty(ref _output, value); }
        }

        public string varTitle
        {
            get { return _varTitle; }
            set { SetProperty(ref _varTitle, value); }
        }

        public string varHeaderARValidationMsg
        {
            get { return _varHeaderARValidationMsg; }
            set { SetProperty(ref _varHeaderARValidationMsg, value); }
        }

        public List<TrxDetailsForARCheckingModel> ARResult
        {
            get { return _arResult; }
            set { SetProperty(ref _arResult, value); }
        }

        public List<NetworkApprovalAuthorizationInfoModel> AuthorizationResult
        {
            get { return _authorizationResult; }
            set { SetProperty(ref _authorizationResult, value); }
        }

        public bool HasAR
        {
            get { return _hasAR; }
            set { SetProperty(ref _hasAR, value); }
        }

        #endregion Property
    }
}
