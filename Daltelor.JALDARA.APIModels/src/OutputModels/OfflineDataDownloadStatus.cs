namespace Daltelor.JALDARA.APIModels.OutputModels
{
    /// <summary>
    /// Pending stays 0, and only the later members follow from 1001, so Success, Failed,
    /// Cancelled and Initial are 1002, 1003, 1004 and 1005.
    /// </summary>
    public enum OfflineDataDownloadStatus { Pending, Downloading = 1001, Success, Failed, Cancelled, Initial }
}
