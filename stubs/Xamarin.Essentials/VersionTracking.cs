// Stand-in written for this project for Xamarin.Essentials (VersionTracking): the app's own assembly version; not the vendor's code.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        /// <summary>Major.Minor.Build of the app's assembly, e.g. "1.0.0".</summary>
        public static string CurrentVersion => AppVersion.ToString(3);

        /// <summary>The revision number of the app's assembly version, e.g. "0".</summary>
        public static string CurrentBuild => Math.Max(AppVersion.Revision, 0).ToString();

        /// <summary>
        /// The version of the assembly that holds the running Xamarin.Forms Application's type,
        /// else of the program's entry assembly.
        /// </summary>
        static Version AppVersion
        {
            get
            {
                Assembly assembly = Xamarin.Forms.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
                Version version = assembly?.GetName().Version ?? new Version(0, 0, 0, 0);
                return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
            }
        }
    }
}
