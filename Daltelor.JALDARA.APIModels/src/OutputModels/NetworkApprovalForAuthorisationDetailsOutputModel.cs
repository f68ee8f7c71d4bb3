/*
 * Two lists of the same info model, customer info and required permissions, as plain
 * auto-properties that stay null until assigned.
 */
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class NetworkApprovalForAuthorisationDetailsOutputModel
    {
        public List<NetworkApprovalAuthorizationInfoModel> CustomerInfo { get; set; }
        public List<NetworkApprovalAuthorizationInfoModel> PermissionRequired { get; set; }
    }
}
