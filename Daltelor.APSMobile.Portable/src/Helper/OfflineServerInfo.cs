/*
 * One offline download record stored as JSON: the server, its version info and when it was
 * downloaded.
 */
using System;

using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers.Models;

namespace Daltelor.APSMobile.Portable.Helper
{
    public class OfflineServerInfo
    {
        public OfflineDataInfoOutputModel VersionInfo { get; set; }

        public ServerInfo ServerInfo { get; set; }
        public DateTime DownloadedDate { get; set; }
    }
}
