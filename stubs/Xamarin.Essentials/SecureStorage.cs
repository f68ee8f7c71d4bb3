// Stand-in written for this project for Xamarin.Essentials (SecureStorage): values kept in one JSON file in the app data folder; not the vendor's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps key/value pairs in &lt;app data folder&gt;/secure_storage.json. The file is read on every
    /// call, so separate runs of the program see each other's values. Nothing is encrypted here.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object fileLock = new object();

        static string FilePath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "secure_storage.json");

        public static Task<string> GetAsync(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            lock (fileLock)
            {
                Read().TryGetValue(key, out string value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            lock (fileLock)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
            return Task.CompletedTask;
        }

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();

            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                ?? new Dictionary<string, string>();
        }
    }
}
