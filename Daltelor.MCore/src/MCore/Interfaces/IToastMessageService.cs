namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// Short messages over the current screen; each platform registers its own.
    /// </summary>
    public interface IToastMessageService
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
