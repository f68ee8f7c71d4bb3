// Stand-in written for this project for Xamarin.Essentials (Launcher): prints the address it would open, as there is no phone here; not the vendor's code.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));

            Console.WriteLine("[Launcher] open " + uri.OriginalString);
            return Task.CompletedTask;
        }
    }
}
