/*
 * Carries the result of saving a delivery order: the saved listing row, a title, a header
 * validation message, AR checking and authorization lists, and a HasAR flag. Every property goes
 * through SetProperty, so only whole replacements pass through it.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DeliveryOrderSaveOutputModel : BindableBase
    {
        DeliveryOrderListingOutputModel _output;
        public DeliveryOrderListingOutputModel Output
        {
            get { return _output; }
            set { SetProperty(ref _output, value); }
        }

        string _varTitle;
        public string varTitle
        {
            get { return _varTitle; }
            set { SetProperty(ref _varTitle, value); }
        }         

        string _varHeaderARValidationMsg;
        public string varHeaderARValidationMsg
        {
            get { return _varHeaderARValidationMsg; }
            set { SetProperty(ref _varHeaderARValidationMsg, value); }
        }

        List<TrxDetailsForARCheckingModel> _arResult;
        /// <summary>
        /// A plain List rather than an observable collection, so only swapping in a new list goes
        /// through SetProperty; items added in place raise nothing from this class.
        /// </summary>
        public List<TrxDetailsForARCheckingModel> ARResult
        {
            get { return _arResult; }
            set { SetProperty(ref _arResult, value); }
        }

        List<NetworkApprovalAuthorizationInfoModel> _authorizationResult;
        public List<NetworkApprovalAuthorizationInfoModel> AuthorizationResult
        {
            get { return _authorizationResult; }
            set { SetProperty(ref _authorizationResult, value); }
        }

        bool _hasAR;
        /// <summary>
        /// Set on its own; nothing in this class derives it from ARResult.
        /// </summary>
        public bool HasAR
        {
            get { return _hasAR; }
            set { SetProperty(ref _hasAR, value); }
        }
    }
}
