// The company-server stand-in of this project: the store's suppliers (filled by a later issue).
using System.Collections.Generic;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        public List<SupplierRecord> Suppliers { get; set; } = new List<SupplierRecord>();
    }

    /// <summary>A supplier with its addresses, branches and extra fields, in the app's own models.</summary>
    public class SupplierRecord
    {
        public long intSuppID { get; set; }
        public SupplierDetailsInfoOutputModel Info { get; set; }
        public SupplierDetailsAddressesOutputModel Addresses { get; set; }
        public List<SupplierDetailsBranchesOutputModel> Branches { get; set; } = new List<SupplierDetailsBranchesOutputModel>();
        public List<ExtraFieldModel> Extra { get; set; } = new List<ExtraFieldModel>();
    }
}
