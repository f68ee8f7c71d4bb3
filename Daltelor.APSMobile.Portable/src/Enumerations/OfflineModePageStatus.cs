/*
 * Names five offline-mode page states, numbered zero to four in declaration order.
 */
namespace Daltelor.APSMobile.Portable.Enumerations
{
    public enum OfflineModePageStatus
    {
        Checking,
        LatestAvailable,
        Downloading,
        AllSet,
        NotFound,
    }
}
