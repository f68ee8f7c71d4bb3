// Phone stand-in of this project (stubs/PhoneHost): the Device.PlatformServices that a phone's platform would
// give Xamarin.Forms (main thread, timers, named font sizes, GetStreamAsync, ...), a phone-sized Device.Info,
// the system resources Application asks for, and a count of HttpClient requests in flight.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient s_http = new HttpClient();
        readonly MainThread _main;

        public PlatformServices(MainThread main) => _main = main;

        public bool IsInvokeRequired => !_main.IsCurrent;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _main.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _main.StartTimer(interval, callback);

        public Ticker CreateTicker() => new MainThreadTicker(_main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public Color GetNamedColor(string name) => Color.Default;

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        // Nothing is measured or laid out on the text screen.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await s_http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }

        // The app's own storage (Xamarin.Forms caches downloaded images there): a folder in the app data folder.
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            new FolderStorage(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "isolated-storage"));

        public void OpenUriAction(Uri uri) => Phone.Current?.Note("(open " + uri + ")");

        public void QuitApplication() => Phone.Current?.Quit();
    }

    // Animations step every 16 ms on the main thread, as a screen refresh would drive them.
    sealed class MainThreadTicker : Ticker
    {
        readonly MainThread _main;
        int _run;

        public MainThreadTicker(MainThread main) => _main = main;

        protected override void EnableTimer()
        {
            int run = ++_run;
            _main.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (run != _run)
                    return false;
                SendSignals();
                return run == _run;
            });
        }

        protected override void DisableTimer() => _run++;
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    // Application reads the platform's system styles from here; this phone has none.
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Counts HttpClient requests in flight, from the Start/Stop events of .NET's HTTP diagnostics.
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int s_inFlight;

        public static int InFlight => Volatile.Read(ref s_inFlight);

        public static void Start() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref s_inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref s_inFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }

    // Isolated storage as a plain folder: paths are relative to its root.
    sealed class FolderStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public FolderStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
