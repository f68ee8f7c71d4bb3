// Stand-in written for this project for MonkeyCache.FileStore (Barrel): a file store, one JSON file per key in the app data folder; not the vendor's code.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace MonkeyCache.FileStore
{
    /// <summary>
    /// Keeps each entry in its own file under &lt;app data folder&gt;/&lt;ApplicationId&gt;/, named by a
    /// SHA-256 hash of the key. The file holds the key, the data as JSON, the expiry time (UTC) and
    /// the eTag.
    /// </summary>
    public class Barrel : IBarrel
    {
        static readonly object storeLock = new object();

        Barrel()
        {
        }

        /// <summary>Names the folder of the store; set it before using Current.</summary>
        public static string ApplicationId { get; set; }

        public static IBarrel Current { get; } = new Barrel();

        public void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null)
        {
            var entry = new Entry
            {
                Key = key,
                Data = JsonConvert.SerializeObject(data),
                ExpiresUtc = DateTime.UtcNow.Add(expireIn),
                ETag = eTag
            };

            lock (storeLock)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(PathFor(key), JsonConvert.SerializeObject(entry));
            }
        }

        /// <summary>The stored data, expired or not; default(T) when the key is not stored.</summary>
        public T Get<T>(string key)
        {
            lock (storeLock)
            {
                Entry entry = Read(PathFor(key));
                return entry == null ? default(T) : JsonConvert.DeserializeObject<T>(entry.Data);
            }
        }

        /// <summary>True when the entry's time is up or when the key is not stored.</summary>
        public bool IsExpired(string key)
        {
            lock (storeLock)
            {
                Entry entry = Read(PathFor(key));
                return entry == null || entry.ExpiresUtc < DateTime.UtcNow;
            }
        }

        public void Empty(params string[] key)
        {
            lock (storeLock)
            {
                foreach (string k in key)
                    File.Delete(PathFor(k));
            }
        }

        public void EmptyAll()
        {
            lock (storeLock)
            {
                if (!Directory.Exists(Folder))
                    return;

                foreach (string file in Directory.GetFiles(Folder))
                    File.Delete(file);
            }
        }

        public void EmptyExpired()
        {
            lock (storeLock)
            {
                if (!Directory.Exists(Folder))
                    return;

                foreach (string file in Directory.GetFiles(Folder))
                {
                    Entry entry = Read(file);
                    if (entry == null || entry.ExpiresUtc < DateTime.UtcNow)
                        File.Delete(file);
                }
            }
        }

        static string Folder
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ApplicationId))
                    throw new InvalidOperationException("Barrel.ApplicationId must be set before the barrel is used.");

                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationId);
            }
        }

        static string PathFor(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                var name = new StringBuilder();
                foreach (byte b in hash)
                    name.Append(b.ToString("x2"));
                return Path.Combine(Folder, name + ".json");
            }
        }

        static Entry Read(string file)
        {
            return File.Exists(file) ? JsonConvert.DeserializeObject<Entry>(File.ReadAllText(file)) : null;
        }

        class Entry
        {
            public string Key { get; set; }
            public string Data { get; set; }
            public DateTime ExpiresUtc { get; set; }
            public string ETag { get; set; }
        }
    }
}
