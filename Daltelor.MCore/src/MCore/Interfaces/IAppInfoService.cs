namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// The installed app's version; each platform registers its own.
    /// </summary>
    public interface IAppInfoService
    {
        string GetVersionNumber();
    }
}
