/*
 * Describes one file of an offline data version, tied to it by intODID, with its path, name and
 * MD5 text.
 */
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class OfflineDataFileInfoOutputModel
    {
        public long intODFileID { get; set; }
        public long intODID { get; set; }
        public string varFilePath { get; set; }
        public string varFileNm { get; set; }
        public string varMD5 { get; set; }
    }
}
