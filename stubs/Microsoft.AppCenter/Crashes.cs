// Stand-in written for this project for Microsoft.AppCenter.Crashes (Crashes.TrackError): writes one line to standard error instead of reporting to App Center; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            string line = "[AppCenter] TrackError " + exception?.GetType().FullName + ": " + exception?.Message;
            if (properties != null && properties.Count > 0)
                line += " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";

            Console.Error.WriteLine(line.Replace("\r", " ").Replace("\n", " "));
        }
    }
}
