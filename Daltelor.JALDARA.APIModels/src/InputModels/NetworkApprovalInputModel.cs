/*
 * Holds the data for one approval decision: XML payload and authorisation text, the approved flag,
 * request and approval reasons, and three short names. These are plain properties without change
 * notification.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class NetworkApprovalInputModel
    {
        /// <summary>
        /// Both XML values are held as raw strings. Nothing here parses or checks them.
        /// </summary>
        public string xmlData { get; set; }
        public string xmlAuthorisation { get; set; }

        public bool blnIsApproved { get; set; }
        public string varRequestReason { get; set; }
        public string varApproveReason { get; set; }

        public string varShortNm { get; set; }
        public string varDllFormNm { get; set; }
        public string varActShortNm { get; set; }
    }
}
