// The company-server stand-in of this project: the store's network-approval requests (filled by a
// later issue).
using System.Collections.Generic;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        public List<NetworkApprovalRecord> NetworkApprovals { get; set; } = new List<NetworkApprovalRecord>();
    }

    /// <summary>A request as the listing shows it, with its details.</summary>
    public class NetworkApprovalRecord
    {
        public NetworkApprovalListingOutputModel Listing { get; set; }
        public NetworkApprovalDetailsOutputModel Details { get; set; }
    }
}
