namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// The device's identity, as the licence server knows it; each platform registers its own.
    /// </summary>
    public interface IDeviceInfoService
    {
        string GetDeviceUniqueID();
    }
}
