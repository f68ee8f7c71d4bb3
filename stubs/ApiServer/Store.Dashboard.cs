// The company-server stand-in of this project: the store's dashboard data (filled by a later issue).
using System.Collections.Generic;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        public List<DashboardGroupsOutputModel> DashboardGroups { get; set; } = new List<DashboardGroupsOutputModel>();
        public List<DashboardComponentsOutputModel> DashboardComponents { get; set; } = new List<DashboardComponentsOutputModel>();
    }
}
