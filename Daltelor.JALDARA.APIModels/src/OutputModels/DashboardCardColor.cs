/*
 * Two dashboard card colours, with Default at zero.
 */
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public enum DashboardCardColor { Default, Primary }
}
