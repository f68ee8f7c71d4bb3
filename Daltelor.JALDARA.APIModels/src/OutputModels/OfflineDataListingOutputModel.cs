/*
 * Flat row for a list of offline data versions; status stays a raw ID with no enum view, and the
 * creator and modifier are kept as user IDs.
 */
using System;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class OfflineDataListingOutputModel
    {
        public long intODID { get; set; }
        public string varVersion { get; set; }
        public long intODStatusID { get; set; }
        public string varDBMD5 { get; set; }
        public string varRemarks { get; set; }
        public string varDesc { get; set; }
        public DateTime dtCreatedDate { get; set; }
        public DateTime dtModifyDate { get; set; }
        public long intCreatedBy { get; set; }
        public long intModifyBy { get; set; }
    }
}
