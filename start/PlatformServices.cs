using Daltelor.MCore.Interfaces;
using Xamarin.Forms;

namespace Start
{
    /// <summary>
    /// Registers this machine's implementations of the services that the app asks the platform for.
    /// </summary>
    public static class PlatformServices
    {
        public static void Register()
        {
            DependencyService.Register<IDeviceInfoService, DeviceInfoService>();
            DependencyService.Register<IAppInfoService, AppInfoService>();
            DependencyService.Register<IToastMessageService, ToastMessageService>();
            DependencyService.Register<IHUDService, HUDService>();
            DependencyService.Register<IImageManipulatorService, ImageManipulatorService>();
            DependencyService.Register<ICacheService, CacheService>();
        }
    }
}
