/*
 * Pending is zero; Success and Failed follow Processing as 1002 and 1003.
 */
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public enum OfflineDataStatus { Pending, Processing = 1001, Success, Failed }
}
