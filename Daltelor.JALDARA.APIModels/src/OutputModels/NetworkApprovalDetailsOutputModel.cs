/*
 * Bundles authorisation details, item lines and a request reason as plain auto-properties, so
 * unassigned members stay null.
 */
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class NetworkApprovalDetailsOutputModel
    {
        public NetworkApprovalForAuthorisationDetailsOutputModel NAForAuthorisationDetails { get; set; }
        public List<NetworkApprovalDetailsItemsOutputModel> NAItems { get; set; }
        public string varRequestReason { get; set; }
    }
}
