using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using Xunit;

// The phone stand-in and Xamarin.Forms are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Daltelor.APSMobile.Tests
{
    /// <summary>
    /// Each test gets an app data folder that does not exist yet (as a new user's), a fresh company-server stand-in in-process as the
    /// proxy of every HTTP call (so the demo server reaches it and the licence server is refused),
    /// and the app started on the phone stand-in as the start program starts it.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        static readonly string DataRoot = Path.Combine(Path.GetTempPath(), "aps-tests-" + Environment.ProcessId);

        protected readonly WebApplication Server;
        protected PhoneHost.Phone Phone;

        protected PhoneTest()
        {
            if (Directory.Exists(DataRoot))
                Directory.Delete(DataRoot, true);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataRoot);

            // A test's server reads its settings once: no file watchers piling up over the run.
            Environment.SetEnvironmentVariable("DOTNET_hostBuilder__reloadConfigOnChange", "false");
            Server = ApiServer.ApiServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            Server.StartAsync().GetAwaiter().GetResult();
            HttpClient.DefaultProxy = new WebProxy(Server.Urls.First());
        }

        protected string StartApp()
        {
            Phone = Start.Program.StartPhone();
            return Phone.Show();
        }

        protected string Run(string command) => Phone.Run(command);

        /// <summary>
        /// The screen line after the one that reads <paramref name="title"/>.
        /// </summary>
        protected static string ValueAfter(string screen, string title)
        {
            var lines = screen.Split(Environment.NewLine);
            return lines[Array.IndexOf(lines, title) + 1];
        }

        /// <summary>
        /// What the program printed to standard output (the dialer and launcher stand-ins) while the action ran.
        /// </summary>
        protected static string Printed(Action action)
        {
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try { action(); }
            finally { Console.SetOut(console); }
            return printed.ToString();
        }

        /// <summary>
        /// The element and everything below it.
        /// </summary>
        protected static System.Collections.Generic.IEnumerable<Xamarin.Forms.Element> Descendants(Xamarin.Forms.Element element) =>
            new[] { element }.Concat(element.LogicalChildren.SelectMany(Descendants));

        /// <summary>
        /// Starts the app and opens a page behind the licence check, as tries and tests begin.
        /// </summary>
        protected string StartAt(Func<Xamarin.Forms.Page> page)
        {
            StartApp();
            Phone.MainThread.Invoke(() => Xamarin.Forms.Application.Current.MainPage = page());
            return Run("show");
        }

        /// <summary>
        /// From the register page: preview demo, then sign in as the demo user.
        /// </summary>
        protected string SignInToDemo()
        {
            StartAt(() => new Daltelor.APSMobile.Portable.Views.DeviceRegisterPage());
            Run("tap PREVIEW DEMO");
            return Run("tap LOGIN");
        }

        public void Dispose()
        {
            Server.StopAsync().GetAwaiter().GetResult();
            Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
