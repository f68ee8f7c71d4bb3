using Daltelor.APSMobile.Portable;
using Daltelor.MCore.Interfaces;

namespace Start
{
    /// <summary>
    /// The version of the app's assembly.
    /// </summary>
    public class AppInfoService : IAppInfoService
    {
        public string GetVersionNumber()
        {
            return typeof(App).Assembly.GetName().Version.ToString(3);
        }
    }
}
