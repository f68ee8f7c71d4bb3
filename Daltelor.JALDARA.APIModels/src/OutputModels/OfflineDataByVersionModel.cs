/*
 * Bundles one offline data version's details, its file list and its download record into a single
 * object.
 */
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class OfflineDataByVersionModel
    {
        public OfflineDataInfoOutputModel OfflineData { get; set; }
        public List<OfflineDataFileInfoOutputModel> Files { get; set; }
        public OfflineDataDownloadOutputModel DownloadInfo { get; set; }
    }
}
