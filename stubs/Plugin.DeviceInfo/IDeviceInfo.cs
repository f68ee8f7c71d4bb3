// Stand-in written for this project for Plugin.DeviceInfo (IDeviceInfo); not the vendor's code.
namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string DeviceName { get; }

        string Model { get; }
    }
}
