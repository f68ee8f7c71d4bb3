using Daltelor.MCore.Interfaces;

namespace Start
{
    /// <summary>
    /// The platform caches a phone clears here (web view and cookie stores) do not exist on this
    /// machine, so there is nothing to clear.
    /// </summary>
    public class CacheService : ICacheService
    {
        public void Clear()
        {
        }
    }
}
