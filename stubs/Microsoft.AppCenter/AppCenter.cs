// Stand-in written for this project for Microsoft.AppCenter (AppCenter.Start): writes one line to standard error instead of starting App Center; not the vendor's code.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>Logs which services would be started; the app secret is not printed.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
            string names = string.Join(", ", (services ?? new Type[0]).Select(s => s.Name));
            Console.Error.WriteLine("[AppCenter] Start " + names + " (no App Center here)");
        }
    }
}
