/*
 * Plain holder of four strings; the two XML payloads stay raw text and nothing here parses them.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class NetworkApprovalByIDSelectOutputModel
    {
        public string xmlData { get; set; }
        public string xmlAuthorisation { get; set; }
        public string varActShortNm { get; set; }
        public string varRequestReason { get; set; }
    }
}
