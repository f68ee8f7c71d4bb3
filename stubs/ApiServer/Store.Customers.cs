// The company-server stand-in of this project: the store's customers (filled by a later issue).
using System.Collections.Generic;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        public List<CustomerRecord> Customers { get; set; } = new List<CustomerRecord>();
    }

    /// <summary>A customer with its addresses, branches and extra fields, in the app's own models.</summary>
    public class CustomerRecord
    {
        public long intCustID { get; set; }
        public CustomerDetailsInfoOutputModel Info { get; set; }
        public CustomerDetailsAddressesOutputModel Addresses { get; set; }
        public List<CustomerDetailsBranchesOutputModel> Branches { get; set; } = new List<CustomerDetailsBranchesOutputModel>();
        public List<ExtraFieldModel> Extra { get; set; } = new List<ExtraFieldModel>();
    }
}
