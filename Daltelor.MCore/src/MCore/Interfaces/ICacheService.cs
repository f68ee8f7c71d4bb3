namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// The platform's own caches (web views, images); each platform registers its own.
    /// </summary>
    public interface ICacheService
    {
        void Clear();
    }
}
