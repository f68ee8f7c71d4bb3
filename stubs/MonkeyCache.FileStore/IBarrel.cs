// Stand-in written for this project for MonkeyCache (IBarrel): the cache calls the app makes; not the vendor's code.
using System;

namespace MonkeyCache
{
    public interface IBarrel
    {
        void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null);

        T Get<T>(string key);

        bool IsExpired(string key);

        void Empty(params string[] key);

        void EmptyAll();

        void EmptyExpired();
    }
}
