// Stand-in written for this project for Plugin.DeviceInfo: this machine's name and operating system in place of a phone's; not the vendor's code.
using System;
using System.Runtime.InteropServices;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    class MachineDeviceInfo : IDeviceInfo
    {
        /// <summary>This machine's name, e.g. "build-box".</summary>
        public string DeviceName => Environment.MachineName;

        /// <summary>The operating system and its version, e.g. "Linux 6.8.0.0".</summary>
        public string Model =>
            (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "Linux" : Environment.OSVersion.Platform.ToString())
            + " " + Environment.OSVersion.Version;
    }
}
