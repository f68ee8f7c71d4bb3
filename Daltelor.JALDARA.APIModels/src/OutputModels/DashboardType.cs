/*
 * Three dashboard kinds numbered 1001 to 1003, so zero matches none.
 */
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public enum DashboardType { VersusView = 1001, RadialGauge = 1002, PieChart = 1003 }
}
