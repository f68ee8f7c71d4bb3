// The company-server stand-in of this project: the store's dashboard groups and components. A component
// keeps what it shows (varMobileSource names the measure) and how it looks; its values are worked out
// from the store's documents on each request (Routes/DashboardRoutes.cs).
using System.Collections.Generic;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace ApiServer
{
    public partial class Store
    {
        /// <summary>The app shows three groups: 1001 info values, 1002 comparisons, 1003 gauges.</summary>
        public List<DashboardGroupsOutputModel> DashboardGroups { get; set; } = new List<DashboardGroupsOutputModel>();
        public List<DashboardComponentRecord> DashboardComponents { get; set; } = new List<DashboardComponentRecord>();
    }

    /// <summary>A dashboard component with its look.</summary>
    public class DashboardComponentRecord
    {
        /// <summary>
        /// The component as the app reads it. intDashboardComponentTypeID: 4 info value, 5 versus,
        /// 3 gauge; varMobileSource: the measure (SALES_TODAY, SALES_THIS_MONTH, SALES_LAST_MONTH,
        /// AR_OUTSTANDING, SALES_MONTH_VS_LAST_MONTH, CS_VS_DI_THIS_MONTH, SALES_MONTH_TARGET,
        /// AR_COLLECTED_PERCENT); varDataJson is filled on each request.
        /// </summary>
        public DashboardComponentsOutputModel Component { get; set; }

        /// <summary>Colour of an info value or versus widget, "R,G,B".</summary>
        public string varRGB { get; set; }

        /// <summary>The end of a gauge's scale (a sales target, or 100 for a percentage).</summary>
        public decimal decTarget { get; set; }
    }
}
