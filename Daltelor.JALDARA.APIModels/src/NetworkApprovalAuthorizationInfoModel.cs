/*
 * Carries a type, title and description as plain strings; CashSalesSaveOutputModel keeps a list of
 * these.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class NetworkApprovalAuthorizationInfoModel
    {
        public string varType { get; set; }
        public string varTitle { get; set; }
        public string varDesc { get; set; }
    }
}
