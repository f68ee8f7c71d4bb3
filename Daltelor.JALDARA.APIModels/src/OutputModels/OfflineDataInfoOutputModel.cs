/*
 * Describes one offline data version with its numeric status, database MD5 text, remarks and file
 * list; the enum gives names to the status IDs.
 */
using System;
using System.Collections.Generic;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public enum OfflineDataStatus
    {
        Pending = 1,
        Downloading = 2,
        Ready = 3,
        Failed = 4,
    }
    
    public class OfflineDataInfoOutputModel
    {
        public long intODID { get; set; }
        public string varVersion { get; set; }
        public long intODStatusID { get; set; }
        public string varDBMD5 { get; set; }
        public string varRemarks { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifiedDate { get; set; }
        public List<OfflineDataFileInfoOutputModel> Files { get; set; }

        /// <summary>
        /// Casts intODStatusID to the enum, so IDs 1 to 4 read as Pending through Failed and any
        /// other ID gives an unnamed value; the setter stores the enum's number back.
        /// </summary>
        public OfflineDataStatus Status
        {
            get
            {
                return (OfflineDataStatus)intODStatusID;
            }
            set
            {
                intODStatusID = (int)value;
            }
        }
    }
}
