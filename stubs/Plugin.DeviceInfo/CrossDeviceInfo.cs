// Stand-in written for this project for Plugin.DeviceInfo (CrossDeviceInfo): reports this machine; not the vendor's code.
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new MachineDeviceInfo();
    }
}
