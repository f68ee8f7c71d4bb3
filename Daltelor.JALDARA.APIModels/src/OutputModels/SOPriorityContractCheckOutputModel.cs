/*
 * Holds an intInvID and charItemCode pair as plain auto-properties with no logic.
 */
namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SOPriorityContractCheckOutputModel
    {
        public long intInvID { get; set; }
        public string charItemCode { get; set; }
    }
}
