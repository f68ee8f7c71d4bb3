// Stand-in written for this project for Microsoft.AppCenter.Analytics (Analytics): only named as a service passed to AppCenter.Start; not the vendor's code.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
