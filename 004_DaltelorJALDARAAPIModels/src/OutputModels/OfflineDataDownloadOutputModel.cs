using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    /// <summary>
    /// The numbers must match the download status IDs stored in intDownloadStatusID.
    /// </summary>
    public enum OfflineDataDownloadStatus
    {
        InProgress = 1,
        Success = 2,
        Failed = 3
    }
    public class OfflineDataDownloadOutputModel
    {
        public long intODDownloadID { get; set; }
        public long intODID { get; set; }
        public DateTime dtDownloadStartDate { get; set; }
        public DateTime dtDownloadEndDate { get; set; }
        public long intDownloadBy { get; set; }
        public long intDownloadStatusID { get; set; }
        
        /// <summary>
        /// A typed view over intDownloadStatusID. An ID outside 1 to 3 still casts, but to an
        /// unnamed enum value.
        /// </summary>
        public OfflineDataDownloadStatus Status 
        {
            get
            {
                return (OfflineDataDownloadStatus)intDownloadStatusID;
            }
            set
            {
                intDownloadStatusID = (int)value;
            }
        }
    }
}
