using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class OfflineDataDownloadOutputModel
    {
        public long intODDownloadID { get; set; }
        public long intODID { get; set; }
        public DateTime dtDownloadStartDate { get; set; }
        public DateTime dtDownloadEndDate { get; set; }
        public long intDownloadBy { get; set; }
        public long intDownloadStatusID { get; set; }
        
        /// <summary>
        /// A typed view over intDownloadStatusID. An ID with no matching member casts to an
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
