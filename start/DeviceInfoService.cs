using System;
using System.IO;
using Daltelor.MCore.Interfaces;

namespace Start
{
    /// <summary>
    /// This machine's identity: the system's machine id, else its host name.
    /// </summary>
    public class DeviceInfoService : IDeviceInfoService
    {
        public string GetDeviceUniqueID()
        {
            const string machineIdFile = "/etc/machine-id";
            if (File.Exists(machineIdFile))
            {
                var id = File.ReadAllText(machineIdFile).Trim();
                if (id.Length > 0)
                    return id;
            }
            return Environment.MachineName;
        }
    }
}
